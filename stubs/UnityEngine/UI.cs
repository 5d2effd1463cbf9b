// Stands in for Unity's UI, events and pointer events (namespaces UnityEngine.Events, .UI,
// .EventSystems, .Android): not Unity, only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener that throws is logged, and the others still run.
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                try
                {
                    call(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent
    {
        readonly UnityEvent<bool> calls = new UnityEvent<bool>();

        public void AddListener(UnityAction call) => calls.AddListener(_ => call());
        public void Invoke() => calls.Invoke(false);
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get => on;
            // Calls onValueChanged on every set, even to the current value. Unity's Toggle returns
            // without a callback when the value does not change.
            set
            {
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public Text textComponent;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        string value = "";

        // Shows the text in textComponent before onValueChanged runs.
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
        public virtual int sortOrderPriority => 0;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Empty here, so an EventTrigger that does not override these reacts to nothing. Unity's
        /// EventTrigger runs the entries registered for the event.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.Android
{
    // Only so that PermissionsHandler's using compiles.
    public class Permission
    {
    }
}
