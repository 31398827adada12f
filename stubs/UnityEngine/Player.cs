// Stand-in for the Unity engine: the player loop. Everything public here is called only by the host
// (the example and the tests), which does the engine's part: it registers the scene builders, loads
// the first scene, feeds the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static int suppressAwake;

        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static string pendingScene;

        /// <summary>Host: the length of every frame, in seconds.</summary>
        public static float DeltaTime { get; set; } = 1.0f / 60.0f;

        /// <summary>Host: set once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Host: what GL drew in the last frame, one entry per Begin and End.</summary>
        public static IReadOnlyList<GLBatch> LastFrameDrawn { get; private set; } = new List<GLBatch>();

        /// <summary>Host: the builder that creates a scene's objects when the scene of that name loads.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        /// <summary>Host: loads the first scene at once, as the engine does at start-up.</summary>
        public static void LoadFirstScene(string name)
        {
            LoadScene(name);
        }

        /// <summary>
        /// Host: runs one frame. The events (clicks, typing) are handed on after the pending Starts and
        /// before the Updates, as the event system does; what they throw is logged, as a script's is.
        /// </summary>
        public static void RunFrame(Action events = null)
        {
            if (frameCount > 0)
            {
                Time.time += DeltaTime;
            }
            frameCount++;
            GL.batches = new List<GLBatch>();

            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.started && behaviour.awoken && Alive(behaviour) && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            try
            {
                events?.Invoke();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }

            SendToRunning("Update");

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!Alive(coroutine.owner) || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                if (!coroutine.done && coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);

            SendToRunning("OnRenderObject");
            SendToRunning("OnGUI");
            LastFrameDrawn = GL.batches;

            foreach (Object obj in destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            Input.EndFrame();
        }

        /// <summary>Host: sets a key, by its name ("1", "escape", "left shift", ...), down or up; the edge is seen in the next frame.</summary>
        public static void SetKey(string name, bool down)
        {
            Input.SetKey(Input.KeyFromName(name), down);
        }

        /// <summary>Host: sets a mouse button (0 left, 1 right, 2 middle) down or up.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            Input.SetMouseButton(button, down);
        }

        /// <summary>Host: moves the cursor to a screen point.</summary>
        public static void SetMousePosition(Vector2 position)
        {
            Input.mousePosition = position;
        }

        /// <summary>Host: scrolls the wheel during the next frame.</summary>
        public static void Scroll(Vector2 delta)
        {
            Input.mouseScrollDelta = delta;
        }

        /// <summary>Host: the rectangle a UI object covers on the screen, in pixels.</summary>
        public static Rect ScreenRect(RectTransform rectTransform)
        {
            return rectTransform.ScreenRect();
        }

        /// <summary>Host: every object in hierarchy order (roots in creation order, each followed by its children).</summary>
        public static List<GameObject> HierarchyOrder()
        {
            List<GameObject> ordered = new List<GameObject>();
            foreach (GameObject gameObject in objects)
            {
                if (gameObject.transform.parent == null)
                {
                    AddWithChildren(gameObject, ordered);
                }
            }
            return ordered;
        }

        /// <summary>Host (tests): destroys every object, kept ones too, and starts the clock and the input anew.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            destroyQueue.Clear();
            coroutines.Clear();
            pendingScene = null;
            frameCount = 0;
            Time.time = 0;
            QuitRequested = false;
            LastFrameDrawn = new List<GLBatch>();
            Input.Reset();
            Screen.Reset();
            SceneManager.activeScene = default(Scene);
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        /// <summary>Wakes every behaviour below the object that is active in the hierarchy and has not woken.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (suppressAwake > 0 || !gameObject.activeInHierarchy || gameObject.destroyed)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour && !behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Awaken(gameObject.transform.GetChild(i).gameObject);
            }
        }

        private static void LoadScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null && gameObject.ownScene.name != Scene.DontDestroyOnLoad.name)
                {
                    DestroyNow(gameObject);
                }
            }

            SceneManager.activeScene = new Scene(name);
            suppressAwake++;
            try
            {
                builder();
            }
            finally
            {
                suppressAwake--;
            }
            foreach (GameObject gameObject in HierarchyOrder())
            {
                Awaken(gameObject);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                for (int i = gameObject.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyNow(gameObject.transform.GetChild(i).gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    DestroyNow(component);
                }
                gameObject.transform.SetParent(null, false);
                objects.Remove(gameObject);
                gameObject.destroyed = true;
                return;
            }

            Component destroyedComponent = (Component)obj;
            if (destroyedComponent is Behaviour behaviour)
            {
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                behaviours.Remove(behaviour);
            }
            if (!(destroyedComponent is Transform))
            {
                destroyedComponent.gameObject.components.Remove(destroyedComponent);
                destroyedComponent.destroyed = true;
            }
        }

        private static bool Alive(Behaviour behaviour)
        {
            return !behaviour.destroyed && !behaviour.gameObject.destroyed;
        }

        private static void SendToRunning(string message)
        {
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && Alive(behaviour) && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Calls the message by name, whatever its access; only the most derived declaration.</summary>
        private static void Send(Behaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type declaring = type; declaring != null && method == null; declaring = declaring.BaseType)
                {
                    method = declaring.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        private static void AddWithChildren(GameObject gameObject, List<GameObject> ordered)
        {
            ordered.Add(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                AddWithChildren(gameObject.transform.GetChild(i).gameObject, ordered);
            }
        }
    }
}
