/*
 * These xUnit tests seed saved progress, start the game through the GameTest host and inspect the
 * main menu. They check the rendered screen text, the current scene, saved values and the
 * analytics log lines. Most tests reach the menu with StartToMenu, while the first one steps
 * through startup frame by frame.
 */
using System;
using System.Linq;
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartFixesSavedExperienceMarksTheDayAndOpensTheMenuBehindTheLoadingPopup()
    {
        LevelSystem.Level = 1;
        DalDataManager.SetInt("experience", 300); // saved above the 230 that level 1 needs
        DalDataManager.SetString("first_day", "2020-01-01");
        Host.Start();
        Host.Wait(1.4f);
        Assert.Equal("Preload", Scene);
        Assert.True(Logged("Facebook: app activated") && Logged("Ads: rewarded video"));
        // Steps at most 30 frames until the scene leaves Preload, so the test doesn't rely on an
        // exact frame count but still fails if the switch never happens.
        for (int i = 0; i < 30 && Scene == "Preload"; i++) Host.Frames(1);
        Assert.Equal("MainMenu", Scene);
        // The loading popup is drawn on the first MainMenu frame and must be gone one frame later.
        Assert.Contains("text=\"LOADING...\"", Engine.Render());
        Host.Frames(1);
        Assert.DoesNotContain("LOADING", Engine.Render());
        // Saved experience of 300 at level 1 ends as 220 with the level unchanged, so no level-up
        // happens.
        Assert.Equal((1, 220), (LevelSystem.Level, LevelSystem.Experience));
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), DalDataManager.GetString("last_day", null));
        // An already saved first_day is kept, while last_day takes today's date.
        Assert.Equal("2020-01-01", DalDataManager.GetString("first_day", null));
    }

    [Fact]
    public void NewPlayerSeesOnlyTheFirstMissionAndItsButtonLoadsIt()
    {
        StartToMenu();
        var screen = Engine.Render();
        Assert.Contains("MissionButton1Label (540, 900) text=\"PET PARK\"", screen);
        Assert.DoesNotContain("MissionButton2", screen);
        Assert.DoesNotContain("MissionButton3", screen);
        Assert.DoesNotContain("ShelterButton", screen);
        Run("click MissionButton1", "wait 0.1");
        Assert.Equal("Mission1", Scene);
    }

    [Fact]
    public void MissionListShowsThreeUncompletedFirstThenFewerStarsAndPetsOpenTheShelter()
    {
        MissionDataManager.CompleteMission("Mission1", 3);
        MissionDataManager.CompleteMission("Mission2", 2);
        MissionDataManager.CompleteMission("Mission3", 1);
        // Mission1 keeps its 3 stars from the first run.
        MissionDataManager.CompleteMission("Mission1", 1); // a worse run keeps the best stars
        CollectPets(0);
        StartToMenu();
        var names = Enumerable.Range(1, 3).Select(i => Find<Text>("MissionButton" + i + "Label").text);
        Assert.Equal(new[] { "POWER UP", "DANGER ZONE", "HAZARD ALLEY" }, names);
        Run("click ShelterButton", "wait 0.1");
        Assert.Equal("Shelter", Scene);
        // The shelter click left the menu, so MainMenu is loaded again; its second button then
        // opens Mission3.
        Run("load MainMenu", "click MissionButton2", "wait 0.1");
        Assert.Equal("Mission3", Scene);
    }

    [Fact]
    public void EscapeOnTheMainMenuQuitsTheGame()
    {
        StartToMenu();
        Run("key Escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void CharacterPickerWrapsAroundShowsUnlockLevelsAndSavesUnlockedChoices()
    {
        // With level 2 and saved id 1, the preview is char2, one above the id.
        LevelSystem.Level = 2;
        DalDataManager.SetInt("character_id", 1);
        StartToMenu();
        Assert.Contains("Preview (540, 1400) image=char2_preview", Engine.Render());
        Run("click RightArrowButton", "wait 0.4");
        Assert.Contains("Preview (540, 1400) image=char3_preview", Engine.Render());
        Assert.Equal("SELECTED", Find<Text>("CharInfoText").text);
        Assert.Equal(2, CharacterDataManager.CharacterId);
        Assert.True(Logged("Firebase: user property character = 2"));
        // Id 3 needs level 4, so it is only displayed and the saved id stays 2.
        Run("click RightArrowButton");
        Assert.Equal("UNLOCKED AT LEVEL: 4", Find<Text>("CharInfoText").text);
        Assert.Equal(2, CharacterDataManager.CharacterId);
        // Moving right from id 3 wraps to id 0, which is unlocked and saved at once.
        Run("click RightArrowButton", "wait 0.4");
        Assert.Contains("Preview (540, 1400) image=char1_preview", Engine.Render());
        Assert.Equal(0, CharacterDataManager.CharacterId);
        // Moving left from id 0 wraps back to the locked id 3.
        Run("click LeftArrowButton");
        Assert.Equal("UNLOCKED AT LEVEL: 4", Find<Text>("CharInfoText").text);
    }

    [Fact]
    public void MenuShowsTheSavedLevelAndFollowsTheMoney()
    {
        LevelSystem.Level = 3;
        StartToMenu();
        Assert.Contains("LevelLabel (150, 1850) text=\"3\"", Engine.Render());
        Assert.Contains("MoneyLabel (930, 1850) text=\"225\"", Engine.Render());
        MoneyManager.Money += 100;
        // The money label only picks up the change after a frame runs.
        Host.Frames(1);
        Assert.Contains("MoneyLabel (930, 1850) text=\"325\"", Engine.Render());
    }

    [Fact]
    public void AnalyticsGetTheAppActivationTheScreensAndTheCharacter()
    {
        StartToMenu();
        Assert.True(Logged("Facebook: app activated"));
        Assert.True(Logged("Firebase: screen MainMenu"));
        Assert.True(Logged("Firebase: user property character = 0"));
    }
}
