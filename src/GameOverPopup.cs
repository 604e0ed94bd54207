/*
 * Game-over screen. On creation it makes each button disable both buttons once clicked, and fires
 * the game UI show event with false. It then fades its texts and background in from transparent
 * over one second. Pressing R reloads the current mission.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Pelnelin;

public class GameOverPopup : MonoBehaviour {

    public Button restartButton;
    public Button homeButton;
    public Text[] fadeInTexts;
    public Image backgroundImage;

    void Awake () {
        restartButton.onClick.AddListener (DisableButtons);
        homeButton.onClick.AddListener (DisableButtons);
        DalEvent<GameUIEnterExitAnimation.EventShow, bool>.Fire (false);
    }

    void Update () {
        if (Input.GetKeyDown (KeyCode.R)) {
            CustomSceneManager.LoadMission (CustomSceneManager.CurrentMission);
        }
    }

    IEnumerator Start () {
        Color[] initColors = new Color[fadeInTexts.Length];
        Color[] endColors = new Color[fadeInTexts.Length];

        // The fade starts from the inspector-set colors with alpha zero and ends at those same
        // colors, so the final look matches the configured one.
        Color bgInitColor = backgroundImage.color.ChangeAlpha (0);
        Color bgEndColor = backgroundImage.color;

        for (int i = 0; i < fadeInTexts.Length; i++) {
            initColors[i] = fadeInTexts[i].color.ChangeAlpha (0);
            endColors[i] = fadeInTexts[i].color;
        }

        yield return DalCoroutines.PlayAnimationLoop (1, (float nTime) => {
            for (int i = 0; i < fadeInTexts.Length; i++) {
                // Texts follow the SmoothStart2 easing of normalized time, while the background
                // fades linearly.
                fadeInTexts[i].color = Color.Lerp (initColors[i], endColors[i], DalEasing.SmoothStart2 (nTime));
            }
            backgroundImage.color = Color.Lerp (bgInitColor, bgEndColor, nTime);
            return true;
        });
    }

    void DisableButtons () {
        restartButton.enabled = false;
        homeButton.enabled = false;
    }

}
