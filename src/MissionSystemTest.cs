using Pelnelin;
using UnityEngine;
public class MissionSystemTest : MonoBehaviour {
    public MissionList missionList;

    void Awake() {
        var completedMissions = MissionDataManager.CompletedMissions();
        completedMissions.Clear();
        DalDataManager.GetIntList("completed_missions_stars").Clear();
        DalDataManager.Save();

        Debug.Log("Clear completed missions list" + MissionDataManager.CompletedMissions().Count);
        DalDataManager.Save();
    }
}
