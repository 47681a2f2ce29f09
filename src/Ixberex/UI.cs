/*
 * Runs a panel-based UI. UIDataTable maps integer ids, taken from enums or numbers through
 * IConvertible, to prefab paths. UIMgr loads and instantiates panels under its own transform and
 * orders their siblings by sortIndex so the highest draws last. AbstractPanel gives each panel a
 * lifecycle: OnUIInit once, OnPanelOpen on every open or reopen, OnOpen on first open. On close it
 * shuts the dependent panels it opened and unregisters its events. The back key goes from
 * InputModule to UIMgr and then to panels from the top down. The file also holds animated panels,
 * floating messages, a template-cloning list and an id-based audio manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public enum EngineUI
    {
        /// <summary>
        /// Engine panel ids count up from 10000 and SDK ids from 20000, so the two enums stay
        /// distinct while neither reaches 10000 members.
        /// </summary>
        FloatMessagePanel = 10000,
        MsgBoxPanel,
        HighlightMaskPanel,
        GuideHandPanel,
        MaskPanel,
        ColorFadeTransition,
    }

    public enum SDKUI
    {
        AdTestPanel = 20000,
        NativeBannerTestPanel,
        AdDisplayer,
        FBTestPanel,
        FBLoginPanel,
        FBLogoutPanel,
        FBPlayerInfoPanel,
        FBRankPanel,
    }

    /// <summary>
    /// UIMgr.OnBackKeyDown stops only on PROCESS_AND_BLOCK; NOT_PROCESS and PROCESS_AND_CONTINUE
    /// both let the key reach the next panel down.
    /// </summary>
    public enum BackKeyCodeResult
    {
        NOT_PROCESS,
        PROCESS_AND_BLOCK,
        PROCESS_AND_CONTINUE,
    }

    public class PanelData
    {
        /// <summary>
        /// Format string applied to prefabPath in fullPath. As "{0}", fullPath equals prefabPath;
        /// "UI/{0}" would turn "Shop" into "UI/Shop". Braces inside prefabPath are safe because it
        /// is passed as an argument.
        /// </summary>
        public static string PREFIX_PATH = "{0}";

        public int uiID;
        public string prefabPath;
        public bool isSingleton;
        public int cacheCount;

        public string fullPath
        {
            get { return string.Format(PREFIX_PATH, prefabPath); }
        }
    }

    public class PageData
    {
        public static string PREFIX_PATH = "{0}";
    }

    public static class UIDataTable
    {
        /// <summary>
        /// Keyed by the int form of the id; registering the same id again replaces the earlier
        /// entry.
        /// </summary>
        private static Dictionary<int, PanelData> m_Panels = new Dictionary<int, PanelData>();
        private static bool m_IsABMode;

        public static void SetABMode(bool mode)
        {
            m_IsABMode = mode;
        }

        /// <summary>
        /// ToInt32(null) gives an enum's underlying value and throws OverflowException for values
        /// outside the int range, as it does in UIMgr.
        /// </summary>
        public static void AddPanelData<T>(T uiID, string abName, string path, bool singleton = true, int cacheCount = 0) where T : IConvertible
        {
            int id = uiID.ToInt32(null);
            m_Panels[id] = new PanelData { uiID = id, prefabPath = path, isSingleton = singleton, cacheCount = cacheCount };
        }

        /// <summary>
        /// Returns null for an unregistered id, which UIMgr.OpenPanel logs before returning null.
        /// </summary>
        public static PanelData Get(int uiID)
        {
            PanelData data;
            return m_Panels.TryGetValue(uiID, out data) ? data : null;
        }
    }

    /// <summary>
    /// Opens panels from the prefab registered in UIDataTable, keeps them ordered by sortIndex and
    /// hands the back key to the top one.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        /// <summary>
        /// Kept in opening order, not sort order; the sortIndex order is computed whenever it is
        /// needed.
        /// </summary>
        private List<AbstractPanel> m_Panels = new List<AbstractPanel>();
        private ResLoader m_Loader = ResLoader.Allocate("UIMgr");
        /// <summary>
        /// Top-level panels get 100, 200, 300… in opening order. Dependent panels take
        /// owner.sortIndex plus an offset and do not advance this counter.
        /// </summary>
        private int m_NextSortIndex = 1;

        public AbstractPanel OpenPanel<T>(T uiID, params object[] args) where T : IConvertible
        {
            return OpenPanel(uiID.ToInt32(null), null, 0, args);
        }

        /// <summary>
        /// An already open panel of this id is reused. Otherwise the prefab is loaded and
        /// instantiated, the panel is given its id and sort index, and the panels are re-stacked
        /// before Open runs its hooks.
        /// </summary>
        internal AbstractPanel OpenPanel(int uiID, AbstractPanel owner, int sortOffset, object[] args)
        {
            AbstractPanel panel = FindPanel(uiID);
            if (panel != null)
            {
                // A reused panel keeps its sort index and its place, gets only ReOpen, and raises
                // no OnPanelUpdate event.
                panel.ReOpen(args ?? new object[0]);
                return panel;
            }
            PanelData data = UIDataTable.Get(uiID);
            if (data == null)
            {
                Log.e("Panel not registered: " + uiID);
                return null;
            }
            // The as-cast gives null both when nothing is found and when the asset is not a
            // GameObject.
            GameObject prefab = m_Loader.LoadSync(data.fullPath) as GameObject;
            if (prefab == null)
            {
                Log.e("Panel prefab not found: " + data.fullPath);
                return null;
            }
            GameObject obj = Instantiate(prefab, transform) as GameObject;
            obj.name = prefab.name;
            // The prefab's root must carry an AbstractPanel or a subclass; otherwise panel is null
            // and the next line throws.
            panel = obj.GetComponent<AbstractPanel>();
            panel.uiID = uiID;
            // For example, the first top-level panel gets 1*100 = 100. A dependent opened by a
            // panel at 200 with the default offset -1 gets 199, so it stacks just under its owner.
            panel.m_SortIndex = owner != null ? owner.sortIndex + sortOffset : m_NextSortIndex++ * 100;
            m_Panels.Add(panel);
            // Sorting before Open means the panel already sits at its final sibling position when
            // its hooks run.
            SortPanels();
            panel.Open(args ?? new object[0]);
            TSingleton<EventSystem>.S.Send(EngineEventID.OnPanelUpdate);
            return panel;
        }

        /// <summary>
        /// Moving each panel to the end in ascending sortIndex leaves the highest last, drawn on
        /// top. OrderBy is stable, so equal indices keep their opening order.
        /// </summary>
        private void SortPanels()
        {
            foreach (var p in m_Panels.OrderBy(p => p.sortIndex))
            {
                p.transform.SetAsLastSibling();
            }
        }

        public AbstractPanel FindPanel<T>(T uiID) where T : IConvertible
        {
            int id = uiID.ToInt32(null);
            // The Unity bool test skips entries whose object was already destroyed. Among equal
            // ids the earliest opened wins.
            return m_Panels.FirstOrDefault(p => p && p.uiID == id);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : IConvertible
        {
            ClosePanel(FindPanel(uiID));
        }

        public void ClosePanel(AbstractPanel panel)
        {
            // Removing from the list before Close makes a second ClosePanel on the same panel
            // return here. This happens when a dependent's close reaches a panel already being
            // closed.
            if (panel == null || !m_Panels.Remove(panel))
            {
                return;
            }
            // The hooks run while the object still exists; Unity carries out Destroy at the end of
            // the frame.
            panel.Close();
            Destroy(panel.gameObject);
            TSingleton<EventSystem>.S.Send(EngineEventID.OnPanelUpdate);
        }

        /// <summary>
        /// Gives the back key to the open panels from the top down until one blocks it.
        /// </summary>
        public void OnBackKeyDown()
        {
            // ToList takes a snapshot, because a handler may close panels and change m_Panels
            // while the loop runs.
            foreach (var panel in m_Panels.OrderByDescending(p => p.sortIndex).ToList())
            {
                var result = panel.OnBackKeyDown();
                if (result == BackKeyCodeResult.PROCESS_AND_BLOCK)
                {
                    return;
                }
            }
        }
    }

    public class AbstractPanel : MonoBehaviour
    {
        internal int uiID;
        /// <summary>
        /// Set by UIMgr before Open. Because sortIndex is virtual, an override changes both the
        /// stacking order and the back-key order.
        /// </summary>
        internal int m_SortIndex;
        private bool m_Inited;
        /// <summary>
        /// Stores ids, not references, so closing looks up whatever panel currently holds each id.
        /// </summary>
        private List<int> m_DependPanels = new List<int>();
        private List<KeyValuePair<int, OnEvent>> m_Events = new List<KeyValuePair<int, OnEvent>>();

        public virtual int sortIndex
        {
            get { return m_SortIndex; }
        }

        /// <summary>
        /// Runs OnUIInit only on the instance's first open, then OnPanelOpen, then OnOpen. Closing
        /// destroys the instance, so a panel opened again is a new instance and inits again.
        /// </summary>
        internal void Open(object[] args)
        {
            if (!m_Inited)
            {
                m_Inited = true;
                OnUIInit();
            }
            OnPanelOpen(args);
            OnOpen();
        }

        /// <summary>
        /// A reopen runs only OnPanelOpen; OnOpen is not repeated.
        /// </summary>
        internal virtual void ReOpen(object[] args)
        {
            OnPanelOpen(args);
        }

        /// <summary>
        /// OnClose runs first, while dependents and events are still in place. Then dependents
        /// close, events are unregistered, and BeforDestroy runs last.
        /// </summary>
        internal void Close()
        {
            OnClose();
            foreach (int id in m_DependPanels)
            {
                // A dependent that is already closed gives null from FindPanel, which ClosePanel
                // ignores.
                TMonoSingleton<UIMgr>.S.ClosePanel(TMonoSingleton<UIMgr>.S.FindPanel(id));
            }
            m_DependPanels.Clear();
            foreach (var e in m_Events)
            {
                TSingleton<EventSystem>.S.UnRegister(e.Key, e.Value);
            }
            m_Events.Clear();
            BeforDestroy();
        }

        protected virtual void OnUIInit() { }

        protected virtual void OnPanelOpen(params object[] args) { }

        protected virtual void OnOpen() { }

        protected virtual void OnClose() { }

        protected virtual void BeforDestroy() { }

        public virtual BackKeyCodeResult OnBackKeyDown()
        {
            return BackKeyCodeResult.NOT_PROCESS;
        }

        public void CloseSelfPanel()
        {
            TMonoSingleton<UIMgr>.S.ClosePanel(this);
        }

        /// <summary>
        /// The id is recorded once even when opened repeatedly. The default offset -1 puts the
        /// dependent just below this panel, but an already open panel of that id keeps its old
        /// index.
        /// </summary>
        protected void OpenDependPanel<T>(T uiID, int sortOffset = -1, params object[] args) where T : IConvertible
        {
            int id = uiID.ToInt32(null);
            if (!m_DependPanels.Contains(id))
            {
                m_DependPanels.Add(id);
            }
            TMonoSingleton<UIMgr>.S.OpenPanel(id, this, sortOffset, args);
        }

        protected void RegisterEvent<T>(T key, OnEvent fun) where T : IConvertible
        {
            // Only a successful registration is recorded, so Close unregisters exactly what this
            // panel added.
            if (TSingleton<EventSystem>.S.Register(key, fun))
            {
                m_Events.Add(new KeyValuePair<int, OnEvent>(key.ToInt32(null), fun));
            }
        }

        public Sprite FindSprite(string spriteName, bool global = false)
        {
            // Loads a sprite from a Resources path; the result is null when nothing is found at
            // that path.
            return Resources.Load<Sprite>(spriteName);
        }

        private GameObject FindElement(string elementName)
        {
            // Includes inactive objects and the panel's own transform. It walks the whole
            // hierarchy on every call and returns the first name match or null.
            return GetComponentsInChildren<Transform>(true).Where(t => t.name == elementName).Select(t => t.gameObject).FirstOrDefault();
        }

        protected void ShowSubElements(string elementName, Action onComplete = null)
        {
            GameObject element = FindElement(elementName);
            if (element != null)
            {
                element.SetActive(true);
            }
            // onComplete runs at once, even when no element matched.
            if (onComplete != null) onComplete();
        }

        protected void HideSubElements(string elementName, Action onComplete = null)
        {
            GameObject element = FindElement(elementName);
            if (element != null)
            {
                element.SetActive(false);
            }
            if (onComplete != null) onComplete();
        }
    }

    /// <summary>
    /// A panel that shows and hides with a short scale tween and hooks at both ends.
    /// </summary>
    public class AbstractAnimPanel : AbstractPanel
    {
        private const float ANIM_TIME = 0.2f;
        private bool m_Hiding;

        protected override void OnOpen()
        {
            ShowSelfWithAnim();
        }

        /// <summary>
        /// If a hide is under way, showing again kills the hide tween, so OnPanelHideComplete does
        /// not fire for it.
        /// </summary>
        internal override void ReOpen(object[] args)
        {
            if (m_Hiding)
            {
                ShowSelfWithAnim();
            }
            base.ReOpen(args);
        }

        private void ShowSelfWithAnim()
        {
            m_Hiding = false;
            // Kills any scale tween still running on this transform without running its
            // OnComplete.
            transform.DOKill();
            OnPanelShowBegin();
            // Starts at 0.9 scale and grows to 1 over ANIM_TIME.
            transform.localScale = Vector3.one * 0.9f;
            transform.DOScale(Vector3.one, ANIM_TIME).OnComplete(OnPanelShowComplete);
        }

        public void HideSelfWithAnim()
        {
            // Repeated calls do nothing until the panel is shown again. Hiding does not close the
            // panel; that is left to OnPanelHideComplete.
            if (m_Hiding)
            {
                return;
            }
            m_Hiding = true;
            transform.DOKill();
            OnPanelHideBegin();
            transform.DOScale(Vector3.one * 0.9f, ANIM_TIME).OnComplete(OnPanelHideComplete);
        }

        protected virtual void OnPanelShowBegin() { }
        protected virtual void OnPanelShowComplete() { }
        protected virtual void OnPanelHideBegin() { }
        protected virtual void OnPanelHideComplete() { }
    }

    public class FloatMsg
    {
        public string message;
    }

    public class FloatMessageItem : MonoBehaviour
    {
        [SerializeField]
        private Text m_Label;

        public void SetFloatMsg(FloatMsg msg)
        {
            (m_Label ?? GetComponent<Text>()).text = msg.message;
        }
    }

    /// <summary>
    /// Floating messages: each copy of m_Item rises from `from` toward `to`, fades and goes away;
    /// the panel closes when none is left.
    /// </summary>
    public class FloatMessagePanel : AbstractPanel
    {
        [SerializeField]
        private FloatMessageItem m_Item;
        /// <summary>
        /// Number of messages still moving; the panel closes when it drops to zero.
        /// </summary>
        private int m_Count;

        protected override void OnUIInit()
        {
            // The template stays hidden, and each message is an active clone of it.
            m_Item.gameObject.SetActive(false);
        }

        public void PlayFloatMessage(string msg, Vector3 from, Vector3 to)
        {
            var item = Instantiate(m_Item, transform);
            item.gameObject.SetActive(true);
            item.SetFloatMsg(new FloatMsg { message = msg });
            item.transform.localPosition = from;
            m_Count++;
            // Needs a Text on the item's root. The fade starts after 0.5 s and ends at 1.5 s,
            // together with the move.
            item.GetComponent<Text>().DOFade(0f, 1f).SetDelay(0.5f);
            // The move ends 100 units above `to`. From FloatMessage, with both points at zero, the
            // text rises from the panel's centre to (0, 100, 0).
            item.transform.DOLocalMove(to + Vector3.up * 100f, 1.5f).OnComplete(() =>
            {
                Destroy(item.gameObject);
                // A message started while others are still moving raises the count first, so the
                // panel closes only after the last one finishes.
                if (--m_Count == 0)
                {
                    CloseSelfPanel();
                }
            });
        }
    }

    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            // Reuses an open message panel, so messages shown in quick succession share one panel.
            // The cast gives null if the prefab's component is not a FloatMessagePanel.
            var panel = TMonoSingleton<UIMgr>.S.OpenPanel(EngineUI.FloatMessagePanel) as FloatMessagePanel;
            if (panel != null)
            {
                panel.PlayFloatMessage(msg, Vector3.zero, Vector3.zero);
            }
        }
    }

    public class UListItemView : MonoBehaviour
    {
    }

    /// <summary>
    /// A list whose rows are copies of its first child (the template), one per index.
    /// </summary>
    public class IUListView : MonoBehaviour
    {
        private Action<Transform, int> m_CellRenderer;
        private List<Transform> m_Rows = new List<Transform>();
        /// <summary>
        /// Taken from the first child on the first SetDataCount, which throws if the view has no
        /// children.
        /// </summary>
        private Transform m_Template;

        public void SetCellRenderer(Action<Transform, int> renderer)
        {
            m_CellRenderer = renderer;
        }

        public void SetDataCount(int count)
        {
            if (m_Template == null)
            {
                m_Template = transform.GetChild(0);
                m_Template.gameObject.SetActive(false);
            }
            // Rows only grow; a smaller count hides the extra rows. For example, 5 and then 3
            // leaves rows 3 and 4 inactive and renders rows 0–2.
            while (m_Rows.Count < count)
            {
                // Clones copy the template's inactive state; the loop below activates those in
                // range.
                m_Rows.Add((Instantiate(m_Template.gameObject, transform) as GameObject).transform);
            }
            for (int i = 0; i < m_Rows.Count; i++)
            {
                m_Rows[i].gameObject.SetActive(i < count);
                if (i < count && m_CellRenderer != null)
                {
                    // The renderer runs after the row is activated. With no renderer set, rows
                    // appear as plain template copies.
                    m_CellRenderer(m_Rows[i], i);
                }
            }
        }
    }

    public class SoundButton : MonoBehaviour
    {
        public static string defaultClickSound;
    }

    /// <summary>
    /// Sounds and music as AudioSources on child objects; ids are positive, -1 when nothing plays.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private Dictionary<int, AudioSource> m_Sources = new Dictionary<int, AudioSource>();
        /// <summary>
        /// Ids start at 1, so -1 never names a real source.
        /// </summary>
        private int m_NextId = 1;
        private int m_MusicId = -1;
        private bool m_IsSoundEnable = true;
        private bool m_IsMusicEnable = true;

        public override void OnSingletonInit()
        {
            // Both settings default to enabled (1) when never saved.
            m_IsSoundEnable = PlayerPrefs.GetInt("SoundOpenState", 1) == 1;
            m_IsMusicEnable = PlayerPrefs.GetInt("MusicOpenState", 1) == 1;
        }

        public bool isSoundEnable
        {
            get { return m_IsSoundEnable; }
            // Only affects later PlaySound calls; sounds already playing continue.
            set { m_IsSoundEnable = value; }
        }

        public bool isMusicEnable
        {
            get { return m_IsMusicEnable; }
            set
            {
                m_IsMusicEnable = value;
                AudioSource music;
                if (m_Sources.TryGetValue(m_MusicId, out music))
                {
                    music.mute = !value;
                    // Music is muted and stopped rather than destroyed, so enabling it again
                    // replays the same source.
                    if (value) music.Play(); else music.Stop();
                }
            }
        }

        private int Play(string name, bool loop, string prefix)
        {
            // Each call makes a new child object. If the Resources clip is missing, the source
            // plays nothing, and Update removes it on the next frame unless it is the music.
            var go = new GameObject(prefix + name);
            go.transform.SetParent(transform);
            var source = go.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(name);
            source.loop = loop;
            source.Play();
            int id = m_NextId++;
            m_Sources[id] = source;
            return id;
        }

        public int PlaySound(string name, bool loop = false, Action callback = null, int customEventId = -1)
        {
            // Returns -1 when sound is off or the name is empty.
            if (!m_IsSoundEnable || string.IsNullOrEmpty(name))
            {
                return -1;
            }
            return Play(name, loop, "Sound:");
        }

        public int PlaySoundSingleton(string name, bool loop = false)
        {
            foreach (var pair in m_Sources.ToList())
            {
                // clip.name is the asset name, so a name with a folder such as "Sfx/click" never
                // matches the clip "click" and nothing is stopped. Music is never stopped here.
                if (pair.Value.clip != null && pair.Value.clip.name == name && pair.Key != m_MusicId)
                {
                    Stop(pair.Key);
                }
            }
            return PlaySound(name, loop);
        }

        public int PlayBg(string name, bool loop = true)
        {
            // The previous music is stopped first; an empty name then leaves no music playing.
            Stop(m_MusicId);
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }
            m_MusicId = Play(name, loop, "Music:");
            if (!m_IsMusicEnable)
            {
                // Disabled music is created and then muted and stopped through the setter, ready
                // to resume when music is enabled.
                isMusicEnable = false;
            }
            return m_MusicId;
        }

        public void SetVolume(int id, float volume)
        {
            AudioSource source;
            if (m_Sources.TryGetValue(id, out source))
            {
                source.volume = volume;
            }
        }

        public void Stop(int id)
        {
            AudioSource source;
            // Unknown ids, including -1, are ignored.
            if (m_Sources.TryGetValue(id, out source))
            {
                m_Sources.Remove(id);
                Destroy(source.gameObject);
            }
        }

        private void Update()
        {
            // Finished non-looping sounds are cleared every frame; music is kept even when
            // stopped. ToList is used because Stop changes the dictionary.
            foreach (var pair in m_Sources.ToList())
            {
                if (pair.Key != m_MusicId && !pair.Value.isPlaying)
                {
                    Stop(pair.Key);
                }
            }
        }
    }

    /// <summary>
    /// Hands the back key (Escape) to UIMgr each frame it is pressed.
    /// </summary>
    public class InputModule : AbstractModule
    {
        public override void OnComUpdate(float dt)
        {
            // Unity reports Android's back button as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The event goes out before UIMgr, so listeners see the key even when a panel
                // blocks it.
                TSingleton<EventSystem>.S.Send(EngineEventID.BackKeyDown);
                TMonoSingleton<UIMgr>.S.OnBackKeyDown();
            }
        }
    }
}
