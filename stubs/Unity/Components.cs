// Stand-in for Unity's built-in components, UI, events, GUI and analytics: not Unity. Devices are plain:
// nothing is drawn or heard; what would be shown or played is kept or logged for the start to print.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        /// <summary>
        /// Bounds are always a one-unit box in this stub, whatever the sprite or transform, unlike
        /// Unity, where they follow both.
        /// </summary>
        public Bounds bounds => new Bounds { size = Vector3.one };
    }

    public class ParticleSystemRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop, playOnAwake;

        public void PlayOneShot(AudioClip clip)
        {
            // Nothing is heard: the clip is only logged and volume is not applied, unlike Unity.
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else Debug.Log("AudioSource plays " + clip.name);
        }
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name) => false;
    }

    /// <summary>There is no state machine: triggers do nothing and no state is ever current.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The labels drawn in the last frame, for the start to print.</summary>
        public static readonly List<string> labels = new List<string>();
        /// <summary>
        /// Nothing is drawn: position and style are ignored and only the text is kept.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg) { foreach (var call in calls.ToArray()) call(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public enum EventTriggerType { PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(data);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Logs each event; nothing is sent anywhere.</summary>
    public static class AnalyticsEvent
    {
        static void Send(string name, object detail) => Debug.Log("AnalyticsEvent " + name + " " + detail);

        public static void LevelStart(string levelName) => Send("LevelStart", levelName);
        public static void LevelComplete(string levelName) => Send("LevelComplete", levelName);
        public static void LevelFail(string levelName) => Send("LevelFail", levelName);
        public static void TutorialStart(string tutorialId) => Send("TutorialStart", tutorialId);
        public static void TutorialStep(int stepIndex, string tutorialId) => Send("TutorialStep", tutorialId + " " + stepIndex);
        public static void TutorialComplete(string tutorialId) => Send("TutorialComplete", tutorialId);
        /// <summary>
        /// eventData is ignored; only the event name is logged.
        /// </summary>
        public static void Custom(string eventName, IDictionary<string, object> eventData = null) => Send("Custom", eventName);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
    }

    public interface IScore
    {
        string userID { get; }
        int rank { get; }
        long value { get; }
    }
}
