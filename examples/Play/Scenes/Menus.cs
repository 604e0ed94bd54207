// Scene builders for Preload, MainMenu and the debug scenes LevelSystemTest and MissionSystemTest.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Five fixed scenes, then one per mission in RopeMissionList under its SceneName, each built
    /// by Mission with that name.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Preload", Preload);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Shelter", Shelter);
        Engine.RegisterScene("LevelSystemTest", LevelSystemTest);
        Engine.RegisterScene("MissionSystemTest", MissionSystemTest);
        foreach (var mission in MissionDataManager.RopeMissionList.missions)
        {
            // A local per mission, so each registered builder captures its own scene name.
            var name = mission.SceneName;
            Engine.RegisterScene(name, () => Mission(name));
        }
    }

    static void Preload()
    {
        Camera();
        Obj("Preload").Add<Preload>();

        // The video recorder lasts across scenes, with its record and stop buttons; the environment
        // variable RECORD_FPS (30 or 60) fixes its frame rate, else it records in real time.
        var recorder = Obj("VideoRecorder").Add<DaVideoRecorder>(r =>
        {
            // A missing or non-numeric variable makes TryParse fail and leaves the frame rate as
            // the recorder set it.
            if (int.TryParse(System.Environment.GetEnvironmentVariable("RECORD_FPS"), out int fps)) r.frameRate = (DaVideoRecorder.FrameRate)fps;
        });
        // The overlay is a child of the recorder, so its canvas and buttons go wherever the
        // recorder goes.
        var overlay = Ui("RecordingCanvas", recorder.transform, 540, 960, 1080, 1920);
        overlay.gameObject.Add<Canvas>();
        // Both buttons sit at the right edge, x 990, with REC 120 pixels above STOP.
        Button(overlay, "RecordButton", 990, 1700, "REC", 160, 100).onClick.AddListener(recorder.StartRecording);
        Button(overlay, "StopRecordButton", 990, 1580, "STOP", 160, 100).onClick.AddListener(recorder.StopRecording);
    }

    static void MainMenu()
    {
        Camera();
        var canvas = Canvas("MainMenuCanvas").transform;
        Obj("MainMenu").Add<MainMenu>();

        var panel = Ui("MissionPanel", canvas, 540, 700, 1080, 700);
        var missionButtons = new MissionButton[3];
        for (int i = 0; i < 3; i++)
        {
            // Stacked 180 pixels apart: y 900, 720 and 540.
            var button = Button(panel, "MissionButton" + (i + 1), 540, 900 - i * 180, "MISSION", 700, 150);
            missionButtons[i] = button.gameObject.Add<MissionButton>(m =>
            {
                m.button = button;
                // The label made by Button is the only Text under it, so it becomes the mission
                // name text.
                m.missionNameText = button.GetComponentInChildren<Text>();
            });
        }
        var shelterButton = Button(panel, "ShelterButton", 540, 360, "SHELTER", 500, 150);
        panel.gameObject.Add<MissionPanelUI>(p =>
        {
            p.missionButtons = missionButtons;
            p.shelterButton = shelterButton;
            // The panel and the test scene both read the same RopeMissionList that the mission
            // scenes were registered from.
            p.ropeMissionList = MissionDataManager.RopeMissionList;
        });

        var slide = Ui("CharSlideMenu", canvas, 540, 1400, 800, 500);
        var container = Ui("CharContainer", slide, 540, 1400, 800, 400);
        var info = Text(slide, "CharInfoText", 540, 1120, "");
        var left = Button(slide, "LeftArrowButton", 100, 1400, "<", 120, 120);
        var right = Button(slide, "RightArrowButton", 980, 1400, ">", 120, 120);
        var item = Prefab("CharacterMenuItem", go =>
        {
            // Ui placed the prefab root at 540, 960; it is moved back to the origin.
            go.transform.localPosition = Vector3.zero;
            var preview = Ui("Preview", go.transform, 0, 0, 300, 300);
            // The preview starts with the "none" placeholder sprite.
            go.Add<CharacterMenuItem>(c => c.charPreviewImage = Image(preview, "none"));
        }, true);
        slide.gameObject.Add<CharSlideMenu>(c =>
        {
            c.container = container;
            c.charInfoText = info;
            c.leftButton = left;
            c.rightButton = right;
            c.characterMenuItemPrefab = item;
        });

        // Level at the top left and money at the top right, both at y 1850.
        var level = Text(canvas, "LevelLabel", 150, 1850, "");
        Obj("LevelLabelUI", canvas).Add<LevelLabelUI>(l => l.LevelText = level);
        var money = Text(canvas, "MoneyLabel", 930, 1850, "");
        Obj("MoneyUI", canvas).Add<MoneyUI>(m => m.moneyText = money);
    }

    static void LevelSystemTest()
    {
        Camera();
        var canvas = Canvas("LevelSystemTestCanvas").transform;
        // The test object goes under the canvas, and its texts and buttons are assigned afterwards
        // rather than in a set action.
        var test = Obj("LevelSystemTest", canvas).Add<LevelSystemTest>();
        test.levelText = Text(canvas, "LevelText", 540, 1300, "");
        test.experienceText = Text(canvas, "ExperienceText", 540, 1200, "");
        test.give100XP = Button(canvas, "Give100XPButton", 540, 900, "+100 XP");
        test.give500XP = Button(canvas, "Give500XPButton", 540, 700, "+500 XP");
        // The scene file's click listeners.
        test.give100XP.onClick.AddListener(test.giveXP100);
        test.give500XP.onClick.AddListener(test.giveXP500);
    }

    static void MissionSystemTest()
    {
        Camera();
        var canvas = Canvas("MissionSystemTestCanvas").transform;
        Obj("MissionSystemTest", canvas).Add<MissionSystemTest>(t => t.missionList = MissionDataManager.RopeMissionList);
        // Here i starts at 1, so the buttons sit at y 1020, 840 and 660.
        var buttons = Enumerable.Range(1, 3).Select(i =>
        {
            var button = Button(canvas, "MissionButton" + i, 540, 1200 - i * 180, "MISSION", 700, 150);
            return button.gameObject.Add<MissionButton>(m =>
            {
                m.button = button;
                m.missionNameText = button.GetComponentInChildren<Text>();
            });
        }).ToArray();
        // The controller gets the same three MissionButton components the loop built, plus the
        // shared rope mission list.
        Obj("MissionViewController", canvas).Add<MissionViewController>(v =>
        {
            v.missionButtons = buttons;
            v.ropeMissionList = MissionDataManager.RopeMissionList;
        });
    }
}
