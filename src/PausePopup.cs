/*
 * Pause popup that shows the current mission's display name and disables its child buttons after
 * any of its three buttons is clicked. Remove closes it through its DalPopup component.
 */
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;

public class PausePopup : MonoBehaviour {

    public Button mainMenuButton;
    public Button resumeButton;
    public Button shelterButton;
    public Text missionNameText;

    void Awake () {
        mainMenuButton.onClick.AddListener (DisableButtons);
        resumeButton.onClick.AddListener (DisableButtons);
        shelterButton.onClick.AddListener (DisableButtons);
        missionNameText.text = CustomSceneManager.CurrentMission.displayName;
    }

    public void DisableButtons () {
        gameObject.DalDisableChildButtons ();
    }

    public void Remove () {
        GetComponent<DalPopup>().Remove(null);
    }

}
