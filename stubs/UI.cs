// Stand-in for the engine's UI (UnityEngine.UI) and TextMesh Pro (TMPro): only the members the
// scripts in src/ call. Nothing is drawn; the values are read by the host.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<System.Action> listeners = new List<System.Action>();

            public void AddListener(System.Action listener)
            {
                listeners.Add(listener);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            /// <summary>
            /// What a player's click does.
            /// </summary>
            public void Invoke()
            {
                foreach (System.Action listener in listeners.ToArray())
                {
                    listener();
                }
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }
}
