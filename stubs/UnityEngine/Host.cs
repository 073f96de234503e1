// Stand-in for the host's part (not Unity's code): what Unity does around the scripts, for the example and the
// tests. Register scenes and resources, make prefab assets, fill serialized fields as a scene file would, run frames
// of 1/60 s, set the touch and keys, click a Button as the event system does, read what the screen shows.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Host
    {
        /// <summary>Wipes all objects (without messages), scenes, resources, time and input; sets the data folder
        /// (when given) and reloads PlayerPrefs from it.</summary>
        public static void Reset(string dataPath)
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            UnityEngine.Physics.Reset();
            if (dataPath != null)
            {
                Directory.CreateDirectory(dataPath);
                Application.persistentDataPath = dataPath;
                PlayerPrefs.Reload();
            }
        }

        /// <summary>A scene: its build index is the registration order (0, 1, 2, ...).</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>Resources.Load(path) and Resources.LoadAll(folder) find the asset (same path again: replaced).</summary>
        public static void RegisterResource(string path, UnityEngine.Object asset) => Resources.Register(path, asset);

        /// <summary>An asset GameObject: in no scene, never awakened or updated, not found by FindObjectOfType; objects
        /// parented under it are assets too (parent them before adding components). Instantiate copies it.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name) { m_IsAsset = true };
            Engine.Objects.Remove(go);
            return go;
        }

        /// <summary>Sets a field by name, public or private, declared on the type or a base class, as Unity fills serialized
        /// fields. Values are converted: implicit conversions (an int to a LayerMask), a GameObject to one of its
        /// components.</summary>
        public static void Set(object target, string field, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, flags);
                if (f == null) continue;
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            throw new ArgumentException($"{target.GetType().Name} has no field {field}");
        }

        private static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type) ?? throw new ArgumentException($"{go.name} has no {type.Name}");
            var implicitOperator = Array.Find(type.GetMethods(BindingFlags.Static | BindingFlags.Public),
                m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            return implicitOperator != null ? implicitOperator.Invoke(null, new[] { value })
                : throw new ArgumentException($"a {value.GetType().Name} can't be set to a {type.Name}");
        }

        /// <summary>Adds a persistent call (method by name on target) to a UnityEvent: copies made by Instantiate call
        /// the copies of target.</summary>
        public static void Wire(UnityEventBase e, UnityEngine.Object target, string method) => e.AddPersistentCall(target, method);

        /// <summary>SceneManager.LoadScene(name) from outside a frame: the scene is loaded at once.</summary>
        public static void LoadScene(string name)
        {
            if (!SceneManager.Has(name)) throw new ArgumentException($"No scene {name} registered");
            SceneManager.LoadScene(name);
        }

        /// <summary>Runs n frames of 1/60 s of real time (Time.deltaTime = 1/60 * Time.timeScale).</summary>
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Frame();
        }

        /// <summary>Mouse button 0 goes down at (x, y), in screen pixels, on the next frame.</summary>
        public static void Touch(float x, float y) => Input.Press(x, y);

        /// <summary>The mouse position moves (while held: a drag) on the next frame.</summary>
        public static void Move(float x, float y) => Input.Move(x, y);

        /// <summary>Mouse button 0 goes up on the next frame.</summary>
        public static void Release() => Input.Release();

        /// <summary>GetKeyDown(k) is true during the next frame only.</summary>
        public static void Key(KeyCode k) => Input.Key(k);

        /// <summary>Clicks the first Button, in hierarchy order, that is active, enabled, interactable, on a shown canvas
        /// and whose object's name or path ("Canvas/Menu/Start", or its end "Menu/Start") matches: its onClick is invoked
        /// (as within a frame: Destroy and LoadScene take effect when it returns). False if there is none. As Unity's event
        /// system takes a tap in a frame's Update, scripts activated since the last frame get their Start first.</summary>
        public static bool Click(string nameOrPath)
        {
            Engine.Busy++;
            try
            {
                Engine.RunStarts();
            }
            finally
            {
                Engine.Busy--;
            }
            Engine.Flush();
            foreach (var go in Engine.HierarchyOrder())
            {
                var button = go.activeInHierarchy ? go.GetComponent<Button>() : null;
                if (button == null || !Clickable(button) || !Matches(go, nameOrPath)) continue;
                Engine.Busy++;
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    Engine.Busy--;
                }
                Engine.Flush();
                return true;
            }
            return false;
        }

        private static bool Matches(GameObject go, string nameOrPath)
        {
            var path = Engine.PathOf(go);
            return go.name == nameOrPath || path == nameOrPath || path.EndsWith("/" + nameOrPath, StringComparison.Ordinal);
        }

        private static bool Clickable(Button button) => button.enabled && button.IsInteractable() && Shown(button.gameObject);

        /// <summary>Not under a disabled Canvas.</summary>
        private static bool Shown(GameObject go) => Array.TrueForAll(go.GetComponentsInParent<Canvas>(true), canvas => canvas.enabled);

        /// <summary>One line each, in hierarchy order, for what is shown (active, enabled, not under a disabled Canvas):
        /// every Text `path: "text"`, every Button `path [button, clickable|not clickable]`, every Image
        /// `path (image #RRGGBBAA)`.</summary>
        public static string ReadScreen()
        {
            var screen = new StringBuilder();
            foreach (var go in Engine.HierarchyOrder())
            {
                if (!go.activeInHierarchy || !Shown(go)) continue;
                var path = Engine.PathOf(go);
                foreach (var c in go.GetComponents<Component>())
                {
                    if (c is Text text && text.enabled)
                    {
                        screen.Append(path).Append(": \"").Append((text.text ?? "").Replace("\n", "\\n")).Append("\"\n");
                    }
                    else if (c is Button button)
                    {
                        screen.Append(path).Append(Clickable(button) ? " [button, clickable]\n" : " [button, not clickable]\n");
                    }
                    else if (c is Image image && image.enabled)
                    {
                        screen.Append(path).Append(" (image #").Append(ColorUtility.ToHtmlStringRGBA(image.color)).Append(")\n");
                    }
                }
            }
            return screen.ToString();
        }

        /// <summary>A state of the animator's layer, lasting lengthSeconds; the first state of a layer is its default.</summary>
        public static void AddState(Animator a, string state, float lengthSeconds, int layer = 0) => a.AddState(state, lengthSeconds, layer);

        /// <summary>from may be "Any"; condition: "param" (bool true / trigger set), "!param" (bool false), or null (when
        /// from reaches normalized time 1).</summary>
        public static void AddTransition(Animator a, string from, string to, string condition, float duration = 0f) =>
            a.AddTransition(from, to, condition, duration);

        /// <summary>Calls methodName (any visibility, no arguments) on the scripts of the animator's GameObject when the
        /// state's normalized time passes that point.</summary>
        public static void AddEvent(Animator a, string state, float normalizedTime, string methodName) =>
            a.AddEvent(state, normalizedTime, methodName);
    }
}
