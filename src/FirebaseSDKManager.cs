/*
 * Prepares Firebase Analytics asynchronously and offers static helpers that log monetization
 * events, set a character user property and report each new scene as the current screen. Every
 * helper checks firebaseReady and returns without logging until the dependency check has
 * succeeded, so events raised before then are lost. The scene-change handler is subscribed only
 * after a successful check.
 */
using System;
using Pelnelin;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

[UnitySingleton(UnitySingletonAttribute.Type.CreateOnNewGameObject, false, "")]
public class FirebaseSDKManager : UnitySingleton<FirebaseSDKManager>
{
    bool firebaseReady = false;
    protected override void OnAwake()
    {
        // The continuation runs when the dependency check finishes, possibly off Unity's main
        // thread. Only then does firebaseReady become true.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available) {
                firebaseReady = true;
                Debug.Log("FIREBASE IS READY!");
                SceneManager.activeSceneChanged += OnSceneChanged;
            } else {
                Debug.LogError(
                    string.Format("FIREBASE Could not resolve all Firebase dependencies: {0}",
                    dependencyStatus));
            }
        });
    }

    #region TRACK CHARACTER
        public static void TrackCharacter() {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.SetUserProperty("character", CharacterDataManager.CharacterId.ToString());
        }
    #endregion

    #region TRACK SCREENS
        private void OnSceneChanged(Scene current, Scene next) {
            if(!Instance.firebaseReady) return;
            // The screen name is the scene being activated; the second argument is the fixed
            // screen class reported for every scene.
            FirebaseAnalytics.SetCurrentScreen(next.name, "Fiesta");
        }
    #endregion

    #region TRACK MISSION MONETIZATION
        /// <summary>
        /// Each mission event carries the mission id as its single mission_id parameter, so reports
        /// can be grouped per mission.
        /// </summary>
        public static void SendMissionStart(string missionId) {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("mission_start", "mission_id", missionId);
        }
        public static void SendMissionInter(string missionId) {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("mission_inter", "mission_id", missionId);
        }
        public static void SendHeartRewarded(string missionId) {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("mission_rewarded_heart", "mission_id", missionId);
        }
        public static void SendBonusExpRewarded(string missionId) {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("mission_rewarded_exp", "mission_id", missionId);
        }
    #endregion TRACK MISSION MONETIZATION

    #region TRACK SHELTER MONETIZATION
        public static void SendShelterPartyRewarded() {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("shelter_rewarded_party");
        }

        public static void SendShelterBellRewarded() {
            if(!Instance.firebaseReady) return;
            FirebaseAnalytics.LogEvent("shelter_rewarded_bell");
        }

    #endregion TRACK SHELTER MONETIZATION

}
