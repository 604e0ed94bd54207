/*
 * Holds missions in authoring order and hands out up to three of one type, ordered by completion
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MissionList", menuName = "Fiesta/MissionList")]
public class MissionList : ScriptableObject
{
    public List<Mission> missions = new List<Mission>();
    readonly List<Mission> sortedMissions = new List<Mission>();
    bool ordersAssigned = false;

    /// <summary>
    /// Each mission's order becomes its index in missions, which is the tie-breaker when sorting.
    /// </summary>
    void AssignOrders() {
        sortedMissions.Clear();
        Debug.Log("Assign Orders");
        ordersAssigned = true;
        for (int i = 0; i < missions.Count; i++) {
            missions[i].order = i;
            sortedMissions.Add(missions[i]);
        }
    }

    public List<Mission> GetMissions(Mission.Type missionType) {
        // Orders are rebuilt on first use or when the number of missions has changed.
        if(!ordersAssigned || sortedMissions.Count != missions.Count) {
            AssignOrders();
        }

        sortedMissions.Sort(CompareMissions);
        var list = new List<Mission>(3);

        for (int i = 0; i < sortedMissions.Count; i++) {
            if (list.Count == 3)
                break;

            if (sortedMissions[i].type == missionType) {
                list.Add(sortedMissions[i]);
            } 
        }

        return list;
    }

    /// <summary>
    /// Uncompleted missions sort first in list order, then completed ones by fewest stars, ties in
    /// list order: A (order 0, 3 stars), B (order 1, open) and C (order 2, 1 star) sort as B, C, A.
    /// </summary>
    static int CompareMissions(Mission m1, Mission m2) {
        int nStars1, nStars2;
        var m1c = MissionDataManager.IsMissionCompleted(m1.Id, out nStars1);
        var m2c = MissionDataManager.IsMissionCompleted(m2.Id, out nStars2);

        if(m1c && m2c) {
            if(nStars1 == nStars2) {
                return m1.order - m2.order;
            }
            return nStars1 - nStars2;
        } else if(m1c) {
            return 1;
        } else if(m2c) {
            return -1;
        }

        return m1.order - m2.order;
    }
}
