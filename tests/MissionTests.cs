/*
 * End-to-end xUnit tests that drive the game with scripted input (held keys, clicks, waits and
 * frame steps) and then check the live scene, player, camera, HUD, saved data and log lines. Most
 * tests enter a mission through Play, which goes to the menu, loads one entry of the rope mission
 * list and waits past the intro. The tests then read the game through the static lookups
 * Controller, Player and PlayerPos. Those lookups search the current scene on every access, so
 * after a reload they return the new objects and not the ones captured earlier.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Pelnelin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : GameTest
{
    /// <summary>
    /// Indexes into MissionDataManager.RopeMissionList.missions, passed to Play and used as theory
    /// data.
    /// </summary>
    const int PetPark = 0, HazardAlley = 1, DangerZone = 2, PowerUp = 3;

    /// <summary>
    /// Looked up on each access, so after a restart it returns the new scene's controller, while a
    /// local returned by Play keeps pointing at the old one.
    /// </summary>
    static MissionController Controller => Object.FindObjectOfType<MissionController>();
    static Player Player => Object.FindObjectOfType<Player>();
    /// <summary>
    /// The implicit conversion to Vector2 drops z, so comparisons with Vector2 literals ignore
    /// depth.
    /// </summary>
    static Vector2 PlayerPos => Player.transform.position;

    // Starts the game and plays a mission from the mission list as a menu button does, past its intro.
    MissionController Play(int mission)
    {
        StartToMenu();
        CustomSceneManager.LoadMission(MissionDataManager.RopeMissionList.missions[mission]);
        // The 2.5 seconds cover the intro swing, which the first test shows is over within 1.5
        // seconds, so the player stands at the start point when the test takes over.
        Host.Wait(2.5f);
        return Controller;
    }

    [Fact]
    public void MissionStartsWithTheIntroSwingThenPlacesThePlayerDirectlyOnRetry()
    {
        StartToMenu();
        Run("click MissionButton1", "wait 0.5");
        Assert.Equal("Mission1", SceneManager.GetActiveScene().name);
        // Sampled half a second in, while the intro swing still moves the player; one second later
        // the player must have settled at the start point (0, 12.5).
        var midSwing = PlayerPos;
        Host.Wait(1);
        Assert.NotEqual(new Vector2(0, 12.5f), midSwing);
        Assert.Equal(new Vector2(0, 12.5f), PlayerPos);
        var cam = Camera.main;
        // The camera is sized for a view 10 units wide: orthographic size is half the view height,
        // and height = width / aspect, so size = 10 / aspect / 2.
        Assert.Equal(10 / cam.aspect / 2, cam.orthographicSize, 3);
        // The scene dump's camera line shows x at 0, with y and size rounded to two decimals.
        Assert.Contains($"Main Camera (0, {cam.transform.position.y:0.##}) size={cam.orthographicSize:0.##}", Engine.Render());
        float camY = cam.transform.position.y;
        // Lowering the player for a second must pull the camera down by more than 2 units.
        Run("key DownArrow 1", "wait 0.5");
        Assert.True(cam.transform.position.y < camY - 2);

        // Reloading the current mission is a retry: only 0.1 s later the player is already at the
        // start point, so the intro swing is skipped.
        CustomSceneManager.LoadMission(CustomSceneManager.CurrentMission);
        Host.Wait(0.1f);
        Assert.Equal(new Vector2(0, 12.5f), PlayerPos);
    }

    [Fact]
    public void SwingingWrapsTheRopeAroundTheRockAndUnwrapsIt()
    {
        Play(PetPark);
        var rope = Player.rope;
        var rock = Find<Collider2D>("Rock").bounds;
        int wrapped = 0;
        float highest = float.MinValue;
        // The right button is held for the first 24 frames to swing toward the rock and released
        // at i == 24.
        Run("press RightButton");
        for (int i = 0; i < 100; i++, Host.Frames(1))
        {
            if (i == 24) Run("release RightButton");
            var body = Player.characterCollider.bounds;
            // The body may hang below the rock, but it must never overlap the rock horizontally
            // while its top is above the rock's bottom; the 0.01 slack allows contact.
            Assert.False(body.min.x < rock.max.x - 0.01f && body.max.x > rock.min.x + 0.01f && body.max.y > rock.min.y + 0.01f);
            // Frames with exactly one rope node are counted as wrapped; more than 10 of them are
            // required.
            if (rope.ropeData.NodeCount == 1) wrapped++;
            // Keeps the highest top of the body among frames where it reaches under the rock.
            if (body.max.x > rock.min.x) highest = Mathf.Max(highest, body.max.y);
        }
        Assert.True(wrapped > 10);
        Assert.Equal(rock.min.y, highest, 2); // stopped at the rock's side while wrapped
        // After the 100 frames the rope has unwrapped back to no nodes.
        Assert.Equal(0, rope.ropeData.NodeCount);

        float y = PlayerPos.y;
        // Climbing for 0.3 s must raise the player by more than 1 unit on the unwrapped rope.
        Run("key UpArrow 0.3");
        Assert.True(PlayerPos.y > y + 1);
    }

    [Fact]
    public void RescuedPetsTravelToTheVanAndTheLastOneOpensTheExit()
    {
        var mission = Play(PetPark);
        var wall = Object.FindObjectOfType<MissionWall>();
        // Pet 2's sprite is kept so the tracking arrow can be checked against it after rescue,
        // when it flies off.
        var tracked = Find<Pet>("Pet2").petSpriteRenderer.transform;
        Assert.True(Host.Find("PetTrackingArrow/Arrow") != null);
        Assert.Equal(180, Host.Find("PetTrackingArrow").transform.rotation.eulerAngles.z, 0); // straight down at pet 2
        // Going down for 0.8 s reaches pet 2, which leaves one pet to rescue and removes the help
        // text.
        Run("key DownArrow 0.8");
        Assert.Equal(1, mission.nPets);
        Assert.Null(Host.Find("HelpText"));
        // The rescued sprite follows a path; two seconds later the path has completed at (-1.5,
        // 18.8).
        var petSprite = Host.Find("PetSprite").GetComponent<PathFollower>();
        Run("wait 2");
        Assert.True(petSprite.completed);
        Assert.Equal(new Vector2(-1.5f, 18.8f), (Vector2)petSprite.transform.position);
        Assert.True(wall.playerBlock.activeSelf);
        Run("key UpArrow 3"); // with a pet left the block stops the player
        // The player's top meets the block's bottom, to two decimals.
        Assert.Equal(wall.playerBlock.GetComponent<Collider2D>().bounds.min.y, Player.characterCollider.bounds.max.y, 2);
        // Going down 3.3 s more rescues the last pet, which hides the block and shows the
        // mission-complete arrow.
        Run("key DownArrow 3.3");
        Assert.Equal(0, mission.nPets);
        Assert.False(wall.playerBlock.activeSelf);
        Assert.True(wall.missionCompleteArrow.activeSelf);
        // Samples the arrow's y over 60 frames; its bob must span 0.4 units, to one decimal.
        var arrowYs = Enumerable.Range(0, 60).Select(i => { Host.Frames(1); return wall.missionCompleteArrow.transform.position.y; }).ToList();
        Assert.Equal(0.4f, arrowYs.Max() - arrowYs.Min(), 1);
        // Angle from the camera to the tracked pet, measured from up, the same way the arrow's z
        // rotation is measured.
        var toPet = Vector2.SignedAngle(Vector2.up, tracked.position - Camera.main.transform.position);
        Assert.NotNull(Host.Find("PetTrackingArrow/Arrow")); // the arrow follows the flying pet
        // Adding 540, taking mod 360 and subtracting 180 maps the difference into -180..180; e.g.
        // toPet -10 and z 350 give (-10 - 350 + 540) % 360 - 180 = 0.
        Assert.Equal(0, (toPet - Host.Find("PetTrackingArrow").transform.rotation.eulerAngles.z + 540) % 360 - 180, 0);
        Run("key UpArrow 4", "wait 1"); // out through the top, to the van
        // At the van the player is placed at (2, 18.5) and the mission complete popup opens.
        Assert.Equal(new Vector2(2, 18.5f), PlayerPos);
        Assert.NotNull(Host.Find("MissionCompletePopup"));
    }

    [Fact]
    public void ThreeStarsFlyToTheHudAndStartPartyMode()
    {
        var mission = Play(PetPark);
        var ui = Object.FindObjectOfType<GameUIController>();
        // Going down 1.8 s collects all three stars before the wait lets the HUD update.
        Run("key DownArrow 1.8", "wait 0.5");
        Assert.Equal(3, mission.nStars);
        Assert.All(ui.starImages, i => Assert.Equal("star_on", i.sprite.name));
        // Three stars switch the character to its party sprite, put a hat on pet 2 and spawn two
        // confetti clones.
        Assert.Equal("char1_idle_party", Player.character.characterSpriteRenderer.sprite.name);
        Assert.True(Host.Find("Pet2/Hat").activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "PartyConfetti(Clone)"));
    }

    /// <summary>
    /// Each row steers the player from a mission's start into one hazard, named by the trailing
    /// comment.
    /// </summary>
    [Theory]
    [InlineData(HazardAlley, "key LeftArrow 0.4")]   // saw
    [InlineData(HazardAlley, "key RightArrow 0.4")]  // spike
    [InlineData(HazardAlley, "key DownArrow 2.8")]   // steady electric fence below the last pet
    [InlineData(DangerZone, "key LeftArrow 0.4")]    // arrows
    [InlineData(DangerZone, "key RightArrow 0.4")]   // laser
    [InlineData(DangerZone, "key DownArrow 0.3")]    // periodic electric fence
    [InlineData(DangerZone, "key DownArrow 1.2")]    // monster crossing the rope's line
    public void EveryHazardCostsAHeartWithAHitEffect(int mission, string command)
    {
        var controller = Play(mission);
        Run(command);
        // Waits up to 240 frames for the first heart loss so periodic hazards get their turn; the
        // loop stops as soon as a heart is gone.
        for (int i = 0; i < 240 && controller.nHeart == 3; i++) Host.Frames(1);
        Assert.True(controller.nHeart < 3);
        // Two more frames let the red hit tint reach the character sprite.
        Host.Frames(2);
        Assert.Equal(Color.red, Player.character.characterSpriteRenderer.color);
    }

    [Fact]
    public void WithNoHeartsLeftTheCharacterDiesAndGameOverOffersRestart()
    {
        var mission = Play(HazardAlley);
        Run("key LeftArrow 0.4", "wait 2"); // saw, spike, saw
        Assert.Equal(0, mission.nHeart);
        Assert.Equal("char1_dead", Player.character.characterSpriteRenderer.sprite.name);
        // Restart reloads the mission, so Controller is looked up again: the new one has three
        // hearts and the player is back at the start with no intro.
        Run("click GameOverPopup/RestartButton", "wait 0.1");
        Assert.Equal(3, Controller.nHeart);
        Assert.Equal(new Vector2(0, 12.5f), PlayerPos);
        // Dying again and choosing Home returns to the main menu.
        Run("key LeftArrow 0.4", "wait 2", "click GameOverPopup/HomeButton", "wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RewardedVideoGivesOneHeartBackOncePerMission()
    {
        var mission = Play(HazardAlley);
        var ad = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        // The private OnAdRewarded event field is read by reflection so its handlers can be
        // removed and then put back.
        var rewarded = ad.GetType().GetField("OnAdRewarded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var handlers = rewarded.GetValue(ad);
        Run("key LeftArrow 0.4", "wait 0.5");
        int hearts = mission.nHeart;
        rewarded.SetValue(ad, null); // the player closes the video before its reward
        // With no reward handler the click gives no heart.
        Run("click RewardedHeartButton");
        rewarded.SetValue(ad, handlers);
        Assert.Equal(hearts, mission.nHeart);
        Run("wait 0.5"); // swung back into the spike: the button is back and works
        hearts = mission.nHeart;
        Run("click RewardedHeartButton");
        Assert.Equal(hearts + 1, mission.nHeart);
        // A granted reward is reported to both analytics services.
        Assert.True(Logged("Firebase: event mission_rewarded_heart") && Logged("Facebook: app event rewarded"));
        // After one reward the button is gone and does not come back after the next hit, so a
        // mission grants only one reward.
        Assert.Null(Host.Find("RewardedHeartButton"));
        Run("wait 0.5"); // the saw again
        // The saw's next hit brings hearts back to at most the count before the reward.
        Assert.True(mission.nHeart <= hearts);
        Assert.Null(Host.Find("RewardedHeartButton"));
    }

    [Fact]
    public void BouncerPushesThePlayerAway()
    {
        Play(PowerUp);
        float highest = 0;
        // Down is held for 200 frames; an upward speed above 20 is taken as the bouncer's push.
        Input.SetKey(KeyCode.DownArrow, true);
        for (int i = 0; i < 200; i++, Host.Frames(1)) highest = Mathf.Max(highest, Player.playerRigidBody2D.velocity.y);
        Assert.True(highest > 20);
    }

    [Fact]
    public void BubbleShieldBlocksSawDamageForTenSecondsThenReturns()
    {
        var mission = Play(PowerUp);
        var shield = Object.FindObjectOfType<BubbleShield>();
        // Picking up the shield moves its sprite under the character; the pickup time starts the
        // ten-second clock.
        Run("key DownArrow 0.6");
        float picked = Time.time;
        Assert.Same(Player.characterTransform, shield.shieldSpriteRenderer.transform.parent);
        // With the shield the swing into the saw costs no heart.
        Run("key UpArrow 0.6", "key LeftArrow 0.4", "wait 1");
        Assert.Equal(3, mission.nHeart);
        float pushed = 0;
        // Going down and pushing right reaches the spike; the most negative x velocity over 30
        // frames shows the player was pushed back with no heart lost.
        Run("key DownArrow 0.6");
        Input.SetKey(KeyCode.RightArrow, true);
        for (int i = 0; i < 30; i++, Host.Frames(1)) pushed = Mathf.Min(pushed, Player.playerRigidBody2D.velocity.x);
        Input.SetKey(KeyCode.RightArrow, false);
        Assert.True(pushed < -5); // the spike pushed the player back
        Assert.Equal(3, mission.nHeart);
        float alpha = 1;
        // Steps up to 700 frames until the shield detaches, keeping the lowest sprite alpha to
        // show it faded before expiring.
        for (int i = 0; i < 700 && shield.attached; i++, Host.Frames(1)) alpha = Mathf.Min(alpha, shield.shieldSpriteRenderer.color.a);
        // Detachment comes 9.3 to 10.1 s after pickup.
        Assert.InRange(Time.time - picked, 9.3f, 10.1f);
        Assert.True(alpha < 0.5f);
        // Afterwards the sprite is back under the shield object and scaled below half.
        Assert.Same(shield.transform, shield.shieldSpriteRenderer.transform.parent);
        Assert.True(shield.shieldSpriteRenderer.transform.localScale.x < 0.5f);
    }

    [Fact]
    public void BootGunFiresForTenSecondsAndItsBulletsDestroyTheMonster()
    {
        Play(PowerUp);
        var gun = Object.FindObjectOfType<BootGun>();
        // After pickup and 0.8 s of firing, 5 to 7 bullets exist.
        Run("key DownArrow 0.6", "wait 0.8");
        Assert.True(gun.attached);
        Assert.InRange(Object.FindObjectsOfType<BootBullet>().Length, 5, 7);
        Run("wait 2.5");
        // Within 2.5 more seconds the bullets have destroyed the monster.
        Assert.Null(Host.Find("Monster"));
        // By about ten seconds after pickup the gun detaches and the boot is back under the gun
        // object.
        Run("wait 7");
        Assert.False(gun.attached);
        Assert.Same(gun.transform, gun.bootTransform.parent);
    }

    [Fact]
    public void BreakableCrateShakesOnHitsAndBreaksWhenWornOut()
    {
        Play(PowerUp);
        var crate = Object.FindObjectOfType<BreakableShape>();
        // One hit from the right drops health below 30 and stops the player at the crate's left
        // side.
        Run("key RightArrow 0.6", "wait 0.1");
        Assert.True(crate.health < 30);
        Assert.Equal(0, Player.characterCollider.bounds.max.x - crate.GetComponent<Collider2D>().bounds.min.x, 2); // stopped at the crate
        // A hit emits 100 particles; GetParticles copies at most the buffer's length, so a 1000
        // buffer counts them all.
        Assert.Equal(100, crate.particleSystem.GetParticles(new ParticleSystem.Particle[1000]));
        // Four more hits, each cycle lasting 2.5 s, make five; Unity's overloaded == then reports
        // the destroyed crate as null.
        for (int i = 0; i < 4; i++) Run("wait 1.9", "key RightArrow 0.6");
        Run("wait 1");
        Assert.True(crate == null); // five hits
    }

    [Fact]
    public void LevelPartsMoveOnTheirPathsAndRotate()
    {
        Play(PetPark);
        var patrol = Host.Find("PatrolPlatform").transform;
        var loop = Host.Find("LoopPlatform").transform;
        var log = Host.Find("OneTimeLog").GetComponent<PathFollower>();
        var windmill = Host.Find("Windmill").transform;
        float angle = windmill.rotation.eulerAngles.z;
        var xs = new System.Collections.Generic.List<float>();
        var loopPoints = new System.Collections.Generic.List<Vector3>();
        // Takes 60 samples, one per 0.1 s, covering six seconds.
        for (int i = 0; i < 60; i++, Run("wait 0.1"))
        {
            xs.Add(patrol.position.x);
            loopPoints.Add(loop.position);
        }
        // The patrol platform travels between x = -3 and x = -1.
        Assert.InRange(xs.Min(), -3, -2.95f);
        Assert.InRange(xs.Max(), -1.05f, -1);
        // The loop platform stays in a diamond with x+y from 0 to 4 and x-y from 2 to 6, reaching
        // every edge.
        Assert.InRange(loopPoints.Min(p => p.x + p.y), -0.1f, 0.1f);
        Assert.InRange(loopPoints.Max(p => p.x + p.y), 3.9f, 4);
        Assert.InRange(loopPoints.Min(p => p.x - p.y), 1.9f, 2.1f);
        Assert.InRange(loopPoints.Max(p => p.x - p.y), 5.9f, 6);
        // The windmill turns 45 degrees per second: over six seconds it advances 270 degrees,
        // taken mod 360.
        Assert.Equal((angle + 45 * 6) % 360, windmill.rotation.eulerAngles.z, 0);
        // The scene dump reports the same rotation; the pattern accepts either decimal separator
        // for float.Parse.
        Assert.Equal(windmill.rotation.eulerAngles.z, float.Parse(Regex.Match(Engine.Render(), @"Windmill \(-3.5, 13\) rot=([\d.,]+)").Groups[1].Value), 0);
        Assert.True(log.completed);
        Assert.Equal(new Vector3(3.5f, 6), log.transform.position);
        Assert.Equal(4, Host.Find("LoopPlatform").GetComponent<LineRenderer>().positionCount);
        PathFollower carried = null, reversed = null;
        // Builds two path followers under a mover at x = 10, each going from its start down 4
        // units at speed 2.
        Engine.Build(() =>
        {
            var mover = Build.Obj("Mover", null, 10, 0).transform;
            carried = Build.Obj("Carried", mover).Add<PathFollower>(f => { f.wayPoints = new[] { Vector2.zero, new Vector2(0, -4) }; f.speed = 2; });
            reversed = Build.Obj("Reversed", mover).Add<PathFollower>(f => { f.wayPoints = new[] { Vector2.zero, new Vector2(0, -4) }; f.speed = 2; f.reverse = true; });
        });
        // Step(1) advances one second, 2 units at speed 2, so the carried follower is halfway, at
        // world (10, -2).
        carried.Step(1);
        reversed.Step(1);
        Assert.Equal(new Vector3(10, -2), carried.transform.position); // its parent moved
        Assert.True(reversed.completed);
        Assert.Equal(new Vector3(10, 0), reversed.transform.position); // a reversed one-time path ends at its first point
    }

    [Fact]
    public void PauseStopsTheGameUntilResumeAndLeadsToMenuOrShelter()
    {
        Play(PetPark);
        // While paused, holding Down leaves the player at the start, and the HUD's top bar has
        // moved up.
        Run("click PauseButton", "key DownArrow 0.5");
        Assert.Equal(new Vector2(0, 12.5f), PlayerPos);
        Assert.Equal(2120, Host.Find("TopBar").transform.position.y, 1); // the HUD's top bar left (EventShow)
        Run("click ResumeButton", "wait 0.1");
        Assert.Null(Host.Find("PausePopup"));
        // After resuming, the same input lowers the player below y = 11.
        Run("key DownArrow 0.5");
        Assert.True(PlayerPos.y < 11);
        Assert.Equal(1820, Host.Find("TopBar").transform.position.y, 1); // and came back
        // Escape opens the pause popup, and its Shelter button loads the shelter scene.
        Run("key Escape", "click PausePopup/ShelterButton", "wait 0.1");
        Assert.Equal("Shelter", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CompletingAMissionSavesStarsExperiencePetsAndUnlocksACharacter()
    {
        StartToMenu();
        // Clicks the first mission, waits out the intro, goes down for the pets, climbs out to the
        // van and waits for the end screens.
        Run("click MissionButton1", "wait 1.5", "key DownArrow 2.6", "key UpArrow 4", "wait 4");
        Assert.True(MissionDataManager.IsMissionCompleted("Mission1", out int stars));
        Assert.Equal(3, stars);
        // A new player starts at experience -10 and gains 4 x 25, leaving 90 at level 1.
        Assert.Equal((1, -10 + 4 * 25), (LevelSystem.Level, LevelSystem.Experience));
        Assert.Equal(new[] { 0, 1 }, PetDataManager.CollectedPets.Keys.OrderBy(k => k));
        // The level bar shows 90 of the 230 needed at level 1.
        Assert.Equal(90f / 230, Find<UnityEngine.UI.Image>("LevelBar").fillAmount, 3);
        Assert.Equal(1, CharacterDataManager.CharacterId);
        Assert.NotNull(Host.Find("NewCharacterUnlockedPopup/MainMenuButton"));
        // Nul characters are removed from the save file's text before it is searched for the
        // completed missions key.
        Assert.Contains("\"completed_missions\"", File.ReadAllText(DalDataManager.FilePath).Replace("\0", ""));
        Run("key Escape 0.1");
        Assert.Null(Host.Find("PausePopup")); // the back key pauses only a running mission

        // The rewarded experience button adds 100 on top of the 90.
        Run("click RewardedExpButton", "wait 1");
        Assert.Equal(90 + 100, LevelSystem.Experience);
        // Continue loads the next mission.
        Run("click ContinueButton", "wait 0.1");
        Assert.Equal("Mission2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InterstitialShowsAtAMissionStartOnceThirtySecondsOfMissionTimePassed()
    {
        Play(PetPark);
        // A retry right after the first start shows no interstitial; after 30 more seconds of
        // mission time, the next retry shows one and reports it.
        CustomSceneManager.LoadMission(CustomSceneManager.CurrentMission);
        Host.Wait(0.1f);
        Assert.False(Logged("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
        Host.Wait(30);
        CustomSceneManager.LoadMission(CustomSceneManager.CurrentMission);
        Host.Wait(0.1f);
        Assert.True(Logged("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
        Assert.True(Logged("Facebook: app event inter"));
    }

    [Fact]
    public void MissionStartsAreSentToAnalyticsAndTheFirstStartOnce()
    {
        StartToMenu();
        Run("click MissionButton1", "wait 2");
        // The first start and the retry each send a mission start event, but the first-start event
        // is sent only once.
        CustomSceneManager.LoadMission(CustomSceneManager.CurrentMission);
        Host.Wait(0.1f);
        lock (Engine.Log)
        {
            Assert.Equal(2, Engine.Log.Count(l => l == "Firebase: event mission_start mission_id=Mission1"));
            Assert.Equal(1, Engine.Log.Count(l => l == "Facebook: app event Mission1"));
        }
        Assert.True(Logged("Firebase: screen Mission1"));
    }

    [Fact]
    public void VideoRecordingWritesTheFramesAtAFixedRateThroughTheCompleteAnimationThenInRealTimeWithAudio()
    {
        // RECORD_FPS is set only while Play creates the recorder, so it records at a fixed 30
        // frames per second; it is then cleared for other tests.
        System.Environment.SetEnvironmentVariable("RECORD_FPS", "30");
        Play(PowerUp);
        System.Environment.SetEnvironmentVariable("RECORD_FPS", null);
        var recorder = Object.FindObjectOfType<DaVideoRecorder>();
        // Records the power-up run through to mission completion.
        Run("click RecordButton", "key DownArrow 0.6", "wait 3", "key DownArrow 2", "key UpArrow 4", "wait 1.5", "click StopRecordButton");
        // Reads the file named in the last "Recording is done: " log line; 19 is that prefix's
        // length.
        string[] Written() => File.ReadAllLines(Logged("Recording is done: ") ? Engine.Log.Last(l => l.StartsWith("Recording is done: ")).Substring(19) : "");
        var frames = Written().Where(l => l.StartsWith("frame ")).ToList();
        // The run yields 620 to 720 fixed-rate frames.
        Assert.InRange(frames.Count, 620, 720);
        Assert.Equal("frame 99999999", frames[2]);
        var cam = Camera.main;
        // The camera rests with its bottom edge at y = -8, since y - orthographic size = -8.
        Assert.Equal(-8 + cam.orthographicSize, cam.transform.position.y, 2);
        // Without a fixed rate, frames and 1600-sample audio blocks carry the same timestamps;
        // Skip(1) drops the file's first line.
        recorder.frameRate = DaVideoRecorder.FrameRate.None;
        Run("click RecordButton", "wait 1", "click StopRecordButton");
        var lines = Written().Skip(1).ToList();
        Assert.Equal("samples 1600 0", lines[0]); // the recorder hears the game; its clock starts at 0
        Assert.Equal(lines.Where(l => l.StartsWith("frame ")).Select(l => l.Substring(6)), lines.Where(l => l.StartsWith("samples 1600 ")).Select(l => l.Substring(13)));
        // Disabling the recorder during a recording still finishes the file.
        Run("click RecordButton");
        recorder.enabled = false;
        Assert.False(NatCorderU.Core.NatCorder.IsRecording); // the file is finished
    }

    [Fact]
    public void CloudsDriftAndBackgroundLayersFollowTheCamera()
    {
        Play(PetPark);
        var cloud = Host.Find("Cloud1").transform;
        var mountain = Host.Find("Mountain1").transform;
        float x = cloud.position.x;
        Run("wait 1");
        // A cloud drifts 0.5 units in one second.
        Assert.Equal(0.5f, Mathf.Abs(cloud.position.x - x), 2);
        float camX = Camera.main.transform.position.x, mountainX = mountain.position.x;
        Run("key LeftArrow 0.5", "wait 0.5");
        float moved = Camera.main.transform.position.x - camX;
        Assert.True(moved < -0.3f);
        // The mountain moves by minus half the camera's shift; e.g. a camera move of -0.4 moves it
        // +0.2.
        Assert.Equal(mountainX - moved * 0.5f, mountain.position.x, 2);
    }
}
