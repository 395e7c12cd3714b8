// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems) and
// TextMesh Pro (TMPro). Not Unity: only what the game's scripts call; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new();
    }

    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// Always one instance in this stub, whereas in Unity it is the active EventSystem
        /// component and is null when none is enabled.
        /// </summary>
        public static EventSystem current { get; } = new();
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>Selects an object; the input field selected before is deactivated and deselected.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            GameObject previous = currentSelectedGameObject;
            if (previous == selected) return;
            currentSelectedGameObject = selected;
            TMPro.TMP_InputField field = previous == null ? null : previous.GetComponent<TMPro.TMP_InputField>();
            if (field == null) return;
            field.DeactivateInputField();
            field.onDeselect.Invoke(field.text);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public bool richText { get; set; } = true;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        private string content = "";
        public string text { get => content; set => content = value ?? ""; }
        public UnityEvent<string> onSubmit { get; } = new();
        public UnityEvent<string> onEndEdit { get; } = new();
        public UnityEvent<string> onDeselect { get; } = new();
        public void ActivateInputField() => EventSystem.current.SetSelectedGameObject(gameObject);
        /// <summary>
        /// Does nothing in this stub, while TextMesh Pro's ends editing of the field.
        /// </summary>
        public void DeactivateInputField() { }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public int value { get; set; }
    }

    public static class TMPro_ExtensionMethods
    {
        /// <summary>The character codes of the text.</summary>
        public static int[] ToIntArray(this string text) => text.Select(c => (int)c).ToArray();
    }
}
