/*
 * Copies the screen at the end of every frame and hands it to NatCorder as an MP4 frame, along
 * with the audio this object hears. StartRecording sizes a texture to the screen and starts the
 * recorder, and the Start coroutine then fills, stamps and commits a frame each loop until
 * StopRecording. Timestamps come from a real-time clock, or, in a fixed frame-rate mode, grow by a
 * set step per captured frame.
 */
using UnityEngine;
using NatCorderU;
using NatCorderU.Core;
using NatCorderU.Core.Clocks;
using System.Collections;

[Pelnelin.UnitySingletonAttribute(Pelnelin.UnitySingletonAttribute.Type.ExistsInScene, false, "")]
public class DaVideoRecorder : Pelnelin.UnitySingleton<DaVideoRecorder>
{
    public enum FrameRate
    {
        None = 1,
        // Unrealtime
        Fixed30 = 30,
        Fixed60 = 60,
    }
    public FrameRate frameRate = FrameRate.None;

    [HideInInspector]
    public int videoWidth;
    [HideInInspector]
    public int videoHeight;

    bool recording;

    // Textures for blit
    Texture2D renderTexture;

    private static DaVideoRecorder recorder;

    // Time
    private long time, deltaTime;

    private IClock recordingClock;

    private float maximumDeltaTime;

    /// <summary>
    /// Unity passes mixed output audio to OnAudioFilterRead on the object carrying the
    /// AudioListener, which is why the listener is added to this object.
    /// </summary>
    protected override void OnAwake()
    {
        maximumDeltaTime = Time.maximumDeltaTime;
        // myself add Audio listener, because game can not find it otherwise.
        Destroy(FindObjectOfType<AudioListener>());
        gameObject.AddComponent<AudioListener>();
    }

    #region --Setup--
    private void OnEnable()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnSceneChanged;
    }

    private void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged -= OnSceneChanged;
        OnDisabled();
    }

    private void OnSceneChanged(UnityEngine.SceneManagement.Scene from, UnityEngine.SceneManagement.Scene to)
    {
        Destroy(System.Array.Find(FindObjectsOfType<AudioListener>(), listener => listener.gameObject != gameObject));
    }

    IEnumerator Start()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        recordingClock = new RealtimeClock();

        while (this != null && enabled)
        {
            yield return wait;

            if (NatCorder.IsRecording)
            {
                int renderWidth = Screen.width, renderHeight = Screen.height;
                // This reads into the texture that StartRecording allocates, so frames are
                // processed only after it has run.
                renderTexture.ReadPixels(new Rect(0, 0, renderWidth, renderHeight), 0, 0);
                renderTexture.Apply();

                RenderTexture target = NatCorder.AcquireFrame();

                // Fixed Time Mode
                if(frameRate != FrameRate.None)
                {
                    // Each captured frame adds one step however long it really took, e.g. the
                    // third frame at 30 fps is stamped 3 x 33333333 = 99999999.
                    time += deltaTime;
                }
                // Realtime recorder
                else
                {
                    time = recordingClock.CurrentTimestamp;
                }

                Graphics.Blit(renderTexture, target);
                NatCorder.CommitFrame(target, time);
            }
        }
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        // Audio is committed only in real-time mode, using the same clock as the video frames.
        if (recording && frameRate == FrameRate.None)
            NatCorder.CommitSamples(data, recordingClock.CurrentTimestamp);
    }

    void OnRecordingDone(string videoPath)
    {
        Debug.Log("Recording is done: " + videoPath);
    }

    #endregion

    #region --API--
    public void StartRecording()
    {
        if (frameRate != FrameRate.None)
        {
            float fpsDelta = 1f / (int)frameRate;
            // Steps are in nanoseconds: 33.333 ms is 33,333,333 ns, and the 60 fps step works out
            // to about 16.67 million.
            if (frameRate == FrameRate.Fixed30)
            {
                // deltaTime = 1000 ms / 30 FPS = 33.33333 ms
                deltaTime = 33333333L;
            }
            else if (frameRate == FrameRate.Fixed60)
            {
                // deltaTime = 1000 ms / 60 FPS = 16.66666 ms
                deltaTime = (int)((1000f / 60f) * 1000000f);
            }
            // Caps one frame's game-time step at a single video frame, e.g. 1/60 s for Fixed60, so
            // a slow frame doesn't move the game further than the video does.
            Time.maximumDeltaTime = fpsDelta;
            Debug.Log("Start Recording! fps at " + (int)frameRate);
            // Because the step is added before each commit, the first frame is stamped one step
            // after zero.
            time = 0;
        }
        videoWidth = Screen.width;
        videoHeight = Screen.height;

        Destroy(renderTexture);
        renderTexture = new Texture2D(videoWidth, videoHeight, TextureFormat.RGB24, false);

        AudioFormat audioFormat = new AudioFormat(AudioSettings.outputSampleRate, (int)AudioSettings.speakerMode);

        NatCorder.StartRecording(Container.MP4, new VideoFormat(videoWidth, videoHeight, 30, 5909759, 3), audioFormat, OnRecordingDone);
        recording = true;
    }

    public void StopRecording()
    {
        Debug.Log("Stop Recording!");
        NatCorder.StopRecording();
        Time.maximumDeltaTime = maximumDeltaTime;
        recording = false;
    }

    void OnDisabled()
    {
        if (NatCorder.IsRecording)
            StopRecording();
    }
    #endregion
}
