/*
 * Sets up the mission select panel: it fills in button labels from the rope mission list and loads
 * the chosen mission or the shelter. With no collected pets, only the first mission button is
 * shown and the shelter button is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelnelin;

public class MissionPanelUI : MonoBehaviour
{
    public MissionButton[] missionButtons;
    private List<Mission> missions;
    public MissionList ropeMissionList;
    public GameObject noMoneyLeftPopupPrefab;
    public Button shelterButton;


    private void Awake()
    {
        if (PetDataManager.CollectedPets.Count == 0)
        {
            shelterButton.gameObject.SetActive(false);
            // Starting at 1 keeps the first mission playable for a player with no pets.
            for(int i=1; i<missionButtons.Length; ++i)
            {
                missionButtons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            shelterButton.onClick.AddListener(OnShelterBtnPressed);
        }
        for (int i = 0; i < missionButtons.Length; ++i)
        {
            // Copying i gives each lambda its own index; capturing the loop variable directly
            // would hand every button the value it holds after the loop.
            int idx = i;
            missionButtons[i].button.onClick.AddListener(() => OnMissionButtonClicked(idx));
        }
        LoadMissions();
    }

    private void LoadMissions()
    {
        missions = ropeMissionList.GetMissions(Mission.Type.Rope);
        // Labels are read by button index, so the list needs at least as many missions as there
        // are buttons, or indexing throws.
        for (int i = 0; i < missionButtons.Length; ++i)
        {
            missionButtons[i].missionNameText.text = missions[i].displayName;
        }
    }

    private void OnMissionButtonClicked(int missionIdx)
    {
        CustomSceneManager.LoadMission(missions[missionIdx]);
    }

    private void OnShelterBtnPressed()
    {
        CustomSceneManager.LoadShelter();
    }
}
