/*
 * Drives the in-game HUD. Stars switch to the active sprite with a scale pop, hearts are shown up
 * to a count and one of them can pulse, and a rewarded-ad heart button appears with a draining
 * timer. Coroutine handles for the ad button and the heartbeat are kept so that a new request
 * stops the running one first; SetHeartNumber also stops any heartbeat.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Pelnelin;

public class GameUIController : MonoBehaviour
{
    public Button rewardedHeartButton;
    public Image rewardedHeartTimerImage;
    public Sprite activeStar;
    public Sprite inactiveStar;
    public Sprite activeHeart;
    public Sprite inactiveHeart;
    public Image[] starImages;
    public Image[] heartImages;
    public Button pauseButton;
    private Coroutine showRewardedButtonC;
    private Coroutine beat;

    public void AnimateStarScale(int idx)
    {
        starImages[idx].sprite = activeStar;
        StartCoroutine(AnimateStar(starImages[idx].transform));
    }

    private IEnumerator AnimateStar(Transform star)
    {
        // The pop eases the star's scale from 2 down to 1 over 0.25 seconds with SmoothStop2.
        yield return DalCoroutines.PlayAnimationLoop(0.25f, delegate (float nTime)
       {
           float scale = DalEasing.Interpolate(2, 1, nTime, DalEasing.SmoothStop2);
           star.localScale = scale * Vector2.one;

           return true;
       });
    }

    public void ShowRewardedHeartButton(float duration)
    {
        if (showRewardedButtonC != null)
        {
            StopCoroutine(showRewardedButtonC);
        }

        showRewardedButtonC = StartCoroutine(CShowRewardedHeartButton(duration));
    }

    private IEnumerator CShowRewardedHeartButton(float duration)
    {
        // With no rewarded video loaded, one is requested and the code waits 3 seconds before
        // checking again; if there is still none, the button is not shown.
        if (!AdmobSDKManager.Instance.HasRewardedVideo())
        {
            AdmobSDKManager.Instance.RequestRewardedBasedVideo();
            yield return new WaitForSeconds(3);
        }

        if (AdmobSDKManager.Instance.HasRewardedVideo())
        {
            rewardedHeartButton.gameObject.SetActive(true);
            yield return DalCoroutines.PlayAnimationLoop(duration, delegate (float nTime)
            {
                // The timer image drains from full to empty as nTime goes from 0 to 1, and the
                // button is hidden after the loop ends.
                rewardedHeartTimerImage.fillAmount = 1 - nTime;
                return true;
            });
            showRewardedButtonC = null;
            rewardedHeartButton.gameObject.SetActive(false);

        }
    }

    public void SetHeartNumber(int n)
    {

        if (beat != null)
        {
            StopCoroutine(beat);
        }

        for (int i = 0; i < heartImages.Length; ++i)
        {
            // Scale is reset on every heart because a heartbeat stopped mid-pulse would otherwise
            // leave its heart enlarged.
            heartImages[i].transform.localScale = Vector3.one;
            // Hearts with an index below n are shown and the rest are hidden, so n of 0 hides them
            // all.
            if (i < n)
            {
                heartImages[i].gameObject.SetActive(true);
            }
            else
            {
                heartImages[i].gameObject.SetActive(false);
            }
        }
    }


    public void Beat(int heartIdx)
    {
        if (beat != null)
        {
            StopCoroutine(beat);
        }

        beat = StartCoroutine(CBeat(heartImages[heartIdx].rectTransform));
    }

    private IEnumerator CBeat(RectTransform rectTransform)
    {
        // timer is decremented by frame time inside the delegate, so the repeating 0.25-second
        // pulse between 1 and 1.2 ends once about 3 seconds have passed.
        float timer = 3;
        var scaleInter = new DalInterpolation(1, 1.2f, DalEasing.SmoothStop2);
        yield return DalCoroutines.PlayAnimationLoopRepeat(0.25f, delegate (float nTime, int counter)
        {
            rectTransform.localScale = Vector3.one * scaleInter.InterpolatePingPong(nTime, counter);
            timer -= Time.deltaTime;
            return timer > 0;
        });

        // Clearing the handle lets SetHeartNumber and Beat skip StopCoroutine when no beat is
        // running.
        beat = null;
    }


    public void SetStarsInactive()
    {
        foreach (Image star in starImages)
        {
            star.sprite = inactiveStar;
        }
    }
}
