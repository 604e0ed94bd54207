/*
 * Wipes stored mission progress on Awake by clearing the completed-mission and star lists, then
 * saves and logs the remaining count.
 */
using Pelnelin;
using UnityEngine;
public class MissionSystemTest : MonoBehaviour {
    public MissionList missionList;

    void Awake() {
        var completedMissions = MissionDataManager.CompletedMissions();
        completedMissions.Clear();
        DalDataManager.GetIntList(MissionDataManager.MissionStarKey).Clear();
        DalDataManager.Save();

        Debug.Log("Clear completed missions list" + MissionDataManager.CompletedMissions().Count);
        DalDataManager.Save();
    }
}
