/*
 * Runs the shelter scene. Awake fits the camera to cameraRect, places one pet per pet data object
 * (collected or locked), wires the buttons, and subscribes GiveMoney to the mini game. Each
 * successful drum hit pays every collected pet in proportion to the combo and may raise the stored
 * high score. Watched rewarded videos start 30-second modes: party doubles payouts, and the bell
 * widens the drum target. Update handles Escape and refreshes each pet's buy bar from the current
 * money.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnelin;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShelterManager : MonoBehaviour
{
    public List<SpawnPoint> spawnPoints;
    public GameObject shelterPetPrefab;
    public GameObject shelterPetLockedPrefab;
    public ShelterUI shelterUi;

    public ShelterMiniGame shelterMiniGame;
    public GameObject fiestaConfettiPrefab;
    public GameObject newHighScorePrefab;
    private readonly List<ShelterPet> currentPets = new List<ShelterPet>();
    public Rect cameraRect; 
    /// <summary>
    /// Kept under a single DalDataManager key and raised only from GiveMoney.
    /// </summary>
    public static int HighScore
    {
        get => DalDataManager.GetInt("shelter_high_score");
        set => DalDataManager.SetInt("shelter_high_score", value);
    }

    public MoneyParticleController moneyParticleController;
    /// <summary>
    /// Each mode flag is true for the mode's 30 seconds and blocks its button from starting the
    /// mode again.
    /// </summary>
    private bool partyMode;

    private bool bigDrumMode;

    public Text highScoreText;
    
    void Awake()
    {
        SetupCamera();
        SetUpShelterPets();
        shelterUi.homeButton.onClick.AddListener(CustomSceneManager.LoadMainMenu);
        shelterUi.slowTimeButton.onClick.AddListener(OnRewardedBellButtonClicked);
        shelterUi.partyModeButton.onClick.AddListener(OnPartyModeButtonClicked);
        shelterMiniGame.EarnMoneyEvent += GiveMoney;
        StartCoroutine(TrackRewardedButtons());
        // Requests a video up front so the rewarded buttons can become active.
        if (!UnitySingleton<AdmobSDKManager>.Instance.HasRewardedVideo())
        {
            UnitySingleton<AdmobSDKManager>.Instance.RequestRewardedBasedVideo();
        }

        // Stays hidden until StartParty shows it.
        partyBonusText.gameObject.SetActive(false);
        
        highScoreText.text = HighScore + "";
    }

    private void SetupCamera()
    {
        var cam = Camera.main;
        var width = cameraRect.width;
        // Orthographic size is half the visible height, and height is width divided by aspect. For
        // example, width 10 at aspect 0.5 gives size 10.
        var orthoSize = width * (1/cam.aspect) / 2;
        cam.orthographicSize = orthoSize;
        var position =  cam.transform.position;
        // Puts the camera's bottom edge on cameraRect.yMin.
        position.y = cameraRect.yMin + orthoSize;
        
        cam.transform.position = position;
    }

    private void OnPartyModeButtonClicked()
    {
        // Ignored without a loaded video or during a party; Party starts only if the callback
        // reports the video was watched.
        if (!UnitySingleton<AdmobSDKManager>.Instance.HasRewardedVideo() || partyMode)
            return;
        
        FirebaseSDKManager.SendShelterPartyRewarded();
        UnitySingleton<AdmobSDKManager>.Instance.ShowRewardedVideo(watched =>
        {
            if (watched)
            {
                Party();
            }
        });
    }

    private void OnRewardedBellButtonClicked()
    {
        // Same gating as the party button, using bigDrumMode.
        if (!UnitySingleton<AdmobSDKManager>.Instance.HasRewardedVideo() || bigDrumMode) 
            return;
        FirebaseSDKManager.SendShelterBellRewarded();
        UnitySingleton<AdmobSDKManager>.Instance.ShowRewardedVideo(watched =>
        {
            if (watched)
            {
                SlowTime();
            }
        });
    }

    private Coroutine rewardedButtonAnim = null;

    private IEnumerator TrackRewardedButtons()
    {
        // Polls every frame while the manager exists and is enabled. When a video is ready, the
        // buttons are fully opaque and pulse; otherwise they are half transparent and reset to
        // unit scale.
        while (this != null && enabled)
        {
            if (UnitySingleton<AdmobSDKManager>.Instance.HasRewardedVideo())
            {
                shelterUi.slowTimeButton.image.color = Color.white;
                shelterUi.partyModeButton.image.color = Color.white;
                // A null handle means no pulse is running, so at most one pulse coroutine exists
                // at a time.
                if (rewardedButtonAnim == null)
                {
                    rewardedButtonAnim = StartCoroutine(RewardedButtonAnim());
                }
            }
            else
            {
                shelterUi.slowTimeButton.image.color = new Color(1, 1, 1, 0.5f);
                shelterUi.partyModeButton.image.color = new Color(1, 1, 1, 0.5f);
                if (rewardedButtonAnim != null)
                {
                    StopCoroutine(rewardedButtonAnim);
                    rewardedButtonAnim = null;
                    shelterUi.slowTimeButton.transform.localScale = Vector3.one;
                    shelterUi.partyModeButton.transform.localScale = Vector3.one;
                }
            }

            yield return null;
        }
    }

    private IEnumerator RewardedButtonAnim()
    {

        var scaleInter = new DalInterpolation(1, 1.1f, DalEasing.SmoothStart2Stop2);
        // Pulses both buttons between scale 1 and 1.1 in 0.25-second steps; TrackRewardedButtons
        // stops it when videos run out.
        yield return DalCoroutines.PlayAnimationLoopRepeat(0.25f, (nTime, counter) =>
        {
            shelterUi.slowTimeButton.transform.localScale = Vector3.one * scaleInter.InterpolatePingPong(nTime, counter);
            shelterUi.partyModeButton.transform.localScale = Vector3.one * scaleInter.InterpolatePingPong(nTime, counter);
            return true;
        });
    }

    private void SetUpShelterPets()
    {
        // Each pet data object takes the next free spawn point in list order. Locked pets get a
        // display-only prefab and are not added to currentPets, so they never earn money or show a
        // buy bar.
        foreach (var petDataObject in PetDataManager.PetDataObjects)
        {
            var id = (int) petDataObject.id;
            var petCollected = PetDataManager.CollectedPets.ContainsKey(id);

            if (petCollected)
            {
                var count = PetDataManager.CollectedPets[id];
                // If the points run out, GetSpawnPoint logs an error and returns null.
                var spawnPoint = GetSpawnPoint();
                var newPet = Instantiate(shelterPetPrefab, spawnPoint.transform).GetComponent<ShelterPet>();
                newPet.transform.localPosition = Vector3.zero;
                newPet.petSpriteRenderer.sprite = petDataObject.shelterSprite;
                newPet.countText.text = count.ToString();
                newPet.petDataObject = petDataObject;
                newPet.numberOfPet = count;
                // The lambda captures this pet instance, so each button buys its own pet.
                newPet.buyButton.onClick.AddListener(() => OnPetBuyButtonClicked(newPet));
                currentPets.Add(newPet);
            }
            else
            {
                var spawnPoint = GetSpawnPoint();
                var newPet = Instantiate(shelterPetLockedPrefab, spawnPoint.transform).GetComponent<ShelterPetLocked>();
                newPet.transform.localPosition = Vector3.zero;
                newPet.petSpriteRenderer.sprite = petDataObject.shelterSprite;
            }
        }
    }

    private void OnPetBuyButtonClicked(ShelterPet shelterPet)
    {
        var petCount = shelterPet.numberOfPet;
        // The price depends on how many of this pet are already owned; the purchase is skipped
        // when money is short.
        var price = shelterPet.petDataObject.GetPrice(petCount);
        if (MoneyManager.Money >= price)
        {
            shelterPet.numberOfPet++;
            shelterPet.countText.text = shelterPet.numberOfPet.ToString();
            // The count is updated both in the view and in PetDataManager, and the collection is
            // saved right away.
            PetDataManager.AddPet((int)shelterPet.petDataObject.id);
            PetDataManager.SaveCollectedPets();
            MoneyManager.Money -= price;
        }
    }

    private void Party()
    {
        StartCoroutine(StartParty());
    }

    private void SlowTime()
    {
        StartCoroutine(StartBigDrumMode());
    }

    private IEnumerator StartBigDrumMode()
    {
        bigDrumMode = true;
        // Scales the drum target's X from 1 to 1.5 over 0.25 seconds, holds it for 30 seconds,
        // then scales it back. bigDrumMode blocks a second start until the end.
        var scaleInter = new DalInterpolation(1, 1.5f, DalEasing.SmoothStop2);

        yield return DalCoroutines.PlayAnimationLoop(0.25f, (nTime) =>
        {
            shelterMiniGame.targetTransform.SetLocalScaleX( scaleInter.Interpolate(nTime));
            return true;
        });
        yield return new WaitForSeconds(30);
        yield return DalCoroutines.PlayAnimationLoop(0.25f, (nTime) =>
        {
            shelterMiniGame.targetTransform.SetLocalScaleX( scaleInter.InterpolateReverse(nTime));
            return true;
        });
        bigDrumMode = false;
    }


    public GameObject partyBonusText;
    private IEnumerator StartParty()
    {
        // Each collected pet switches to party mode and gets confetti that removes itself after 5
        // seconds, while the doubled payouts last 30 seconds.
        foreach (var shelterPet in currentPets)
        {
            shelterPet.SetPartyMode(true);
            var confetti = Instantiate(fiestaConfettiPrefab, shelterPet.transform.position, Quaternion.identity);
            var destroyLater = confetti.AddComponent<DestroyLater>();
            destroyLater.lifeTime = 5;
        }

        partyMode = true;
        partyBonusText.gameObject.SetActive(true);
        yield return new WaitForSeconds(30);
        partyMode = false;
        partyBonusText.gameObject.SetActive(false);

        // currentPets only changes in Awake, so the same pets are switched back.
        foreach (var shelterPet in currentPets)
        {
            shelterPet.SetPartyMode(false);
        }
    }

    private Transform GetSpawnPoint()
    {
        // Claims the first point without a pet and marks it taken.
        for (int i = 0; i < spawnPoints.Count; i++)
        {
            if (!spawnPoints[i].hasPet)
            {
                spawnPoints[i].hasPet = true;
                return spawnPoints[i].gameObject.transform;
            }
        }

        Debug.LogError("No spawn Points");
        return null;
    }

    public void GiveMoney(int comboAmount)
    {
        // comboAmount is the mini game's running combo, so the high score is the longest streak of
        // hits.
        if (comboAmount > HighScore)
        {
            HighScore = comboAmount;
            NewHighScore();
        }
        foreach (var pet in currentPets)
        {
            pet.Jump();
            // For example, income 5 with 3 owned and combo 4 gives 60, or 120 during a party.
            int money = pet.petDataObject.income * pet.numberOfPet * comboAmount;
            if (partyMode)
                money *= 2;
            moneyParticleController.Emit(pet.transform.position, money);
        }
        
        // Every payout schedules a DalDataManager.Save three seconds later.
        StartCoroutine(DalCoroutines.CallDelayedRealTime(DalDataManager.Save, 3f));
    }

    private void NewHighScore()
    {
      var newHighScoreEffect =  Instantiate(newHighScorePrefab).GetComponent<NewHighScoreEffect>();
      newHighScoreEffect.Setup(HighScore);
      // The high-score effect appears at the drum target.
      newHighScoreEffect.transform.position = shelterMiniGame.targetTransform.position;
      highScoreText.text = HighScore + "";
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CustomSceneManager.LoadMainMenu();
        }
        
        UpdateBars();
    }

    private void UpdateBars()
    {
        // Progress is money divided by the next price, capped at 1. For example, 30 coins toward a
        // price of 120 fills a quarter of the bar.
        var coin = (float)MoneyManager.Money;
        foreach (var pet in currentPets)
        {
            var petCount = pet.numberOfPet;
            var price = pet.petDataObject.GetPrice(petCount);
            var progress = coin / price;
            progress = Mathf.Min(1, progress);
            pet.SetBuyButtonBar(progress);
        }
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(cameraRect.center, cameraRect.size);
    }
}
