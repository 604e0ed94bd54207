/*
 * Singleton that loads the main menu, the shelter or a mission scene behind the loading popup, and
 * records the current and previous missions. Each load runs as a coroutine on the singleton.
 * TransitionFlag is raised and the popup shown, then one frame is yielded before
 * SceneManager.LoadScene. After one or two more frames the popup is hidden and the flag lowered.
 */
using System.Collections;
using Pelnelin;
using UnityEngine;
using UnityEngine.SceneManagement;

[UnitySingleton(UnitySingletonAttribute.Type.LoadedFromResources, false, "CustomSceneManager")]
public class CustomSceneManager : UnitySingleton<CustomSceneManager>
{
    private static Mission currentMission = null;

    public static Mission CurrentMission
    {
        get
        {
            // Without a mission, a temporary Mission with 25 experience per star is created and
            // kept, so reads before any LoadMission still get one.
            if (currentMission == null)
            {
                Debug.LogWarning("TEST MISSION");
                currentMission = ScriptableObject.CreateInstance<Mission>();
                currentMission.experiencePerStar = 25;
            }

            return currentMission;
        }
        private set { currentMission = value; }
    }

    public static Mission LastMission { get; private set; }

    public static bool TransitionFlag { get; private set; }

    const string MainMenuScene = "MainMenu";
    const string ShelterScene = "Shelter";

    public static void LoadMainMenu()
    {
        Instance.StartLoadScene(MainMenuScene);
    }

    public static void LoadShelter()
    {
        Instance.StartLoadScene(ShelterScene);
    }

    public static void LoadMission(Mission mission)
    {
        // Reads the backing field, so no test mission is created and LastMission is null before
        // the first load.
        LastMission = currentMission;
        CurrentMission = mission;

        Instance.StartCoroutine(Instance.LoadMissionFirstTime(mission.SceneName));
    }

    public static bool IsMissionScene()
    {
        var level = SceneManager.GetActiveScene().name;
        // Any scene not named MainMenu counts, including the shelter.
        return level != MainMenuScene;
    }

    private IEnumerator LoadMissionFirstTime(string missionName)
    {
        TransitionFlag = true;
        LoadingPopup.Show();
        yield return null;

        SceneManager.LoadScene(missionName);

        // Mission loads wait two frames after LoadScene before hiding the popup; menu and shelter
        // loads wait one.
        yield return null;
        yield return null;
        LoadingPopup.Hide();
        TransitionFlag = false;
    }


    private void StartLoadScene(string sceneName)
    {
        StartCoroutine(LoadScene(sceneName));
    }

    private IEnumerator LoadScene(string sceneName)
    {
        TransitionFlag = true;
        LoadingPopup.Show();
        yield return null;

        SceneManager.LoadScene(sceneName);

        yield return null;
        LoadingPopup.Hide();
        TransitionFlag = false;
    }
}
