/*
 * Provides shared framework pieces: logging through Unity's Debug, lazily built plain and scene
 * singletons, an int-keyed event bus, a frame-driven timer, a small state machine, an object pool
 * and module base classes. Scene singletons such as Timer and the application manager are found or
 * built on the first read of S, which then calls OnSingletonInit. Event and state keys go through
 * IConvertible.ToInt32, so an enum member and a plain int of the same value address the same
 * entry. AbstractStartProcess steps through its ExecuteNodes from OnComUpdate, one node at a time
 * across frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    public static class Log
    {
        public static void i(object msg, params object[] args) { Debug.Log(Format(msg, args)); }
        public static void w(object msg, params object[] args) { Debug.LogWarning(Format(msg, args)); }
        public static void e(object msg, params object[] args) { Debug.LogError(Format(msg, args)); }

        /// <summary>
        /// Formats only when arguments are given, so a message containing braces but no arguments
        /// is logged unchanged; with arguments the text must be a valid composite format or
        /// string.Format throws. A null message logs as "null".
        /// </summary>
        private static string Format(object msg, object[] args)
        {
            string s = msg == null ? "null" : msg.ToString();
            return args != null && args.Length > 0 ? string.Format(s, args) : s;
        }
    }

    /// <summary>
    /// Plain singleton: created on first use of S, then OnSingletonInit runs once.
    /// </summary>
    public class TSingleton<T> where T : class
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    // The true flag allows a non-public parameterless constructor. The instance is
                    // stored before OnSingletonInit runs, so code inside it that reads S gets this
                    // object rather than building a second one; the callback only runs when T
                    // derives from TSingleton<T>.
                    m_Instance = (T)Activator.CreateInstance(typeof(T), true);
                    var s = m_Instance as TSingleton<T>;
                    if (s != null)
                    {
                        s.OnSingletonInit();
                    }
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TMonoSingletonAttribute : Attribute
    {
        private string m_AbsolutePath;

        public TMonoSingletonAttribute(string path)
        {
            m_AbsolutePath = path;
        }

        public string AbsolutePath
        {
            get { return m_AbsolutePath; }
        }
    }

    public class MonoSingleton : MonoBehaviour
    {
        public static bool isApplicationQuit = false;
    }

    /// <summary>
    /// Mono singleton: found in the scene, else made at the attribute's path, else from the prefab
    /// definition named like the class, else on a bare object. It is never destroyed.
    /// </summary>
    public class TMonoSingleton<T> : MonoSingleton where T : TMonoSingleton<T>
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<T>();
                    if (m_Instance == null)
                    {
                        m_Instance = Create();
                    }
                    // Runs for a found scene object as well as a created one, right after the
                    // field is set.
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        private static T Create()
        {
            var attrs = typeof(T).GetCustomAttributes(typeof(TMonoSingletonAttribute), true);
            if (attrs.Length > 0)
            {
                GameObject parent = null;
                // Walks the slash-separated path, reusing existing segments and creating missing
                // ones. For "Root/Managers", an object named Root is reused or made, then its
                // direct child Managers is found or made and parented under it, and T is added
                // there unless that object already has one.
                foreach (string part in ((TMonoSingletonAttribute)attrs[0]).AbsolutePath.Split('/'))
                {
                    Transform found = parent == null ? null : parent.transform.Find(part);
                    if (found == null && parent == null)
                    {
                        // Only the first segment is matched against every object
                        // EngineLoop.AllObjects yields; the loop doesn't stop at a match, so with
                        // several matches the last wins.
                        foreach (var root in EngineLoop.AllObjects())
                        {
                            if (root.name == part) found = root.transform;
                        }
                    }
                    GameObject go = found != null ? found.gameObject : new GameObject(part);
                    if (parent != null && found == null) go.transform.SetParent(parent.transform);
                    parent = go;
                }
                return parent.GetComponent<T>() ?? parent.AddComponent<T>();
            }

            // Without the attribute a prefab path is looked up by class name; a null path or a
            // failed load falls through to a bare object.
            string path = ResMgr.FindPath(typeof(T).Name, ".prefab");
            if (path != null)
            {
                var prefab = Resources.Load<GameObject>(path);
                if (prefab != null)
                {
                    var obj = Instantiate(prefab) as GameObject;
                    // Instantiate adds a "(Clone)" suffix to the name; this keeps the object named
                    // after the class.
                    obj.name = typeof(T).Name;
                    return obj.GetComponent<T>();
                }
            }
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        public virtual void OnSingletonInit() { }

        protected virtual void OnApplicationQuit()
        {
            isApplicationQuit = true;
        }
    }

    public delegate void OnEvent(int key, params object[] param);

    /// <summary>
    /// OnApplicationPauseChange is 100001 and the rest follow consecutively; the Min and Max
    /// markers keep these keys apart from SDKEventID's 200000 range, since both become plain ints
    /// in EventSystem.
    /// </summary>
    public enum EngineEventID
    {
        EngineEventIDMin = 100000,
        OnApplicationPauseChange,
        OnPanelUpdate,
        BackKeyDown,
        EngineEventIDMax,
    }

    public enum SDKEventID
    {
        SDKEventIDMin = 200000,
        OnFBLoginEvent,
        OnFBRefreshRankScoreEvent,
        OnPurchaseSuccess,
        OnPurchaseFailed,
        SDKEventIDMax,
    }

    /// <summary>
    /// Keyed events: several handlers a key, removal during a send is safe.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        private Dictionary<int, List<OnEvent>> m_AllListenerMap = new Dictionary<int, List<OnEvent>>();

        public EventSystem() { }

        public bool Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            int kv = key.ToInt32(null);
            List<OnEvent> list;
            if (!m_AllListenerMap.TryGetValue(kv, out list))
            {
                list = new List<OnEvent>();
                m_AllListenerMap.Add(kv, list);
            }
            // A handler already listed for the key is not added twice, and false reports that; two
            // separately written lambdas count as different handlers.
            if (list.Contains(fun))
            {
                return false;
            }
            list.Add(fun);
            return true;
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            List<OnEvent> list;
            if (m_AllListenerMap.TryGetValue(key.ToInt32(null), out list))
            {
                list.Remove(fun);
            }
        }

        public bool Send<T>(T key, params object[] param) where T : IConvertible
        {
            int kv = key.ToInt32(null);
            List<OnEvent> list;
            if (!m_AllListenerMap.TryGetValue(kv, out list) || list.Count == 0)
            {
                return false;
            }
            // Iterating a snapshot lets handlers register or unregister during the send; the
            // Contains check skips one removed earlier in this send, while one added during it
            // first runs on the next send. Handlers receive the int key, not the enum.
            foreach (var fun in list.ToArray())
            {
                if (list.Contains(fun))
                {
                    fun(kv, param);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Calls back(count) every interval, count 1, 2, ... up to repeat (-1 forever).
    /// Post2Scale follows scaled time, Post2Really real time.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimeItem
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public float next;
            public int repeat;
            public int count;
            public bool real;
        }

        private List<TimeItem> m_Items = new List<TimeItem>();
        /// <summary>
        /// Ids start at 1, so 0 can mean no timer, as DataClassHandler relies on.
        /// </summary>
        private int m_NextId = 1;

        public int Post2Scale(Action<int> callback, float interval, int repeat = 1)
        {
            return Post(callback, interval, repeat, false);
        }

        public int Post2Really(Action<int> callback, float interval, int repeat = 1)
        {
            return Post(callback, interval, repeat, true);
        }

        private int Post(Action<int> callback, float interval, int repeat, bool real)
        {
            var item = new TimeItem { id = m_NextId++, callback = callback, interval = interval, repeat = repeat, real = real };
            // Posting at Time.time 10 with interval 2 makes the first firing due at 12.
            item.next = Now(real) + interval;
            m_Items.Add(item);
            return item.id;
        }

        public void Cancel(int id)
        {
            // Cancelling from inside a callback stops further firings in the same Update, because
            // the loop there rechecks membership.
            m_Items.RemoveAll(p => p.id == id);
        }

        private float Now(bool real)
        {
            return real ? Time.realtimeSinceStartup : Time.time;
        }

        private void Update()
        {
            foreach (var item in m_Items.ToArray())
            {
                // Fires once per elapsed interval to catch up after a long frame: with interval
                // 0.5, next 1.0 and the clock at 2.1 it fires three times and leaves next at 2.5.
                // The 1e-4 slack absorbs float rounding.
                while (m_Items.Contains(item) && Now(item.real) >= item.next - 1e-4f)
                {
                    item.count++;
                    item.next += item.interval;
                    // Removal happens before the last callback, so that callback may post a
                    // replacement; repeat 0 or below never enters this branch, so such a timer
                    // runs until cancelled.
                    if (item.repeat > 0 && item.count >= item.repeat)
                    {
                        m_Items.Remove(item);
                    }
                    try
                    {
                        item.callback(item.count);
                    }
                    catch (Exception e)
                    {
                        Log.e(e);
                    }
                    // A non-positive interval doesn't advance next, so this break stops an endless
                    // loop and such a timer fires once per frame.
                    if (item.interval <= 0) break;
                }
            }
        }
    }

    public class FSMState<T>
    {
        public virtual void Enter(T entity) { }
        public virtual void Execute(T entity, float dt) { }
        public virtual void Exit(T entity) { }
    }

    public class FSMStateFactory<T>
    {
        private Dictionary<int, FSMState<T>> m_States = new Dictionary<int, FSMState<T>>();

        /// <summary>
        /// States are registered once and reused, so alwaysCreate has no effect here.
        /// </summary>
        public FSMStateFactory(bool alwaysCreate)
        {
        }

        public void RegisterState<K>(K key, FSMState<T> state) where K : IConvertible
        {
            m_States[key.ToInt32(null)] = state;
        }

        public FSMState<T> GetState<K>(K key, bool forceCreate = false) where K : IConvertible
        {
            FSMState<T> state;
            m_States.TryGetValue(key.ToInt32(null), out state);
            return state;
        }
    }

    public class FSMStateMachine<T>
    {
        private T m_Entity;
        private FSMState<T> m_CurrentState;

        public FSMStateFactory<T> stateFactory;

        public FSMStateMachine(T entity)
        {
            m_Entity = entity;
        }

        public FSMState<T> currentState
        {
            get { return m_CurrentState; }
        }

        /// <summary>
        /// stateFactory must be assigned first. An unknown key logs a warning and keeps the current
        /// state; choosing the current state again runs its Exit and then its Enter.
        /// </summary>
        public void SetCurrentStateByID<K>(K key, bool forceCreate = false) where K : IConvertible
        {
            FSMState<T> next = stateFactory.GetState(key, forceCreate);
            if (next == null)
            {
                Log.w("FSM: no state " + key);
                return;
            }
            if (m_CurrentState != null)
            {
                m_CurrentState.Exit(m_Entity);
            }
            m_CurrentState = next;
            m_CurrentState.Enter(m_Entity);
        }

        public void UpdateState(float dt)
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.Execute(m_Entity, dt);
            }
        }
    }

    public interface ICacheAble
    {
        bool cacheFlag { get; set; }
        void OnCacheReset();
        void Recycle2Cache();
    }

    public class ObjectPool<T> : TSingleton<ObjectPool<T>> where T : class, ICacheAble, new()
    {
        private Stack<T> m_Cache = new Stack<T>();

        public T Allocate()
        {
            T obj = m_Cache.Count > 0 ? m_Cache.Pop() : new T();
            obj.cacheFlag = false;
            return obj;
        }

        public bool Recycle(T obj)
        {
            // cacheFlag stops the same object being pushed twice: recycling an already pooled
            // object returns false. Allocate clears the flag again.
            if (obj == null || obj.cacheFlag)
            {
                return false;
            }
            obj.cacheFlag = true;
            obj.OnCacheReset();
            m_Cache.Push(obj);
            return true;
        }
    }

    /// <summary>
    /// The application's root object: runs the three start steps once and forwards the pause
    /// message as EngineEventID.OnApplicationPauseChange.
    /// </summary>
    public abstract class AbstractApplicationMgr<T> : TMonoSingleton<T> where T : TMonoSingleton<T>
    {
        private bool m_Started;

        public override void OnSingletonInit()
        {
            // The flag makes the start steps run once per instance even if OnSingletonInit is
            // called again; subclasses get third-party setup, then environment, then the game, in
            // that order.
            if (m_Started)
            {
                return;
            }
            m_Started = true;
            InitThirdLibConfig();
            InitAppEnvironment();
            StartGame();
        }

        protected abstract void InitThirdLibConfig();
        protected abstract void InitAppEnvironment();
        protected abstract void StartGame();

        private void OnApplicationPause(bool pause)
        {
            // The pause flag travels as the first parameter; DataClassHandler's autosave reads it
            // back as args[0].
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationPauseChange, pause);
        }
    }

    /// <summary>
    /// A module added to GameMgr: OnComAwake once, actor runs its coroutines, OnComUpdate each frame.
    /// </summary>
    public abstract class AbstractModule
    {
        private MonoBehaviour m_Actor;

        public MonoBehaviour actor
        {
            get { return m_Actor; }
        }

        /// <summary>
        /// OnComAwake runs inside this call, so whatever it needs must exist before the actor is
        /// set.
        /// </summary>
        internal void SetActor(MonoBehaviour actor)
        {
            m_Actor = actor;
            OnComAwake();
        }

        protected virtual void OnComAwake() { }

        public virtual void OnComUpdate(float dt) { }
    }

    public class ExecuteNode
    {
        public bool isFinish;

        public virtual void OnBegin() { }
        public virtual void OnExecute() { }
    }

    /// <summary>
    /// Runs its nodes in order: OnBegin once, then OnExecute each frame until isFinish.
    /// </summary>
    public abstract class AbstractStartProcess : AbstractModule
    {
        private List<ExecuteNode> m_Nodes = new List<ExecuteNode>();
        private int m_Index = -1;
        public Action onFinish;

        public bool isFinish
        {
            get { return m_Index >= m_Nodes.Count; }
        }

        protected abstract void InitExechuteContainer();

        protected void Append(ExecuteNode node)
        {
            m_Nodes.Add(node);
        }

        /// <summary>
        /// Nodes are appended here, so the list is complete before the first OnComUpdate.
        /// </summary>
        protected override void OnComAwake()
        {
            InitExechuteContainer();
        }

        public override void OnComUpdate(float dt)
        {
            // Several nodes can run in one frame: with nodes A and B, the first update begins and
            // executes A, and if A finishes then, B begins and executes at once. An empty list
            // still fires onFinish on the first update, since isFinish starts false at index -1.
            while (!isFinish)
            {
                // A node finished already after OnBegin is passed without its OnExecute being
                // called.
                if (m_Index < 0 || m_Nodes[m_Index].isFinish)
                {
                    m_Index++;
                    if (isFinish)
                    {
                        // Fires once: afterwards isFinish stays true and the loop no longer runs.
                        if (onFinish != null) onFinish();
                        return;
                    }
                    m_Nodes[m_Index].OnBegin();
                    continue;
                }
                m_Nodes[m_Index].OnExecute();
                if (!m_Nodes[m_Index].isFinish)
                {
                    return;
                }
            }
        }
    }
}
