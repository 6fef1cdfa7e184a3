// Stand-in for the rest of the Unity engine that the scripts call (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement, UnityEngine.Audio) and for the Android device's Java bridge: plain
// data holders, PlayerPrefs in memory, sounds that only keep their state, nothing drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion { }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type) => this.type = type;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so values are lost when the program ends; Unity keeps PlayerPrefs
        /// on the device between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public static class Application
    {
        public static void Quit() => Engine.Quit = true;

        /// <summary>
        /// Prints the link instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("URL opened: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "stand-in device";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class Font : Object
    {
        public Material material;
    }

    public class AudioClip : Object { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Keeps nothing, where Unity's Animator sets the named parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume, pitch;
        public bool loop;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play() => (isPlaying, paused) = (true, false);

        public void Stop() => (isPlaying, paused) = (false, false);

        public void Pause() => (isPlaying, paused) = (false, isPlaying);

        public void UnPause() => (isPlaying, paused) = (isPlaying || paused, false);
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { MiddleCenter }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color32 color;
    }

    /// <summary>The device's Java bridge; it answers only the calls of the logins. android_id is
    /// the environment variable ANDROID_ID, else this machine's name.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();

        public T CallStatic<T>(string methodName, params object[] args) =>
            (T)(object)(Environment.GetEnvironmentVariable("ANDROID_ID") ?? Environment.MachineName);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Pending = sceneBuildIndex;
    }
}

namespace UnityEngine.Audio
{
    // Sounds.cs and AudioManager.cs only import this namespace.
    public class AudioMixer : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public bool readOnly;
    }

    public class Slider : Behaviour
    {
        public float value, maxValue;
    }
}
