/*
 * Records mission progress in two parallel stored lists, ids under one key and star counts under
 * the other, where index i of each describes the same mission.
 */
using Pelnelin;
using System.Collections.Generic;
using UnityEngine;

[UnitySingleton(UnitySingletonAttribute.Type.LoadedFromResources, false, "MissionDataManager")]
public class MissionDataManager : UnitySingleton<MissionDataManager>
{
    const string CompletedMissionsKey = "completed_missions";
    public const string MissionStarKey = "completed_missions_stars";

    [SerializeField]
    MissionList ropeMissionList;
    public static MissionList RopeMissionList { get { return Instance.ropeMissionList; } }

    public static void CompleteMission(string id, int nStars) {
        var missions = DalDataManager.GetStringList(CompletedMissionsKey);
        var stars = DalDataManager.GetIntList(MissionStarKey);

        for (int i = 0; i < missions.Count; i++) {
            if (missions[i] == id) {
                // A replay keeps the best score: 2 stored stars and a new 1 leaves 2.
                stars[i] = Mathf.Max(stars[i], nStars);
                return;
            }
        }

        // A first completion appends to both lists together so they stay aligned.
        missions.Add(id);
        stars.Add(nStars);
    }

    public static List<string> CompletedMissions() {
        return DalDataManager.GetStringList(CompletedMissionsKey);
    }

    /// <summary>
    /// Searches linearly by id and reads the star count from the same index.
    /// </summary>
    public static bool IsMissionCompleted(string id, out int nStar) {
        var missions = DalDataManager.GetStringList(CompletedMissionsKey);
        var stars = DalDataManager.GetIntList(MissionStarKey);

        for (int i = 0; i < missions.Count; i++) {
            if (missions[i] == id) {
                nStar = stars[i];
                return true;
            }
        }

        // -1 stars marks a mission with no completion record.
        nStar = -1;
        return false;
    }
}
