// Stand-in for the Unity engine's runtime services (UnityEngine and its Events, EventSystems,
// SceneManagement and Networking namespaces): time, input, screen, application, logging,
// resources, scenes, textures, Android calls, events and the WWW network requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 in this stub, the step that Player.Frame adds to Time.time; Unity reports
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, Repaint = 7, Layout = 8 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public class Event
    {
        public static Event current;
        public EventType type;
        public Vector2 mousePosition;
    }

    /// <summary>Input as the host fed it for the current frame; it is cleared when the frame ends.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> touchList = new List<Touch>();
        internal static bool mouseHeld;
        internal static Event guiEvent;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only the left button (0) can read as held in this stub; Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        /// <summary>Host: what the next frame sees. Keys go down, the left button is held, axes and touches move.</summary>
        public static void Feed(KeyCode[] keys = null, bool mouse = false, Dictionary<string, float> axisValues = null, Touch[] touches = null, Event guiEvent = null)
        {
            keysDown = new HashSet<KeyCode>(keys ?? new KeyCode[0]);
            mouseHeld = mouse;
            axes = axisValues ?? new Dictionary<string, float>();
            touchList = (touches ?? new Touch[0]).ToList();
            Input.guiEvent = guiEvent;
        }

        internal static void Clear() { Feed(); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    /// <summary>The host sets platform, version and the data folders.</summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string dataPath { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";

        /// <summary>
        /// Only logs the address in this stub; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Unity closes the player here; this stub only logs and sets Player.QuitRequested, so
            // scripts keep running until the host stops calling Frame.
            Player.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            return Player.resources.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Empty in this stub, so nothing is freed; Unity unloads unreferenced assets and returns
        /// an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>The device's Java side is not here: a static call is printed and answers the default.</summary>
    public class AndroidJavaClass
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10 }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit, FitInside }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Real pixels, row 0 at the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipChain arguments are ignored: pixels are always kept as Color32 with no
        /// mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int i = ((height - 1 - y) * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            var stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// Empty in this stub because pixels are read straight from the array; Unity needs Apply to
        /// upload changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.width + "x" + texture.height };
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>
    /// A real HTTP GET, or a form POST, through the proxy that the host names. A request started in
    /// one frame is finished when the next frame starts.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly List<WWW> pending = new List<WWW>();
        static HttpClient client;
        static string clientProxy;
        Task<HttpResponseMessage> request;
        Texture2D tex;

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public float progress { get { return isDone ? 1 : 0; } }
        public override bool keepWaiting { get { return !isDone; } }

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(8, 8);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            pending.Add(this);
            // With no proxy no request is made, and Finish later reports "Cannot resolve
            // destination host"; Unity would connect directly.
            if (string.IsNullOrEmpty(Player.Proxy)) return;
            if (client == null || clientProxy != Player.Proxy)
            {
                clientProxy = Player.Proxy;
                client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(Player.Proxy), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(20) };
            }
            request = form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields));
        }

        internal static void FinishPending()
        {
            foreach (WWW www in pending.ToList()) www.Finish();
            pending.Clear();
        }

        void Finish()
        {
            try
            {
                if (request == null) throw new HttpRequestException("Cannot resolve destination host");
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            isDone = true;
        }

        /// <summary>
        /// Empty in this stub: Unity's Dispose aborts a request still in flight, but here it stays
        /// pending and is finished at the next frame.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene the host registered under that name replaces this one when the frame ends.</summary>
        public static void LoadScene(string sceneName) { Player.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.Networking
{
    internal static class Module { }
}
