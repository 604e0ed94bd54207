/*
 * Startup scene. It caps stored experience, runs DalDay.Init and DalDataManager.Load, creates the
 * three SDK manager singletons, waits 1.5 seconds and loads the main menu.
 */
using Pelnelin;
using System.Collections;
using UnityEngine;

public class Preload : MonoBehaviour {

    private IEnumerator Start () {

        FixExperience ();
        DalDay.Init ();
        DalDataManager.Load ();
        UnitySingleton<FacebookSDKManager>.TouchInstance ();
        UnitySingleton<FirebaseSDKManager>.TouchInstance ();
        UnitySingleton<AdmobSDKManager>.TouchInstance ();

        yield return new WaitForSeconds (1.5f);

        CustomSceneManager.LoadMainMenu ();
    }

    /// <summary>
    /// Stored experience at or above the current level's requirement is set to 10 below it, e.g.
    /// 120 of 100 becomes 90.
    /// </summary>
    private void FixExperience () {
        int exp = LevelSystem.Experience;
        int reqExp = LevelSystem.RequiredExperience (LevelSystem.Level);
        if (exp >= reqExp) {
            LevelSystem.Experience = reqExp - 10;
        }
    }

}
