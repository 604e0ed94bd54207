/*
 * Labels a fixed set of buttons with the first rope missions and loads the mission whose button is
 * clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MissionButton : MonoBehaviour
{
    public Button button;
    public Text missionNameText;
}

public class MissionViewController : MonoBehaviour
{
    public MissionButton[] missionButtons;
    List<Mission> missions;

    public MissionList ropeMissionList;
    public MissionList bootMissionList;

    void Awake()
    {
        for(int i = 0; i < missionButtons.Length; i++)
        {
            // A per-iteration copy, so each listener keeps its own index rather than the shared
            // loop variable.
            int idx = i;
            missionButtons[i].button.onClick.AddListener(()=> OnMissionButtonClicked(idx));
        }
        LoadMissions();
    }

    void LoadMissions()
    {
        missions = ropeMissionList.GetMissions(Mission.Type.Rope);
        for (int i = 0; i < missionButtons.Length; i++)
        {
            // Needs a mission for every button, and GetMissions returns at most three.
            missionButtons[i].missionNameText.text = missions[i].displayName;
        }
    }

    void OnMissionButtonClicked(int missionIdx)
    {
        Debug.Log(missionIdx);
        CustomSceneManager.LoadMission(missions[missionIdx]);
    }
}
