// The scene builders' shared helpers: UI objects (RectTransform) for the canvases and plain children (Transform) for
// the level's objects. The builders import them with `using static Host.SceneParts;`.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    internal static class SceneParts
    {
        /// <summary>A child with those components; its transform is a RectTransform only if they include one.</summary>
        internal static Transform Child(string name, Transform parent, params Type[] components)
        {
            Transform child = new GameObject(name, components).transform;
            child.SetParent(parent, false);
            return child;
        }

        /// <summary>A UI child: an empty object with a RectTransform.</summary>
        internal static GameObject Make(string name, Transform parent)
        {
            return Child(name, parent, typeof(RectTransform)).gameObject;
        }

        internal static RectTransform Rect(string name, Transform parent)
        {
            return (RectTransform)Make(name, parent).transform;
        }

        /// <summary>A UI prefab: a prefab with a RectTransform.</summary>
        internal static GameObject NewPrefab(string name)
        {
            return Engine.NewPrefab(name, typeof(RectTransform));
        }

        /// <summary>A UI button, with an image before it if image is set (the store's buttons).</summary>
        internal static Button Btn(string name, Transform parent, UnityAction click = null, bool image = false)
        {
            GameObject go = Make(name, parent);
            if (image)
            {
                go.AddComponent<Image>();
            }
            Button button = go.AddComponent<Button>();
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
            return button;
        }

        /// <summary>A UI text; with a key, a LocalizedText fills it in the current language.</summary>
        internal static TextMeshProUGUI Label(string name, Transform parent, string text = "", string key = null)
        {
            TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            if (key != null)
            {
                label.gameObject.AddComponent<LocalizedText>().elements = new[] { new LocalizedText.TextElement { key = key, textMeshProText = label } };
            }
            return label;
        }

        /// <summary>A text on a plain Transform, as the level's HUD and the tutorial's panels have them.</summary>
        internal static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI label = Child(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A trigger box in a level section, on that layer if one is given.</summary>
        internal static GameObject Piece(Transform section, string name, Vector3 position, Vector3 size, string layer = null, params Type[] components)
        {
            Transform piece = Child(name, section, components);
            piece.localPosition = position;
            BoxCollider box = piece.gameObject.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
            if (layer != null)
            {
                piece.gameObject.layer = LayerMask.NameToLayer(layer);
            }
            return piece.gameObject;
        }
    }
}
