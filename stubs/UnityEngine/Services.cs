// Stand-in for the Unity engine (UnityEngine): time, input fed by the host, screen, application,
// debug log, gizmos (no-ops), the orthographic camera, scenes, and the recording-related types
// (textures, audio settings) that hold no pixels or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1 / 3f;
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 1 / 3f;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        Escape, R, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input as the host feeds it: keys held, and mouse clicks that last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool clickPending, mouseDown;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        /// <summary>Host-facing: hold or release a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key); else held.Remove(key);
        }

        /// <summary>Host-facing: one click of the left mouse button in the next frame.</summary>
        public static void Click() => clickPending = true;

        internal static void NewFrame()
        {
            down.Clear();
            down.UnionWith(held.Except(previous));
            previous.Clear();
            previous.UnionWith(held);
            mouseDown = clickPending;
            clickPending = false;
        }

        internal static void Reset()
        {
            held.Clear();
            previous.Clear();
            down.Clear();
            clickPending = mouseDown = false;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Application
    {
        /// <summary>The folder named by the environment variable GAME_DATA_PATH, else ~/.game-data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(Text(message));
        public static void LogWarning(object message) => Engine.Write("Warning: " + Text(message));
        public static void LogError(object message) => Engine.Write("Error: " + Text(message));
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static string Text(object message) => message is bool b ? (b ? "True" : "False") : message?.ToString() ?? "Null";
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    /// <summary>An orthographic camera looking along z; its aspect follows the screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public float aspect => (float)Screen.width / Screen.height;

        Vector2 ViewSize => new Vector2(orthographicSize * 2 * aspect, orthographicSize * 2);

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * ViewSize.x, c.y + (p.y - 0.5f) * ViewSize.y, p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / ViewSize.x + 0.5f, (p.y - c.y) / ViewSize.y + 0.5f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
    }

    public sealed class AudioListener : Behaviour { }

    public enum AudioSpeakerMode { Stereo = 2 }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;
        public static AudioSpeakerMode speakerMode => AudioSpeakerMode.Stereo;
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Material : Object { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        internal static void RaiseActiveSceneChanged(Scene from, Scene to) => activeSceneChanged?.Invoke(from, to);
        internal static void Reset() => activeSceneChanged = null;
    }
}
