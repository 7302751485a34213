// Stand-in for the Unity engine (UnityEngine and its namespaces Audio, Analytics, CrashLog,
// SceneManagement, Events, EventSystems, UI): assets, renderers, audio, animator, colliders,
// the application, screen, input and the UI classes. Not a rebuilt Unity: only the members the
// game and the player call; each service the game uses prints one line.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "save";
        public static string streamingAssetsPath => "StreamingAssets";
        public static string version => "1.0";
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static bool isShowingSplashScreen => false;
        public static int targetFrameRate;

        /// <summary>
        /// The URL is only printed, where Unity would open it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("url: " + url); }

        /// <summary>
        /// The application keeps running: this stub prints "quit" and sets Engine.QuitRequested,
        /// where Unity would close the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitRequested = true;
        }

        public static void CaptureScreenshot(string filename)
        {
            // This stub writes a blank PNG of the screen's size straight away, where Unity
            // captures the rendered frame at the end of that frame.
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public enum ScreenOrientation { Portrait, Landscape }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static bool fullScreen = true;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        public static void Log(object message) { Engine.Print("log: " + message); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool GetMouseButtonDown(int button) => mouseButtons.Contains(button);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>The player's keys are down for one frame only, so a held key is one just pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Clear()
        {
            mouseButtons.Clear();
            keys.Clear();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>Easy Save's stand-in writes each value at once, so there is nothing left to flush.</summary>
        public static void Save() { }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Engine.LoadResource(path, typeof(T));
    }

    public sealed class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly string url;
        public WWW(string url) { this.url = url; }
        // Bundles are registered in memory, so a load is done once the coroutine resumes.
        public override bool keepWaiting => false;
        public AssetBundle assetBundle => Engine.FindBundle(url);
        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        internal Dictionary<string, Object> assets;

        public T LoadAsset<T>(string name) where T : Object
        {
            // A name missing from the bundle gets a placeholder from Engine.Placeholder, which is
            // stored and returned on later calls, where Unity's LoadAsset gives null.
            return (assets.TryGetValue(name, out var asset) ? asset : assets[name] = Engine.Placeholder(name, typeof(T))) as T;
        }

        /// <summary>
        /// The argument is ignored and only the bundle is marked destroyed, so assets loaded from
        /// it stay usable, where Unity's Unload(true) also destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Material : Object
    {
        public Texture mainTexture;
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            floats = new Dictionary<int, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var f) ? f : 0f;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A blank (transparent) image of the texture's size, as PNG.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (var y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var b = new byte[4];
            BigEndian(b, 0, (uint)data.Length);
            s.Write(b, 0, 4);
            s.Write(body, 0, body.Length);
            var crc = 0xFFFFFFFFu;
            foreach (var x in body)
            {
                crc ^= x;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            BigEndian(b, 0, ~crc);
            s.Write(b, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Played(clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Played(oneShot); }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }

        void Played(AudioClip played)
        {
            if (!mute && played != null) Engine.Print("sound: " + played.name);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.LiveObjects().Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipY;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        /// <summary>
        /// This stub also stops the system, where Unity's Clear only removes the live particles and
        /// leaves the system playing.
        /// </summary>
        public void Clear() { isPlaying = false; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>Marks the moving side of a trigger pair, as a rigidbody does in Unity.</summary>
    public class Rigidbody : Component { }

    [System.Serializable]
    public class AnimatorClip
    {
        public string trigger;
        public float length;
        public string eventName;
    }

    /// <summary>
    /// Records triggers, bools and integers. The player gives it clips: a trigger (or "" for the
    /// clip played when the animator first runs enabled) plays a clip of a given length whose end
    /// sends its event to the object, as Unity's animation events do.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<AnimatorClip> clips = new List<AnimatorClip>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        AnimatorClip playing;
        float playTime;
        bool entered;

        public Animator AddClip(string trigger, float length, string eventName)
        {
            clips.Add(new AnimatorClip { trigger = trigger, length = length, eventName = eventName });
            return this;
        }

        public void SetTrigger(string name)
        {
            Play(clips.Find(c => c.trigger == name));
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetInteger(string name, int value) { integers[name] = value; }

        void Play(AnimatorClip clip)
        {
            if (clip == null) return;
            playing = clip;
            playTime = 0;
        }

        internal void Tick()
        {
            if (!entered)
            {
                entered = true;
                Play(clips.Find(c => c.trigger == ""));
            }
            if (playing == null) return;
            playTime += Time.deltaTime;
            if (playTime < playing.length) return;
            var eventName = playing.eventName;
            playing = null;
            if (!string.IsNullOrEmpty(eventName)) gameObject.SendMessage(eventName);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot current;
        /// <summary>
        /// The snapshot becomes current at once and timeToReach is ignored, where Unity blends
        /// toward it over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { current = this; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("analytics: " + customEventName + " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        static string projectId;
        /// <summary>Crashes are not reported here; the id is only kept.</summary>
        public static void Init(string cloudProjectId, string appVersion) { projectId = cloudProjectId; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        /// <summary>Null when the scene is not loaded.</summary>
        public string name => data != null && data.loaded ? data.name : null;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode); }
        public static bool UnloadScene(string sceneName) => Engine.UnloadScene(sceneName);
        public static Scene GetSceneByName(string name) => Engine.GetSceneByName(name);
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.sceneData = scene.data; }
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
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        /// <summary>The player's taps land on no button; its presses click the button directly.</summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        Material materialValue;
        public Material material
        {
            get { return materialValue ?? (materialValue = new Material("Default UI Material")); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float valueField;
        public float value
        {
            get { return valueField; }
            // This stub always clamps to 0..1, has no minValue or maxValue, and raises no
            // onValueChanged; Unity clamps to the slider's range (0..1 by default) and raises that
            // event when the value changes.
            set { valueField = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : Events.UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        float position;

        /// <summary>Moves the content across the view (0 at its left end, 1 at its right end).</summary>
        public float horizontalNormalizedPosition
        {
            get { return position; }
            set
            {
                position = value;
                var view = transform as RectTransform;
                var overflow = Mathf.Max(0, content.sizeDelta.x - (view != null ? view.sizeDelta.x : 0));
                content.anchoredPosition = new Vector2(-value * overflow, content.anchoredPosition.y);
                onValueChanged.Invoke(new Vector2(value, 0));
            }
        }
    }
}
