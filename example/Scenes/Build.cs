using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityHost;

namespace Example
{
    /// <summary>Small helpers the scene builders share: plain objects made as a Unity scene would hold them.</summary>
    public static class Build
    {
        /// <summary>Scene names for HubAccessBehaviour's SceneFields (Portrait, Landscape).</summary>
        public const string HubPortraitScene = "Hub";
        public const string HubLandscapeScene = "HubLandscape";

        private static Sprite _blank;

        /// <summary>Placeholder art: a sprite of a blank texture.</summary>
        public static Sprite Blank => _blank ? _blank : (_blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        /// <summary>A UI object whose transform is a RectTransform (for scripts that cast or look it up).</summary>
        public static RectTransform RectObj(string name, Transform parent = null)
        {
            var go = Obj(name, parent);
            return go.AddComponent<RectTransform>();
        }

        /// <summary>An asset GameObject (not in the scene; Instantiate copies it).</summary>
        public static GameObject PrefabObj(string name) => Host.Prefab(name);

        /// <summary>AddComponent, then set serialized fields by name.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        public static void Set(object target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                Host.Set(target, field, value);
            }
        }

        /// <summary>A canvas root ("Canvas" by default) for UI.</summary>
        public static Transform CanvasRoot(string name = "Canvas", Transform parent = null)
        {
            var go = Obj(name, parent);
            go.AddComponent<Canvas>();
            return go.transform;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            var go = Obj(name, parent);
            var label = go.AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image ImageObj(string name, Transform parent, Color? color = null)
        {
            var go = Obj(name, parent);
            var image = go.AddComponent<Image>();
            image.sprite = Blank;
            image.color = color ?? Color.white;
            return image;
        }

        /// <summary>A button with an Image and a runtime listener (scene objects only: listeners are not copied by Instantiate).</summary>
        public static Button ButtonObj(string name, Transform parent, Action onClick = null, string text = null)
        {
            var button = ImageObj(name, parent).gameObject.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(() => onClick());
            }
            if (text != null)
            {
                Label("Text", button.transform, text);
            }
            return button;
        }

        /// <summary>A button whose onClick calls target.method as a persistent call (survives Instantiate: use it in prefabs).</summary>
        public static Button ButtonObj(string name, Transform parent, UnityEngine.Object target, string method, string text = null)
        {
            var button = ButtonObj(name, parent, (Action)null, text);
            if (target != null)
            {
                Host.Wire(button.onClick, target, method);
            }
            return button;
        }

        public static void Wire(UnityEventBase e, UnityEngine.Object target, string method) => Host.Wire(e, target, method);

        /// <summary>An Animator with states (the first is the default) of the given lengths in seconds.</summary>
        public static Animator Anim(GameObject go, params (string state, float length)[] states)
        {
            var animator = go.GetComponent<Animator>();
            if (animator == null)
            {
                animator = go.AddComponent<Animator>();
            }
            foreach (var (state, length) in states)
            {
                Host.AddState(animator, state, length);
            }
            return animator;
        }
    }
}
