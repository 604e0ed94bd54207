/*
 * Runs the mission-complete popup's animated sequence. The "complete" image slides in, then each
 * earned star slides to its slot, and every step adds experiencePerStar to a level bar that can
 * roll over into the next level. The same CompleteAnimParameters object is changed in place, so
 * its exp, requirement and level carry from PlayAnimation into a later PlayRewardedExpAnimation
 * call. Restart, continue and main menu each disable all child buttons on press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelnelin;

public class MissionCompletePopup : MonoBehaviour
{
    public Button restartButton;
    public Button continueButton;
    public Button mainMenuButton;
    public Button rewardedExpButton;
    public Text missionNameText;
    public Image levelBarImage;
    public Text levelNoText;
    public Image[] starImages;
    public RectTransform[] starEndPositions;
    public RectTransform completeImageTransform;
    public RectTransform completeImageEndPosTransform;

    /// <summary>
    /// Level-bar state and star reward for one sequence; PlayAnimation and the rewarded path update
    /// the fields as they go.
    /// </summary>
    public class CompleteAnimParameters
    {
        public int nStars;
        public int experiencePerStar;
        public int levelCurrentExp;
        public int levelReqExp;
        public int nextLevelReqExp;
        public int level;
    }

    private void Awake()
    {
        missionNameText.text = CustomSceneManager.CurrentMission.displayName;
		restartButton.onClick.AddListener(DisableButtons);
        mainMenuButton.onClick.AddListener(DisableButtons);
        continueButton.onClick.AddListener(DisableButtons);
        // The rewarded button's pulse starts in Awake and has no end condition in its delegate.
        StartCoroutine(RewardedExpButtonEffect());
    }

    public IEnumerator PlayAnimation(CompleteAnimParameters par)
    {
        levelNoText.text = "LEVEL" + par.level;
        // The bar shows the experience held before this mission.
        levelBarImage.fillAmount = ((float)par.levelCurrentExp / par.levelReqExp);
        yield return new WaitForSeconds(0.5f);
        yield return SnapCompleteText(0.2f);

        // Finishing the mission pays one star's worth before any stars are counted, so the
        // sequence pays (nStars + 1) × experiencePerStar in all.
        bool levelUp = IncreaseExp(ref par.levelCurrentExp, par.experiencePerStar, 
            ref par.levelReqExp, par.nextLevelReqExp);
        FillBar(par, levelUp);

        yield return ScaleAnim(completeImageTransform, 0.2f, 1.2f);

        // Stars animate one after another: slide into place, add experience, update the bar, then
        // pulse.
        for (int i = 0; i < par.nStars; ++i)
        {
            yield return SnapStar(0.2f, i);
            levelUp = IncreaseExp(ref par.levelCurrentExp, par.experiencePerStar, 
                ref par.levelReqExp, par.nextLevelReqExp);
            FillBar(par, levelUp);
            yield return ScaleAnim(starImages[i].rectTransform, 0.1f, 1.2f);
        }
    }

    public void PlayRewardedExpAnimation(CompleteAnimParameters par)
    {
        // Grants the same total the sequence paid, (nStars + 1) × experiencePerStar, in a single
        // increase, so at most one level-up is shown.
        bool levelUp = IncreaseExp(ref par.levelCurrentExp, (par.nStars + 1) * par.experiencePerStar, 
            ref par.levelReqExp, par.nextLevelReqExp);
        StartCoroutine(FillBarLerp(par, levelUp));
    }


    private IEnumerator FillBarLerp(CompleteAnimParameters par, bool levelUp)
    {
        yield return new WaitForSeconds(0.25f);
        float fillStart = levelBarImage.fillAmount;

        if (levelUp)
        {
            // On level-up the bar refills from empty rather than from its old fill.
            fillStart = 0;
        }
        float fillEnd = ((float)par.levelCurrentExp / par.levelReqExp);

        if (levelUp)
        {
            par.level++;
            levelNoText.text = "LEVEL" + par.level;
            StartCoroutine(ScaleAnim(levelNoText.rectTransform, 0.25f, 1.2f));
        }

        var barInter = new DalInterpolation(fillStart, fillEnd, DalEasing.SmoothStop2);
        yield return DalCoroutines.PlayAnimationLoop(0.25f, delegate (float nTime)
        {
            levelBarImage.fillAmount = barInter.Interpolate(nTime);
            return true;
        });
    }


    private void FillBar(CompleteAnimParameters par, bool levelUp)
    {
        // The fill is set at once, without easing, and a level-up also pulses the level label.
        levelBarImage.fillAmount = ((float)par.levelCurrentExp / par.levelReqExp);
        if (levelUp)
        {
            par.level++;
            levelNoText.text = "LEVEL" + par.level;
            StartCoroutine(ScaleAnim(levelNoText.rectTransform, 0.25f, 1.2f));
        }
    }

    /// <summary>
    /// Handles one rollover per call. For example, 200 current plus 50 earned against a requirement
    /// of 230 gives 250 ≥ 230, so 20 remains and the requirement becomes nextLevelExp.
    /// </summary>
    private static bool IncreaseExp(ref int currentExp, int earnedExp, ref int levelRequiredExp, int nextLevelExp)
    {
        currentExp += earnedExp;
        bool levelUp = (currentExp >= levelRequiredExp);
        if (levelUp)
        {
            currentExp -= levelRequiredExp;
            levelRequiredExp = nextLevelExp;
        }
        return levelUp;
    }

    private IEnumerator SnapCompleteText(float duration)
    {
        var posInter = new DalInterpolationV2(completeImageTransform.anchoredPosition, 
            completeImageEndPosTransform.anchoredPosition, DalEasing.SmoothStart2);
        yield return DalCoroutines.PlayAnimationLoop(duration, delegate (float nTime)
        {
            completeImageTransform.anchoredPosition = posInter.Interpolate(nTime);
            return true;
        });
    }


    private IEnumerator SnapStar(float duration, int starIdx)
    {
        var posInter = new DalInterpolationV2(starImages[starIdx].rectTransform.anchoredPosition, 
            starEndPositions[starIdx].anchoredPosition, DalEasing.SmoothStart2);
        yield return DalCoroutines.PlayAnimationLoop(duration, delegate (float nTime)
        {
            starImages[starIdx].rectTransform.anchoredPosition = posInter.Interpolate(nTime);
            return true;
        });
    }


    private IEnumerator ScaleAnim(RectTransform rectTransform, float duration, float scale)
    {
        // nTime × 2 in the ping-pong makes the scale grow to the target and return within one
        // duration.
        var inter = new DalInterpolation(rectTransform.localScale.x, scale, DalEasing.SmoothStart2Stop2);
        yield return DalCoroutines.PlayAnimationLoop(duration, delegate (float nTime)
        {
            float scaleNow = inter.InterpolatePingPong(nTime * 2);
            rectTransform.localScale = Vector3.one * scaleNow;
            return true;
        });
    }

    private IEnumerator RewardedExpButtonEffect()
    {
        // The button pulses between 1 and 1.05 in x and y, repeating every 0.25 seconds.
        var scaleInter = new DalInterpolation(1, 1.05f, DalEasing.SmoothStart2Stop2);
        yield return DalCoroutines.PlayAnimationLoopRepeat(0.25f, delegate (float nTime, int counter)
       {
           var scale = scaleInter.InterpolatePingPong(nTime, counter);
           rewardedExpButton.transform.localScale = new Vector3(scale, scale, 1);
           return true;
       });
    }

    private void DisableButtons()
    {
        gameObject.DalDisableChildButtons();
    }
}
