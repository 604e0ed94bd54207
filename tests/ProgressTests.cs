/*
 * Tests of saved progress: a round trip through a new process, dumping and resetting the data with
 * console commands, refusing a save file of another serialized type, the level and experience
 * rules, and the two debug scenes for levels and missions. Values are set directly on the static
 * managers and read back through them, the scene dump or the save file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Pelnelin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    [Fact]
    public void ProgressIsKeptForTheNextRunAndCanBeDumpedAndReset()
    {
        // The pet lists are written before anything loads the pets, and saving the collected pets
        // must leave them as written.
        DalDataManager.SetIntList("PetIds", new List<int> { 2 });
        DalDataManager.SetIntList("PetNumbers", new List<int> { 3 });
        PetDataManager.SaveCollectedPets(); // before anything read the pets
        Assert.Equal(new[] { 2 }, DalDataManager.GetIntList("PetIds"));
        Assert.Equal(new[] { 3 }, DalDataManager.GetIntList("PetNumbers"));
        StartToMenu();
        LevelSystem.Level = 3;
        MoneyManager.Money = 500;
        DalDataManager.Save();
        MoneyManager.Money = 600; // not saved
        var output = new List<string>();
        // Output is captured so the data dump can be inspected; it shows the unsaved 600 still in
        // memory.
        Engine.Output = output.Add;
        Run("data");
        Assert.Contains("\"longValues\":[600],\"longKeys\":[\"money\"]", output.Last());
        // A new process loads only what was saved, so the menu shows 500.
        NewProcess();
        StartToMenu();
        Assert.Contains("LevelLabel (150, 1850) text=\"3\"", Engine.Render());
        Assert.Contains("MoneyLabel (930, 1850) text=\"500\"", Engine.Render());
        // Reset deletes the save file and empties the data, and the next start shows the starting
        // money of 225.
        Run("reset", "data");
        Assert.False(File.Exists(DalDataManager.FilePath));
        Assert.Contains("\"intKeys\":[],", output.Last());
        StartToMenu();
        Assert.Contains("MoneyLabel (930, 1850) text=\"225\"", Engine.Render());
    }

    [Fact]
    public void ASaveFileHoldingAnythingButTheSavedTextIsRefused()
    {
        // A file holding a serialized List<int> must make Load throw SerializationException.
        using (var file = File.Create(DalDataManager.FilePath))
            new BinaryFormatter().Serialize(file, new List<int> { 1 });
        Assert.Throws<SerializationException>(() => DalDataManager.Load());
    }

    [Fact]
    public void ExperienceLevelsUpAtTheThresholdAndStopsAfterTheLastLevel()
    {
        LevelSystem.Level = 1;
        LevelSystem.Experience = 229;
        Assert.Equal((1, 229), (LevelSystem.Level, LevelSystem.Experience));
        LevelSystem.Experience += 1; // level 1 needs 230
        Assert.Equal((2, 0), (LevelSystem.Level, LevelSystem.Experience));
        // At the last level, experience is held at 0, and the last requirement is 99999.
        LevelSystem.Level = 101; // past the last of the 101 thresholds
        LevelSystem.Experience = 5000;
        Assert.Equal((101, 0), (LevelSystem.Level, LevelSystem.Experience));
        Assert.Equal(99999, LevelSystem.RequiredExperience(101));
    }

    [Fact]
    public void LevelTestSceneGivesExperienceAndShowsLevelAndExperience()
    {
        StartToMenu(); // a new player: level 0, experience -10
        Run("load LevelSystemTest", "click Give100XPButton");
        // 100 experience added to -10 gives 90 at level 1.
        Assert.Equal(("1", "90"), (Find<Text>("LevelText").text, Find<Text>("ExperienceText").text));
        Run("click Give500XPButton"); // a level for each requirement reached, the rest is kept
        // 90 + 500 = 590 passes two requirements and leaves 130 at level 3.
        Assert.Equal(("3", "130"), (Find<Text>("LevelText").text, Find<Text>("ExperienceText").text));
    }

    [Fact]
    public void MissionTestSceneClearsCompletedMissionsAndItsButtonsLoadTheirMissions()
    {
        MissionDataManager.CompleteMission("Mission1", 3);
        StartToMenu();
        Run("load MissionSystemTest");
        // The three button labels show the mission titles in order.
        var names = Enumerable.Range(1, 3).Select(i => Find<Text>("MissionButton" + i + "Label").text);
        Assert.Equal(new[] { "PET PARK", "HAZARD ALLEY", "DANGER ZONE" }, names);
        // Loading the test scene cleared the completed mission, so a new process finds none.
        NewProcess();
        Assert.Empty(MissionDataManager.CompletedMissions());
        Run("click MissionButton2", "wait 0.1");
        Assert.Equal("Mission2", Scene);
    }
}
