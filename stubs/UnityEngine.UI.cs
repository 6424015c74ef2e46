// Stand-in for Unity's scenes, events and UI, and for TextMeshPro, which no registry serves here: only the
// members that the scripts in src/ call and what host/ needs (loading scenes, frames, clicks).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // the host registers each scene's builder; a scene is one root object named after it
        public static Dictionary<string, Func<GameObject>> scenes = new Dictionary<string, Func<GameObject>>();
        public static GameObject root;

        public static void LoadScene(string name) {
            // The new root replaces the old one at once here, while Unity's LoadScene completes on
            // the next frame.
            root = scenes[name]();
        }

        // each script's Start once, also for objects made meanwhile, then every Update
        public static void frame() {
            MonoBehaviour fresh;
            while ((fresh = root.GetComponentsInChildren<MonoBehaviour>().FirstOrDefault(script => !script.started)) != null) {
                fresh.started = true;
                fresh.call("Start");
            }
            foreach (MonoBehaviour script in root.GetComponentsInChildren<MonoBehaviour>().ToList()) {
                script.call("Update");
            }
        }
    }
}

namespace UnityEngine.EventSystems {
    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData {
    }
}

namespace UnityEngine.UI {
    public struct ColorBlock {
        public Color normalColor, highlightedColor, selectedColor;
    }

    public class Image : Component {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Component, IPointerClickHandler {
        public bool interactable = true;
        public ColorBlock colors;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent {
            private Action listeners;

            public void AddListener(Action listener) {
                listeners += listener;
            }

            public void Invoke() {
                listeners?.Invoke();
            }
        }

        // the engine sends no click to a button that isn't interactable
        public void OnPointerClick(PointerEventData eventData) {
            if (interactable) {
                onClick.Invoke();
            }
        }

        public override Component copy(GameObject owner) {
            Button copied = (Button)base.copy(owner);
            copied.onClick = new ButtonClickedEvent();
            return copied;
        }
    }
}

namespace TMPro {
    public enum FontStyles {
        Normal,
        Bold
    }

    public class TextMeshProUGUI : Component {
        public string text = "";
        public Color color = new Color(0, 0, 0, 1);
        public FontStyles fontStyle;
    }
}
