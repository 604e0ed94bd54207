/*
 * Initializes the Facebook SDK once through a singleton and logs app events for shown ads and
 * first mission starts. TrackMissionStart keeps a persistent list of mission ids in
 * DalDataManager, so each mission's event is sent at most once across sessions. Every event is
 * silently dropped while the SDK is not initialized.
 */
using System;
using System.Collections.Generic;
using Pelnelin;
using Facebook.Unity;
using UnityEngine;

[UnitySingleton(UnitySingletonAttribute.Type.CreateOnNewGameObject, false, "")]
public class FacebookSDKManager : UnitySingleton<FacebookSDKManager>
{
    protected override void OnAwake()
    {
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity, null);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback() {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            Debug.Log("FACEBOOK INIT");
            FB.ActivateApp();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown) {
    }

    public static void SendRewarded() {
        Instance.SendEvent("rewarded");
    }

    public static void SendInter() {
        Instance.SendEvent("inter");
    }

    #region TRACK MISSION START
        /// <summary>
        /// GetStringList returns the stored list itself, so adding to it changes the cached list
        /// that Save then writes.
        /// </summary>
        static List<string> MissionStartList {
            get {
                return DalDataManager.GetStringList("mission_start_event_list");
            }
        }

        public static void TrackMissionStart(string missionId)
        {
            if(MissionStartList.Contains(missionId)) return;
            Instance.SendEvent(missionId);
            // The id is recorded even when SendEvent dropped the event because the SDK was not
            // ready, so that mission is not reported later.
            MissionStartList.Add(missionId);
            DalDataManager.Save();
        }
    #endregion TRACK MISSION START

    private void SendEvent(string eventName) {
        if (!FB.IsInitialized) return;
        var parameters = new Dictionary<string, object>();
        FB.LogAppEvent(eventName, null, parameters);
    }

}
