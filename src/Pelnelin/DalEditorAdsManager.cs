/*
 * Simulates ads inside the game with prefab UI loaded from Resources: FakeInter, FakeBanner and
 * FakeRewarded. DalEditorAdsManager instantiates the prefabs and reports whether each is showing
 * by checking if its stored reference is still alive. This works because the fake components
 * destroy their own objects when their buttons are pressed, and a destroyed Unity object compares
 * equal to null. Each fake stays across scene loads and draws at canvas sorting order 20.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelnelin
{
    public class DalEditorAdsManager
    {
        GameObject inter;
        GameObject banner;
        GameObject rewarded;

        public bool IsInterstitialShowing() {
            return inter != null;
        }
        public void ShowInterstitial() {
            // Each call creates another instance, and only the newest one is tracked.
            inter = GameObject.Instantiate(Resources.Load("FakeInter") as GameObject);
        }

        public void ShowBanner() {
            // At most one banner exists; repeated calls keep the current one.
            if(banner == null) {
                banner = GameObject.Instantiate(Resources.Load("FakeBanner") as GameObject);
            }
        }

        public void HideBanner() {
            GameObject.Destroy(banner);
            banner = null;
        }

        public bool IsBannerVisible() {
            return banner != null;
        }

        public bool IsRewardedShowing() {
            return rewarded != null;
        }

        public delegate void RewardedCallback(bool watched);

        public void ShowRewarded(RewardedCallback rewardedCallback) {
            DalFakeRewarded rewardedController = GameObject.Instantiate(Resources.Load("FakeRewarded") as GameObject).GetComponent<DalFakeRewarded>();
            rewarded = rewardedController.gameObject;
            // Close reports false and the reward button reports true. Both buttons also destroy
            // the fake through listeners its own Awake added first, during Instantiate.
            rewardedController.closeButton.onClick.AddListener(() => {
                rewardedCallback(false);
            });
            rewardedController.giveRewardButton.onClick.AddListener(() => {
                rewardedCallback(true);
            });
        }
    }

    public class DalFakeBanner : MonoBehaviour
    {
        void Awake() {
            DontDestroyOnLoad(gameObject);
            GetComponent<Canvas>().sortingOrder = 20;
        }
    }

    public class DalFakeInter : MonoBehaviour
    {
        public Button closeButton;
        void Awake() {
            DontDestroyOnLoad(gameObject);
            GetComponent<Canvas>().sortingOrder = 20;
            closeButton.onClick.AddListener(() => {
                Destroy(gameObject);
            });
        }
    }

    public class DalFakeRewarded : MonoBehaviour
    {
        public Button closeButton;
        public Button giveRewardButton;
        void Awake() {
            DontDestroyOnLoad(gameObject);
            GetComponent<Canvas>().sortingOrder = 20;
            closeButton.onClick.AddListener(() => {
                Destroy(gameObject);
            });
            giveRewardButton.onClick.AddListener(() => {
                Destroy(gameObject);
            });
        }
    }
}
