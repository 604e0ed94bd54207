using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pelnelin;
using UnityEngine;
using Xunit;

public class LibraryTests : GameTest
{
    [Fact]
    public void InputRecorderReplaysRecordedInputInOrderAndGoesWithItsScene()
    {
        StartToMenu();
        var recorder = UnitySingleton<InputRecorder>.Instance;
        recorder.SaveInput(true, false, false, true, new Vector2(1, 2));
        recorder.SaveInput(false, true, true, false, new Vector2(3, 4));
        Assert.True(recorder.ReadInput(out var left, out var right, out var up, out var down, out var pos));
        Assert.Equal((true, false, false, true, new Vector2(1, 2)), (left, right, up, down, pos));
        Assert.True(recorder.ReadInput(out left, out right, out up, out down, out pos));
        Assert.Equal((false, true, true, false, new Vector2(3, 4)), (left, right, up, down, pos));
        Assert.False(recorder.ReadInput(out left, out right, out up, out down, out pos));
        Assert.Equal((false, false, false, false, Vector2.zero), (left, right, up, down, pos));
        Run("load MainMenu");
        Assert.False(UnitySingleton<InputRecorder>.InstanceExists);
    }

    [Fact]
    public void SingletonsAreMadeAsTheirAttributeSaysAndOutliveASceneOnlyWhenKept()
    {
        StartToMenu();
        var ads = UnitySingleton<AdmobSDKManager>.Instance; // made on a new object, kept
        var scenes = UnitySingleton<CustomSceneManager>.Instance; // loaded from resources, kept
        var safeArea = new GameObject("SafeArea").AddComponent<GameUISafeArea>(); // in the scene
        var recorder = Find<DaVideoRecorder>("VideoRecorder"); // in the preload scene, kept
        Assert.Equal(("AdmobSDKManager", "CustomSceneManager(Clone)"), (ads.name, scenes.name));
        Assert.Same(safeArea, UnitySingleton<GameUISafeArea>.Instance);
        Assert.Same(recorder, UnitySingleton<DaVideoRecorder>.Instance);
        Run("load Shelter");
        Assert.Same(ads, UnityEngine.Object.FindObjectsOfType<AdmobSDKManager>().Single());
        Assert.Same(scenes, UnityEngine.Object.FindObjectsOfType<CustomSceneManager>().Single());
        Assert.Same(recorder, UnityEngine.Object.FindObjectsOfType<DaVideoRecorder>().Single());
        Assert.Null(UnitySingleton<GameUISafeArea>.Instance); // gone with its scene, none in this one
    }

    [Fact]
    public void EditorFakeAdsShowTheirScreensAndTheirButtonsCloseThemOrReward()
    {
        StartToMenu();
        var ads = new DalEditorAdsManager();
        ads.ShowInterstitial();
        Assert.Contains("INTERSTITIAL AD", Engine.Render());
        Run("click FakeInter/CloseButton");
        Assert.DoesNotContain("INTERSTITIAL AD", Engine.Render());
        ads.ShowBanner();
        ads.ShowBanner();
        Run("load Shelter");
        Assert.Single(Regex.Matches(Engine.Render(), "BANNER AD"));
        ads.HideBanner();
        Host.Frames(1);
        Assert.DoesNotContain("BANNER AD", Engine.Render());
        var watched = new List<bool>();
        ads.ShowRewarded(watched.Add);
        Assert.Contains("REWARDED VIDEO", Engine.Render());
        Run("click GiveRewardButton");
        ads.ShowRewarded(watched.Add);
        Run("click FakeRewarded/CloseButton");
        Assert.Equal(new[] { true, false }, watched);
        Assert.DoesNotContain("REWARDED VIDEO", Engine.Render());
    }

    static IEnumerator Seconds(float s)
    {
        yield return new WaitForSeconds(s);
    }

    static IEnumerator WaitForBoth(MonoBehaviour owner, Action then)
    {
        yield return new WaitAll(owner).Add(Seconds(0.1f)).Add(Seconds(0.35f));
        then();
    }

    [Fact]
    public void WaitAllWaitsForEveryRoutineOnTheContainerThatOutlivesScenes()
    {
        StartToMenu();
        var container = DalEventContainer.Instance;
        bool done = false;
        container.StartCoroutine(WaitForBoth(container, () => done = true));
        Run("load Shelter", "wait 0.2");
        Assert.False(done);
        Run("wait 0.2");
        Assert.True(done);
        Assert.Same(container, DalEventContainer.Instance);
    }

    [Fact]
    public void RopeWrapsAroundACornerItSweepsOverAndUnwrapsWhenSwungBack()
    {
        var d = new Vector2(1, 1).normalized;
        var nodes = new NodeList();
        nodes.AddPolygon(new[] { new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, -1) },
            new[] { new Vector2(-d.x, d.y), d, new Vector2(d.x, -d.y), -d });
        var rope = new RopeData(new Vector2(0, 5), nodes);
        var mover = new RopeMover(rope, new Vector2(2, 0), nodes);
        mover.MoveRope(new Vector2(1.5f, -3)); // the rope sweeps over the top right corner only
        Assert.Equal(1, rope.NodeCount);
        Assert.Equal(new Vector2(1, 1), rope.LastNodePos);
        var offset = mover.GetPullPos(0.1f) - rope.LastNodePos;
        Assert.Equal(0.1f, offset.magnitude, 4);
        Assert.Equal(0, Vector2.Dot(offset, new Vector2(1, -4)), 4); // square to the rope from the pivot
        Assert.True(Vector2.Dot(offset, d) > 0); // on the outer side
        mover.MoveRope(new Vector2(2, 0));
        Assert.Equal(0, rope.NodeCount);
    }
}
