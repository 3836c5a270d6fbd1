// Stand-in for the Unity engine: plain components (animation, audio, camera, colliders, renderers), the
// uGUI controls and event system the scripts touch, and the Android bridge (there is no Java VM: a call is logged).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object { public float length { get; set; } = 1f; }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public float weight;
        public int layer;
        public bool enabled;
        public float length { get { return clip?.length ?? 0f; } }
    }

    // Clips play for their length in game time; animation events live in clip assets and do not run.
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        float endsAt;

        public AnimationClip clip { get; set; }
        public bool isPlaying { get { return playing != null && Time.time < endsAt; } }
        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            // Unity's indexer gives null for a name with no clip, and Play(name) then returns
            // false; here any name gets a new state with a one-second clip, so Play always returns
            // true.
            if (!states.TryGetValue(name, out AnimationState s))
                states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
            return s;
        }

        public void AddClip(AnimationClip clip, string newName) { State(newName).clip = clip; }
        public bool Play() { return Play(clip?.name ?? "default"); }
        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            playing = animation;
            endsAt = Time.time + s.length / Math.Max(Math.Abs(s.speed), 0.0001f);
            return true;
        }
        /// <summary>
        /// The play mode is ignored: only the one named state counts as playing, whatever else was
        /// running.
        /// </summary>
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        /// <summary>
        /// Unity applies the current animation pose to the object; this stub does nothing.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    // Playback is timed by the clip's length in game time; nothing is heard.
    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float time { get { return startedAt < 0 ? 0f : Time.time - startedAt; } set { startedAt = Time.time - value; } }
        public bool isPlaying { get { return clip != null && startedAt >= 0 && (loop || Time.time - startedAt < clip.length); } }
        public void Play() { if (clip != null) startedAt = Time.time; }
        /// <summary>
        /// The delay is ignored; playback starts at once.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { startedAt = -1f; }
        public void PlayOneShot(AudioClip clip) { Debug.Log("AudioSource.PlayOneShot " + clip?.name); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
    }

    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public class Camera : Behaviour
    {
        static Camera mainCamera;
        public static Camera main
        {
            // Unity looks for the first enabled camera tagged MainCamera; this stub takes whatever
            // camera FindObjectOfType returns and caches it.
            get { return mainCamera != null ? mainCamera : (mainCamera = Object.FindObjectOfType<Camera>()); }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 1f;
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // An orthographic camera: half the screen height spans orthographicSize world units.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // The transform's rotation and the orthographic flag are ignored, unlike Unity, which
            // also handles rotated and perspective cameras.
            float unit = orthographicSize * 2f / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
        }

    }


    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity gives the world-space box around the collider's shape; here it is always a
        /// zero-size box at the transform's position, whatever size or center is set.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class BoxCollider2D : Collider { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject " + className + " (no Java VM)");
        }

        protected readonly string className;

        public void Call(string methodName, params object[] args) { Debug.Log("Java call " + className + "." + methodName + " (no Java VM)"); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }
        public T Get<T>(string fieldName) { return GetStatic<T>(fieldName); }
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("Java field " + className + "." + fieldName + " (no Java VM)");
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
        }
        public void Set<T>(string fieldName, T value) { }
        public void SetStatic<T>(string fieldName, T value) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold { get; set; } = 5;
        void OnEnable() { current = this; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public virtual Texture mainTexture { get { return null; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public override Texture mainTexture { get { return sprite?.texture; } }
    }

    public class RawImage : Graphic { public Texture texture { get; set; } public override Texture mainTexture { get { return texture; } } }
    public class Text : Graphic { public string text { get; set; } = ""; public int fontSize { get; set; } = 14; }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        void OnClick() { if (interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        void OnClick() { if (interactable) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float v;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Unity clamps the value to minValue..maxValue, 0 to 1 by default; this stub stores any
        /// float and raises onValueChanged with it.
        /// </summary>
        public float value { get { return v; } set { if (v == value) return; v = value; onValueChanged.Invoke(value); } }
    }
}

// The game only imports this namespace; another assembly sees a namespace only through a type in it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
