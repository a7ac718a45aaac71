// Stand-in for Unity's player loop, and the host API the player program and the tests drive the game with:
// Boot loads a scene; each Frame applies the input fed for it, sends Start to scripts not yet started,
// Update, steps the coroutines, sends LateUpdate, carries out the Destroy calls of the frame (OnDisable,
// OnDestroy) and advances Time by its fixed step. Input is fed a frame ahead; clicks on world objects
// stand in for a physics raycast. An exception in a message or coroutine is logged and the frame goes on;
// one left unhandled on a thread the game started is logged and ends that thread only, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();   // creation order
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static int s_FrameIndex;
        private static bool s_InFrame;
        private static bool s_QuitPending;

        // The assembly holding the game's scripts, whose types the scene files name (the player sets it).
        public static Assembly GameAssembly { get; set; }

        // Set once OnApplicationQuit has been sent (Engine.Quit or the game's Application.Quit); the host
        // then exits. No frame runs after it.
        public static bool QuitRequested { get; private set; }

        public static int FrameCount
        {
            get { return s_FrameIndex; }
        }

        // Loads <Application.dataPath>/Scenes/<sceneName>.scene, once a run: Awake and OnEnable run on its
        // active objects.
        public static void Boot(string sceneName)
        {
            System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });
            LoadScene(sceneName);
        }

        public static void Frame()
        {
            if (QuitRequested)
            {
                return;
            }
            if (s_InFrame)
            {
                throw new InvalidOperationException("Engine.Frame was called from inside a frame.");
            }
            s_InFrame = true;
            try
            {
                s_FrameIndex++;
                Input.BeginFrame();
                foreach (MonoBehaviour script in s_Behaviours.ToArray())
                {
                    if (script.m_Live && !script.m_Started && !script.m_Destroyed)
                    {
                        script.m_Started = true;
                        Lifecycle.Send(script, "Start");
                    }
                }
                SendToStarted("Update");
                CoroutineRunner.Tick();
                SendToStarted("LateUpdate");
                ProcessDestroys();
                Time.s_FinishedFrames++;
            }
            finally
            {
                s_InFrame = false;
            }
            if (s_QuitPending)
            {
                Quit();
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                Frame();
            }
        }

        // Runs as many frames as the seconds take at the fixed step (Time.deltaTime).
        public static void RunSeconds(float seconds)
        {
            Frames((int)Math.Ceiling(seconds / Time.deltaTime - 0.001));
        }

        // GetKeyDown and GetKey are true in the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.s_PendingPresses.Add(key);
        }

        // GetMouseButtonDown(0) true in the next frame.
        public static void MouseDown()
        {
            Input.s_PendingMouseDown = true;
        }

        // A drag of one finger over the next three frames: it touches down at from, moves to to, and lifts there.
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Input.s_PendingTouches.Enqueue(new Touch { position = from, phase = TouchPhase.Began });
            Input.s_PendingTouches.Enqueue(new Touch { position = to, phase = TouchPhase.Moved });
            Input.s_PendingTouches.Enqueue(new Touch { position = to, phase = TouchPhase.Ended });
        }

        // Sends OnMouseUpAsButton to the scripts of an active object at once; false if it is not active.
        public static bool ClickObject(GameObject target)
        {
            if (target == null || !target.m_InScene || !target.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in target.m_Components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null)
                {
                    Lifecycle.Send(script, "OnMouseUpAsButton");
                }
            }
            return true;
        }

        // The stand-in for a physics raycast: the active object with an enabled Collider whose world (x, y)
        // is nearest the point, within half its world scale (at least 0.6 units), gets OnMouseUpAsButton.
        // Returns that object, or null when nothing is near.
        public static GameObject ClickWorldPoint(Vector2 point)
        {
            GameObject best = null;
            float bestDistance = float.MaxValue;
            foreach (GameObject go in AllObjects(false))
            {
                Collider collider = go.GetComponent<Collider>();
                if (collider == null || !collider.enabled)
                {
                    continue;
                }
                Vector3 p = go.m_Transform.position;
                Vector3 s = go.m_Transform.lossyScale;
                float radius = Math.Max(0.6f, 0.5f * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
                float distance = (float)Math.Sqrt((p.x - point.x) * (p.x - point.x) + (p.y - point.y) * (p.y - point.y));
                if (distance <= radius && distance < bestDistance)
                {
                    best = go;
                    bestDistance = distance;
                }
            }
            if (best != null)
            {
                ClickObject(best);
            }
            return best;
        }

        // OnApplicationQuit on every script, PlayerPrefs saved (as Unity does at quit), then QuitRequested.
        public static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            s_QuitPending = false;
            foreach (MonoBehaviour script in s_Behaviours.ToArray())
            {
                if (!script.m_Destroyed)
                {
                    Lifecycle.Send(script, "OnApplicationQuit");
                }
            }
            try
            {
                PlayerPrefs.Save();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            QuitRequested = true;
        }

        // Every scene object in hierarchy order (depth first, parents first); inactive ones only if asked.
        public static List<GameObject> AllObjects(bool includeInactive)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                Collect(root, includeInactive, result);
            }
            return result;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
        {
            if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf))
            {
                return;
            }
            result.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.m_GameObject, includeInactive, result);
            }
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour script in s_Behaviours.ToArray())
            {
                if (script.m_Live && script.m_Started && !script.m_Destroyed)
                {
                    Lifecycle.Send(script, message);
                }
            }
        }

        // Puts a new tree into the scene (a root unless it has a parent); no message is sent here.
        internal static void Attach(GameObject go)
        {
            MarkInScene(go);
            if (go.m_Transform.m_Parent == null && !s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        private static void MarkInScene(GameObject go)
        {
            go.m_InScene = true;
            foreach (Component c in go.m_Components)
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null)
                {
                    s_Behaviours.Add(script);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkInScene(child.m_GameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && s_DestroyQueue.Count > 0; round++)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    try
                    {
                        Lifecycle.DestroyNow(obj);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            s_Behaviours.RemoveAll(script => script.m_Destroyed);
        }

        internal static void RequestQuit()
        {
            if (s_InFrame)
            {
                s_QuitPending = true;
            }
            else
            {
                Quit();
            }
        }

        // Builds the scene file; Awake / OnEnable follow on the active objects in file order once all of
        // them exist.
        private static void LoadScene(string sceneName)
        {
            string file = Path.Combine(Application.dataPath, "Scenes", sceneName + ".scene");
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("Scene '" + sceneName + "' not found: " + file, file);
            }
            List<GameObject> roots = SceneFile.Read(file);
            foreach (GameObject root in roots)
            {
                Attach(root);
            }
            foreach (GameObject root in roots)
            {
                Lifecycle.RefreshTree(root);
            }
        }

        // Where scene files look for the game's script types: the game's assembly, then the other loaded
        // ones but this one and the runtime's.
        internal static List<Assembly> GameAssemblies()
        {
            List<Assembly> result = new List<Assembly>();
            if (GameAssembly != null)
            {
                result.Add(GameAssembly);
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                string name = asm.GetName().Name;
                if (!asm.IsDynamic && asm != typeof(Object).Assembly && !name.StartsWith("System")
                    && !name.StartsWith("Microsoft") && name != "netstandard" && name != "mscorlib" && !result.Contains(asm))
                {
                    result.Add(asm);
                }
            }
            return result;
        }
    }
}
