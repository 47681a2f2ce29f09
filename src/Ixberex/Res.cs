/*
 * Resolves and loads assets under the Resources tree and pools game objects. ResMgr indexes the
 * files under Resources.root by file name, so ResLoader can turn a bare name into a Resources.Load
 * path, and ResLoader caches each result by the name asked for. GameObjectPoolMgr keeps named
 * GameObjectPools under its own transform, and ParticleCtrller hands a pooled effect back to them
 * once its particles have run. AppConfig reads its key-value file straight from disk.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Index of the files under Resources/ by file name, so assets load by bare name.
    /// </summary>
    public class ResMgr : TMonoSingleton<ResMgr>
    {
        /// <summary>
        /// The index is static and shared with FindPath, which builds it on first use if InitResMgr
        /// has not run.
        /// </summary>
        private static Dictionary<string, string> m_Index;

        public void InitResMgr()
        {
            BuildIndex();
            Log.i("InitResMgr: {0} assets", m_Index.Count);
        }

        private static void BuildIndex()
        {
            m_Index = new Dictionary<string, string>();
            // A missing root leaves the index empty, so every FindPath lookup returns null.
            if (!Directory.Exists(Resources.root))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(Resources.root, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Resources.root, file).Replace('\\', '/');
                // The key is the file name with its extension, and the value is the
                // slash-separated path under the root without the extension, which is the form
                // Resources.Load takes. For example, root/UI/Panel.prefab is stored as
                // "Panel.prefab" with "UI/Panel". Files with the same name in different folders
                // share a key, and the one enumerated last wins.
                string key = Path.GetFileNameWithoutExtension(file) + Path.GetExtension(file);
                m_Index[key] = rel.Substring(0, rel.Length - Path.GetExtension(file).Length);
            }
        }

        /// <summary>
        /// The Resources path of the asset named name with the given extension, or null.
        /// </summary>
        public static string FindPath(string name, string extension)
        {
            if (m_Index == null)
            {
                BuildIndex();
            }
            string path;
            return m_Index.TryGetValue(name + extension, out path) ? path : null;
        }
    }

    public class ResLoader
    {
        private string m_Name;
        private List<string> m_WaitLoad = new List<string>();
        private Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        public static ResLoader Allocate(string name)
        {
            return new ResLoader { m_Name = name };
        }

        public void Add2Load(string name)
        {
            // Empty names and names already queued are ignored, so the queue holds each name once.
            if (!string.IsNullOrEmpty(name) && !m_WaitLoad.Contains(name))
            {
                m_WaitLoad.Add(name);
            }
        }

        /// <summary>
        /// Loads every queued resource.
        /// </summary>
        public void LoadSync()
        {
            foreach (string name in m_WaitLoad)
            {
                LoadSync(name);
            }
            m_WaitLoad.Clear();
        }

        /// <summary>
        /// Loads by path ("Resources/UI/..." or "UI/...") or by bare asset name.
        /// </summary>
        public Object LoadSync(string name)
        {
            Object res;
            // The cache key is the name as asked, not the resolved path, so "Panel" and "UI/Panel"
            // are separate entries. A null result is cached too and is returned without another
            // load.
            if (m_Loaded.TryGetValue(name, out res))
            {
                return res;
            }
            string path = name.StartsWith("Resources/") ? name.Substring("Resources/".Length) : name;
            // Only a name without a slash goes through the index, which tries a prefab, then a
            // text file, then the name as given. "Resources/UI/Panel" is loaded as "UI/Panel".
            if (!path.Contains("/"))
            {
                path = ResMgr.FindPath(path, ".prefab") ?? ResMgr.FindPath(path, ".txt") ?? path;
            }
            res = Resources.Load(path);
            m_Loaded[name] = res;
            return res;
        }

        public void ReleaseAllRes()
        {
            m_Loaded.Clear();
            m_WaitLoad.Clear();
        }

        public void Recycle2Cache()
        {
            ReleaseAllRes();
        }
    }

    /// <summary>
    /// Keeps common resources (fonts, sounds) loaded for the whole game.
    /// </summary>
    public class ResHolder : TSingleton<ResHolder>
    {
        private ResLoader m_Loader = ResLoader.Allocate("ResHolder");

        public ResLoader loader
        {
            get { return m_Loader; }
        }

        public void AddRes(string name)
        {
            // This only queues the name; nothing loads until loader.LoadSync() runs.
            m_Loader.Add2Load(name);
        }
    }

    /// <summary>
    /// The app settings in Resources/Config/AppConfig.txt (Id and Value columns).
    /// </summary>
    public class AppConfig : TSingleton<AppConfig>
    {
        private TDKeyValueTable m_Table = new TDKeyValueTable("AppConfig");

        public void InitAppConfig()
        {
            string file = Path.Combine(Resources.root, "Config", "AppConfig.txt");
            if (File.Exists(file))
            {
                m_Table.Parse(File.ReadAllBytes(file));
            }
        }

        public bool dumpToFile
        {
            // A missing key or a missing file gives null, and only the exact, case-sensitive
            // "true" counts as on.
            get { return m_Table.Get("dumpToFile") == "true"; }
        }
    }

    public class GameObjectPoolStrategy
    {
        public virtual void OnRecycle(GameObject obj, Transform root)
        {
            // Passing false for worldPositionStays keeps the object's local position, rotation and
            // scale under the new parent.
            obj.transform.SetParent(root, false);
        }
    }

    public class UIPoolStrategy : GameObjectPoolStrategy
    {
    }

    /// <summary>
    /// Copies of one prefab: Allocate activates a kept or new copy, Recycle deactivates and keeps it.
    /// </summary>
    public class GameObjectPool
    {
        private GameObject m_Prefab;
        private Transform m_Root;
        /// <summary>
        /// A value of zero or less keeps every recycled copy.
        /// </summary>
        private int m_MaxCount;
        private GameObjectPoolStrategy m_Strategy;
        private Stack<GameObject> m_Cache = new Stack<GameObject>();
        /// <summary>
        /// These are the copies handed out and not yet recycled; Owns and Recycle accept only
        /// these.
        /// </summary>
        private List<GameObject> m_Active = new List<GameObject>();

        public GameObjectPool(string name, GameObject prefab, Transform parent, int maxCount, int initCount, GameObjectPoolStrategy strategy)
        {
            m_Prefab = prefab;
            m_MaxCount = maxCount;
            m_Strategy = strategy ?? new GameObjectPoolStrategy();
            // A pool created again under the same name keeps the root that name already has.
            m_Root = parent.Find("[Pool]" + name);
            if (m_Root == null)
            {
                m_Root = new GameObject("[Pool]" + name).transform;
                m_Root.SetParent(parent);
            }
            for (int i = 0; i < initCount; i++)
            {
                var obj = Object.Instantiate(prefab, m_Root) as GameObject;
                obj.SetActive(false);
                m_Cache.Push(obj);
            }
        }

        public bool Owns(GameObject obj)
        {
            return m_Active.Contains(obj);
        }

        public GameObject Allocate()
        {
            GameObject obj = null;
            // Skips cached entries that compare equal to null, which in Unity includes destroyed
            // copies, then falls back to a new copy under the root.
            while (m_Cache.Count > 0 && obj == null)
            {
                obj = m_Cache.Pop();
            }
            if (obj == null)
            {
                obj = Object.Instantiate(m_Prefab, m_Root) as GameObject;
            }
            obj.SetActive(true);
            m_Active.Add(obj);
            return obj;
        }

        public void Recycle(GameObject obj)
        {
            // A second recycle of the same object, or an object from another pool, does nothing.
            if (obj == null || !m_Active.Remove(obj))
            {
                return;
            }
            obj.SetActive(false);
            // With maxCount 2 and two copies already cached, a third recycled copy is destroyed
            // rather than kept.
            if (m_MaxCount > 0 && m_Cache.Count >= m_MaxCount)
            {
                Object.Destroy(obj);
                return;
            }
            m_Strategy.OnRecycle(obj, m_Root);
            m_Cache.Push(obj);
        }

        public void RemoveAllObject(bool destroyActive, bool destroyRoot)
        {
            foreach (var obj in m_Cache)
            {
                Object.Destroy(obj);
            }
            m_Cache.Clear();
            if (destroyActive)
            {
                m_Active.ForEach(p => Object.Destroy(p));
                m_Active.Clear();
            }
            if (destroyRoot)
            {
                // Destroying the root also destroys every copy still parented under it.
                Object.Destroy(m_Root.gameObject);
            }
        }
    }

    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private Dictionary<string, GameObjectPool> m_Pools = new Dictionary<string, GameObjectPool>();

        public void AddPool(string name, GameObject prefab, int maxCount, int initCount)
        {
            if (!m_Pools.ContainsKey(name))
            {
                CreatePool(name, prefab, maxCount, initCount, null);
            }
        }

        public GameObjectPool CreatePool(string name, GameObject prefab, int maxCount, int initCount, GameObjectPoolStrategy strategy)
        {
            // Replaces any pool already registered under this name; the new pool reuses that
            // name's root under this transform.
            var pool = new GameObjectPool(name, prefab, transform, maxCount, initCount, strategy);
            m_Pools[name] = pool;
            return pool;
        }

        public GameObject Allocate(string name)
        {
            GameObjectPool pool;
            if (!m_Pools.TryGetValue(name, out pool))
            {
                Log.e("No pool " + name);
                return null;
            }
            return pool.Allocate();
        }

        public void Recycle(string name, GameObject obj)
        {
            GameObjectPool pool;
            if (m_Pools.TryGetValue(name, out pool))
            {
                pool.Recycle(obj);
            }
        }

        public void Recycle(GameObject obj)
        {
            // Recycles into the first pool that has the object handed out; an object that no pool
            // owns is left as it is.
            foreach (var pool in m_Pools.Values)
            {
                if (pool.Owns(obj))
                {
                    pool.Recycle(obj);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Plays the particle systems of a pooled effect, then recycles it to its pool.
    /// </summary>
    public class ParticleCtrller : MonoBehaviour
    {
        private float m_LifeTime;

        private void OnEnable()
        {
            m_LifeTime = 0f;
            // Includes this object's own particle systems and, by default, skips inactive
            // children. Durations of 1.5 and 2 seconds give a lifetime of 2.
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
                m_LifeTime = Mathf.Max(m_LifeTime, ps.duration);
            }
            // Without any particle systems, or with zero durations, the effect still lives for one
            // second.
            if (m_LifeTime <= 0f)
            {
                m_LifeTime = 1f;
            }
        }

        private void Update()
        {
            m_LifeTime -= Time.deltaTime;
            if (m_LifeTime <= 0f)
            {
                // Recycling deactivates a pooled effect, which stops Update; OnEnable sets a fresh
                // lifetime when the effect is allocated again.
                TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
            }
        }
    }
}
