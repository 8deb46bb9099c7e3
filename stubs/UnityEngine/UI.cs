// A plain stand-in for the Unity engine's UI and events: see Engine.cs.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call)
        {
            calls += call;
        }
        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call)
        {
            calls += call;
        }
        public void Invoke(T0 arg)
        {
            calls?.Invoke(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        /// <summary>
        /// Setting text here raises nothing, while Unity's InputField raises onValueChanged, which
        /// this stub lacks.
        /// </summary>
        public string text = "";
        public bool interactable = true;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Dropdown : Behaviour
    {
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        // Setting a different value, kept to the options, tells the listeners.
        public int value
        {
            get { return current; }
            set
            {
                value = Math.Clamp(value, 0, options.Count - 1);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
