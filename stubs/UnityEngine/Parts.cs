// A stand-in for the Unity engine: input, cursor, cameras, audio, animators and UI, as plain values.
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode { Space, Escape, Mouse0 }

    public enum CursorLockMode { None, Locked }

    public static class Input {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> taps = new HashSet<string>();

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }

        public static bool GetButtonDown(string buttonName) { return taps.Contains(buttonName); }

        public static bool GetKeyDown(KeyCode key) { return taps.Contains(key.ToString()); }

        public static bool GetKeyUp(KeyCode key) { return taps.Contains(key.ToString()); }

        public static bool GetMouseButtonUp(int button) { return taps.Contains("Mouse" + button); }

        // Not the engine's API: the example holds axes and taps keys and buttons for a frame.
        public static void Hold(string axisName, float value) { axes[axisName] = value; }

        public static void Tap(string name) { taps.Add(name); }

        public static void Clear() {
            axes.Clear();
            taps.Clear();
        }
    }

    public static class Cursor {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class Camera : Behaviour {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float fieldOfView = 60f;
    }

    public class AudioListener : Behaviour {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public float volume = 1f;
        public bool isPlaying;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour {
        // Made on the first Set, so that copies of a prefab do not share it.
        Dictionary<string, object> values;

        public void SetBool(string name, bool value) { Set(name, value); }

        public void SetFloat(string name, float value) { Set(name, value); }

        void Set(string name, object value) {
            values = values ?? new Dictionary<string, object>();
            values[name] = value;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
    }
}
