// Stand-in for the Unity engine's player loop, as the example program drives it: scenes and
// prefabs built by the example, script messages (Awake, OnEnable, Start, Update, OnDisable),
// coroutines, Invoke, SendMessage, Instantiate with serialized-field copying, deferred Destroy and
// level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Game time that one frame takes.</summary>
        public const float FrameTime = 0.05f;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeatRate;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
        static object s_PendingLevel;
        static int s_Loading;
        static bool s_BuildingAsset;
        static bool s_QuitRequested;

        /// <summary>Exceptions thrown by scripts; like Unity, the host logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool HasQuit { get; private set; }

        /// <summary>Raised with the scene name each time a level has loaded.</summary>
        public static event Action<string> LevelLoaded;

        /// <summary>
        /// Starts from a clean engine: every object is gone and the preferences are read from
        /// dataPath.
        /// </summary>
        public static void Reset(string dataPath, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            foreach (GameObject gameObject in s_Objects)
            {
                gameObject.m_Destroyed = true;
                gameObject.m_Components.ForEach(component => component.m_Destroyed = true);
            }
            s_Objects.Clear();
            s_Scripts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_Scenes.Clear();
            s_PendingLevel = null;
            s_Loading = 0;
            s_BuildingAsset = false;
            s_QuitRequested = false;
            HasQuit = false;
            Exceptions.Clear();
            LevelLoaded = null;
            Time.Reset();
            Input.s_Down.Clear();
            Input.s_Up.Clear();
            Application.loadedLevelName = string.Empty;
            Application.platform = platform;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Reset();
            Unibiller.Reset();
        }

        // ---- what the example builds ----

        /// <summary>Registers a scene; scenes are numbered in the order they are registered.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Builds a prefab: an asset that is in no scene, gets no messages and is kept across loads.
        /// </summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool building = s_BuildingAsset;
            s_BuildingAsset = true;
            s_Loading++;
            try
            {
                return build();
            }
            finally
            {
                s_Loading--;
                s_BuildingAsset = building;
            }
        }

        // ---- frames and input ----

        public static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour script in s_Scripts.ToArray())
            {
                if (!script.m_Destroyed && script.m_EnabledSent && !script.m_Started)
                {
                    script.m_Started = true;
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in s_Scripts.ToArray())
            {
                if (!script.m_Destroyed && script.m_EnabledSent && script.m_Started)
                {
                    Call(script, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            Flush();
        }

        /// <summary>The key is down for one frame and up the next.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.s_Down.Add(key);
            Frame();
            Input.s_Down.Clear();
            Input.s_Up.Add(key);
            Frame();
            Input.s_Up.Clear();
        }

        /// <summary>Sends a message to every script whose object is active.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour script in s_Scripts.ToArray())
            {
                if (!script.m_Destroyed && script.gameObject.activeInHierarchy)
                {
                    Call(script, message, value, true);
                }
            }
            Flush();
        }

        /// <summary>
        /// Ends the current frame or input action: deferred destroys, level loads and a quit take
        /// effect.
        /// </summary>
        public static void Flush()
        {
            while (true)
            {
                if (s_PendingDestroy.Count > 0)
                {
                    Object[] pending = s_PendingDestroy.ToArray();
                    s_PendingDestroy.Clear();
                    Array.ForEach(pending, DestroyNow);
                }
                else if (s_PendingLevel != null)
                {
                    object level = s_PendingLevel;
                    s_PendingLevel = null;
                    LoadLevelNow(level);
                }
                else if (s_QuitRequested && !HasQuit)
                {
                    HasQuit = true;
                    foreach (MonoBehaviour script in s_Scripts.ToArray())
                    {
                        if (!script.m_Destroyed && script.gameObject.activeInHierarchy)
                        {
                            Call(script, "OnApplicationQuit");
                        }
                    }
                    PlayerPrefs.Save();
                }
                else
                {
                    return;
                }
            }
        }

        public static IEnumerable<GameObject> Objects() => s_Objects.ToArray();

        public static IEnumerable<GameObject> Roots() => s_Objects.FindAll(o => o.transform.m_Parent == null);

        // ---- used by the engine classes ----

        internal static void RequestLevel(object level) => s_PendingLevel = level;

        internal static void RequestQuit() => s_QuitRequested = true;

        internal static void Register(GameObject gameObject)
        {
            if (s_BuildingAsset)
            {
                gameObject.m_Asset = true;
            }
            else
            {
                s_Objects.Add(gameObject);
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour script && !component.gameObject.m_Asset)
            {
                s_Scripts.Add(script);
                Sync(script);
            }
        }

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable to the scripts of an object and its children so that
        /// they match the objects' active state, parents first.
        /// </summary>
        internal static void Sync(GameObject gameObject)
        {
            if (s_Loading > 0 || gameObject.m_Asset)
            {
                return;
            }
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour script)
                {
                    Sync(script);
                }
            }
            foreach (Transform child in gameObject.transform.m_Children.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        internal static void Sync(MonoBehaviour script)
        {
            GameObject gameObject = script.m_GameObject;
            if (s_Loading > 0 || script.m_Destroyed || gameObject.m_Asset)
            {
                return;
            }
            if (!script.m_Awoken && gameObject.activeInHierarchy)
            {
                script.m_Awoken = true;
                Call(script, "Awake");
            }
            bool running = script.m_Awoken && !script.m_Destroyed && script.m_Enabled && gameObject.activeInHierarchy;
            if (running != script.m_EnabledSent)
            {
                script.m_EnabledSent = running;
                Call(script, running ? "OnEnable" : "OnDisable");
            }
            if (!gameObject.activeInHierarchy)
            {
                // Deactivating an object stops its coroutines.
                foreach (Coroutine coroutine in s_Coroutines.FindAll(c => ReferenceEquals(c.m_Owner, script)))
                {
                    coroutine.m_Done = true;
                    s_Coroutines.Remove(coroutine);
                }
            }
        }

        internal static void SendMessage(GameObject gameObject, string method, object value, bool hasValue, SendMessageOptions options)
        {
            // As in Unity, an inactive object receives no messages.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (component is MonoBehaviour script && !script.m_Destroyed)
                {
                    received |= Call(script, method, value, hasValue);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", method));
            }
        }

        /// <summary>
        /// Calls a method by name at any access level, in the class or its bases. With a value, a
        /// method taking it is preferred; a method without parameters is called without it.
        /// </summary>
        internal static bool Call(object target, string method, object value = null, bool hasValue = false)
        {
            MethodInfo found = null;
            foreach (MethodInfo candidate in Methods(target.GetType(), method))
            {
                ParameterInfo[] parameters = candidate.GetParameters();
                if (hasValue && parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                {
                    found = candidate;
                    break;
                }
                if (parameters.Length == 0 && found == null)
                {
                    found = candidate;
                }
            }
            if (found == null)
            {
                return false;
            }
            try
            {
                found.Invoke(target, found.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static MethodInfo[] Methods(Type type, string method)
        {
            string key = type.AssemblyQualifiedName + ":" + method;
            if (!s_Methods.TryGetValue(key, out MethodInfo[] methods))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    list.AddRange(Array.FindAll(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == method));
                }
                s_Methods[key] = methods = list.ToArray();
            }
            return methods;
        }

        static void Report(Exception exception)
        {
            Exceptions.Add(exception);
            Debug.LogException(exception);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                coroutine.m_Done = true;
                s_Coroutines.Remove(coroutine);
                return;
            }
            coroutine.m_Wait = coroutine.m_Routine.Current;
            // Any yielded value other than WaitForSeconds or a Coroutine resumes on the next frame
            // here, after Update. Unity resumes a WaitForEndOfFrame at the end of that frame and a
            // WaitForFixedUpdate after the physics step.
            coroutine.m_ResumeFrame = Time.frameCount + 1;
            if (coroutine.m_Wait is WaitForSeconds wait)
            {
                coroutine.m_ResumeTime = Time.time + wait.m_Seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.gameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    s_Coroutines.Remove(coroutine);
                    continue;
                }
                bool ready = coroutine.m_Wait is WaitForSeconds ? Time.time >= coroutine.m_ResumeTime
                    : coroutine.m_Wait is Coroutine inner ? inner.m_Done
                    : Time.frameCount >= coroutine.m_ResumeFrame;
                if (ready)
                {
                    Step(coroutine);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeatRate = repeatRate });
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in s_Invokes.ToArray())
            {
                if (invocation.owner.m_Destroyed)
                {
                    s_Invokes.Remove(invocation);
                }
                else if (Time.time >= invocation.time)
                {
                    if (invocation.repeatRate < 0f)
                    {
                        s_Invokes.Remove(invocation);
                    }
                    invocation.time += invocation.repeatRate;
                    Call(invocation.owner, invocation.method);
                }
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj)
        {
            if (Object.IsAlive(obj) && !s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        /// <summary>
        /// A Transform passed here is skipped without a message, where Unity refuses to destroy a
        /// Transform and logs an error.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                // Deactivating the object first sends OnDisable to the scripts of its hierarchy.
                bool wasActive = gameObject.m_ActiveSelf;
                gameObject.m_ActiveSelf = false;
                Sync(gameObject);
                gameObject.m_ActiveSelf = wasActive;
                // Only OnDisable reaches the scripts of a destroyed object or component here;
                // Unity also sends OnDestroy to each of them.
                MarkDestroyed(gameObject);
                gameObject.transform.m_Parent?.m_Children.Remove(gameObject.transform);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour script)
                {
                    if (script.m_EnabledSent)
                    {
                        script.m_EnabledSent = false;
                        Call(script, "OnDisable");
                    }
                    s_Scripts.Remove(script);
                }
                component.m_Destroyed = true;
                component.gameObject.m_Components.Remove(component);
            }
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.m_Destroyed = true;
            s_Objects.Remove(gameObject);
            foreach (Component component in gameObject.m_Components)
            {
                component.m_Destroyed = true;
                if (component is MonoBehaviour script)
                {
                    s_Scripts.Remove(script);
                }
            }
            foreach (Transform child in gameObject.transform.m_Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // ---- levels ----

        static void LoadLevelNow(object level)
        {
            int index = level is int number ? number : s_Scenes.FindIndex(scene => scene.Key == (string)level);
            if (index < 0 || index >= s_Scenes.Count)
            {
                Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it has not been added to the build settings.", level));
                return;
            }
            foreach (GameObject root in Roots())
            {
                if (!root.m_Kept)
                {
                    DestroyNow(root);
                }
            }
            Application.loadedLevelName = s_Scenes[index].Key;
            // Scripts get no OnLevelWasLoaded message here, unlike Unity, which sends it to the
            // scripts after a load. Instead, this event is raised before the scene's build action
            // has run.
            LevelLoaded?.Invoke(Application.loadedLevelName);
            s_Loading++;
            try
            {
                s_Scenes[index].Value();
            }
            finally
            {
                s_Loading--;
            }
            foreach (GameObject root in Roots())
            {
                Sync(root);
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            s_Loading++;
            try
            {
                clone = CloneHierarchy(source, clones);
                foreach (KeyValuePair<Object, Object> pair in clones)
                {
                    if (pair.Key is Component component && !(component is Transform))
                    {
                        CopyFields(component, pair.Value, clones);
                    }
                }
                clone.name = source.name + "(Clone)";
            }
            finally
            {
                s_Loading--;
            }
            if (s_Loading == 0)
            {
                Sync(clone);
            }
            return original is GameObject ? clone : clones[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> clones)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            clones[source] = copy;
            clones[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.m_Components)
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    Component copied = copy.AddComponent(component.GetType());
                    if (component is Behaviour behaviour)
                    {
                        ((Behaviour)copied).m_Enabled = behaviour.m_Enabled;
                    }
                    clones[component] = copied;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneHierarchy(child.gameObject, clones).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields Unity serializes: public or [SerializeField], not [NonSerialized] or
        /// readonly, of serializable types, up to the engine's own base classes.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> clones)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType))
                    {
                        field.SetValue(to, CloneValue(field.GetValue(from), clones));
                    }
                }
            }
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            // Here an array or list of arrays or lists counts as serializable. Unity does not
            // serialize such nested collections, so their contents are lost in a Unity clone but
            // copied here.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            return type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// Objects inside the cloned hierarchy are replaced by their clones; lists, arrays and
        /// [Serializable] class values are copied deeply.
        /// </summary>
        static object CloneValue(object value, Dictionary<Object, Object> clones)
        {
            switch (value)
            {
                // A null field of a [Serializable] class type stays null in the clone. Unity's
                // serializer gives such a field a new default instance instead.
                case null:
                    return null;
                case Object obj:
                    return clones.TryGetValue(obj, out Object clone) ? clone : obj;
                case string _:
                case ValueType _:
                    return value;
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CloneValue(array.GetValue(i), clones), i);
                    }
                    return arrayCopy;
                case IList list:
                    IList listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CloneValue(item, clones));
                    }
                    return listCopy;
                // The copy keeps the value's runtime type. Unity serializes a plain field by its
                // declared type, so a subclass instance comes back as the base class there.
                default:
                    Type type = value.GetType();
                    object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true)
                        : RuntimeHelpers.GetUninitializedObject(type);
                    CopyFields(value, copy, clones);
                    return copy;
            }
        }
    }
}
