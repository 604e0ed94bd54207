/*
 * Tests of the shelter scene, where collected pets are shown and bought, and taps on a moving aim
 * beat a drum for coins. StartInShelter sets money and collected pets before the game starts and
 * then loads the shelter, so each test begins from known counts. Tap waits until the aim is on or
 * off the drum before tapping, which lets a test choose a hit or a miss. Combo reads the combo
 * label, and RewardedVideosShown counts shown rewarded videos in the log.
 */
using Pelnelin;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShelterTests : GameTest
{
    void StartInShelter(long money, params int[] pets)
    {
        MoneyManager.Money = money;
        // Each listed id adds one of that pet, so 0, 0, 2 gives two of pet 1 and one of pet 3.
        if (pets.Length > 0) CollectPets(pets);
        StartToMenu();
        Run("load Shelter", "wait 0.1");
    }

    /// <summary>Waits until the moving aim is over the drum (or well off it), then taps the screen.</summary>
    static void Tap(bool onTarget)
    {
        var aim = Host.Find("Aim").transform;
        // On target means the aim is within 0.5 of x = 0, and a miss means it is beyond 2.5; after
        // 300 frames it taps anyway.
        for (int i = 0; i < 300 && (Mathf.Abs(aim.position.x) < (onTarget ? 0.5f : 2.5f)) != onTarget; i++) Host.Frames(1);
        Run("tap", "wait 0.2");
    }

    static string Combo => Find<TextMeshPro>("ComboText").text;

    static int RewardedVideosShown
    {
        // The log is counted under its lock.
        get { lock (Engine.Log) return Engine.Log.Count(l => l.StartsWith("Ads: rewarded video") && l.EndsWith("shown")); }
    }

    [Fact]
    public void ShelterShowsCollectedPetsWithCountsAndSellsAnotherWhenMoneySuffices()
    {
        StartInShelter(200, 0, 0, 2); // two of pet 1, one of pet 3
        Assert.Equal("2", Find<TextMeshPro>("SpawnPoint1/CountText").text);
        Assert.Equal("1", Find<TextMeshPro>("SpawnPoint3/CountText").text);
        // Eight locked spots remain for pets not collected.
        Assert.Equal(8, Regex.Matches(Engine.Render(), "sprite=lock").Count);
        // With 200 money against the 132 price, the buy bar is full.
        Assert.Equal(1, Host.Find("SpawnPoint1/BuyBar").transform.localScale.x, 3);
        Run("click SpawnPoint1/BuyButton"); // 100 x 1.15^2 = 132
        Assert.Equal("3", Find<TextMeshPro>("SpawnPoint1/CountText").text);
        Assert.Equal(68, MoneyManager.Money);
        Assert.Matches(@"BuyBar \([^)]*\) scale=\(0[.,]45, 1\)", Engine.Render()); // 68 of the next price, 100 x 1.15^3
        // At 68 money against the next price of about 152, the second buy does nothing.
        Run("click SpawnPoint1/BuyButton");
        Assert.Equal(68, MoneyManager.Money);
        Assert.Equal(3, PetDataManager.CollectedPets[0]);
        DalDataManager.Save(); // the next save keeps the bought pet with the money paid for it
        NewProcess();
        // PetNumbers holds the counts by id: 3 of pet 1 and 1 of pet 3.
        Assert.Equal(new[] { 3, 1 }, DalDataManager.GetIntList("PetNumbers"));
    }

    [Fact]
    public void DrumHitMakesPetsJumpAndEmitCoinsThatFlyToTheCounterAndBecomeMoney()
    {
        StartInShelter(0, 0, 0, 2); // a hit earns (1 x 2 + 3 x 1) x combo
        Tap(true);
        // The first hit has combo 1 and emits 5 coin particles, 1 x 2 + 3 x 1.
        Assert.Contains("particles=5", Engine.Render());
        Assert.True(Host.Find("SpawnPoint1/PetSprite").transform.localPosition.y > 0.1f);
        Run("wait 0.7");
        var coin = new ParticleSystem.Particle[1];
        Find<ParticleSystem>("CoinParticles").GetParticles(coin);
        // The money label is in screen space, so it is converted to world space before the
        // distance to the coin is measured.
        var counter = Camera.main.ScreenToWorldPoint(Host.Find("MoneyLabel").transform.position);
        Assert.True(Vector2.Distance(coin[0].position, counter) < 0.5f);
        Run("wait 0.3");
        // Money is credited once the coins arrive.
        Assert.Equal(5, MoneyManager.Money);
        Tap(true);
        Run("wait 1");
        // The next hit has combo 2 and earns 10 more, for 15.
        Assert.Equal(15, MoneyManager.Money);
    }

    [Fact]
    public void DrumMissResetsTheComboAndOnlyANewHighScoreIsCelebratedAndSaved()
    {
        StartInShelter(225);
        Input.mousePosition = Host.Find("HomeButton").transform.position;
        Tap(true); // a tap on a button doesn't beat the drum
        Assert.Equal("x0", Combo);
        // Moves the pointer off the buttons so taps reach the drum.
        Input.mousePosition = new Vector3(540, 960);
        Tap(true);
        Tap(true);
        Assert.Equal("x2", Combo);
        Assert.Equal("2", Find<Text>("HighScoreText").text);
        Assert.Contains("NewHighScore(Clone) (0, -5) text=\"x2\"", Engine.Render());
        // A miss resets the combo to x0.
        Tap(false);
        Assert.Equal("x0", Combo);
        Run("wait 2");
        Tap(true);
        Tap(true);
        Assert.Equal("x2", Combo);
        Assert.DoesNotContain("NewHighScore", Engine.Render()); // equalling it is no new high score
        Run("wait 3");
        NewProcess();
        // The high score of 2 survives a new process.
        Assert.Equal(2, ShelterManager.HighScore);
    }

    [Fact]
    public void RewardedVideosGivePartyModeAndABigDrumFor30Seconds()
    {
        StartInShelter(225, 0); // a hit earns 1 x 1 x combo
        var edge = Host.Find("TargetRight").transform;
        float width = edge.position.x;
        // The second party click is refused while party mode runs, so only two videos are shown.
        Run("click PartyModeButton", "click BigDrumButton", "click PartyModeButton", "wait 0.5");
        Assert.Equal(2, RewardedVideosShown); // no second party while one goes on
        Assert.Contains("PARTY MODE: x2 COINS", Engine.Render());
        Assert.Contains("sprite=party_hat", Engine.Render());
        Assert.Contains("FiestaConfetti(Clone)", Engine.Render());
        // The big drum widens the target edge by half.
        Assert.Equal(1.5f * width, edge.position.x, 3);
        Tap(true);
        // Party mode doubles coins: 1 x 1 x combo 1 x 2 gives 2 particles.
        Assert.Contains("particles=2", Engine.Render());
        Run("wait 5");
        // The confetti is gone after 5 s, and the party and big drum end by 30 s.
        Assert.DoesNotContain("FiestaConfetti", Engine.Render());
        Run("wait 25");
        Assert.DoesNotContain("PARTY MODE", Engine.Render());
        Assert.DoesNotContain("party_hat", Engine.Render());
        Assert.Equal(width, edge.position.x, 3);
    }

    [Fact]
    public void HomeButtonOrEscapeLeavesTheShelterForTheMainMenu()
    {
        StartInShelter(225);
        // Both the Home button and Escape return to the main menu.
        Run("click HomeButton", "wait 0.1");
        Assert.Equal("MainMenu", Scene);
        Run("load Shelter", "key Escape", "wait 0.1");
        Assert.Equal("MainMenu", Scene);
    }
}
