/*
 * Runs in-game tutorials described by two tables: guides, each naming a trigger class, and their
 * steps, each naming a command class, both with ';'-separated parameters. GuideModule.StartGuide
 * builds and starts a trigger for each unfinished guide; the first to report ready starts its
 * guide, and only one guide runs at a time. Each step closes GuideHandPanel, reopens it pointing
 * at a named UI node when one resolves, and runs its command, whose FinishStep leads back into
 * GuideModule for the next step. Completion is stored per guide in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Ixberex
{
    public interface ITrigger
    {
        bool isReady { get; }
        void SetParam(object[] param);
        void Start(Action<bool, ITrigger> l);
        void Stop();
    }

    public interface IUINodeFinder
    {
        Transform FindNode(bool isQuiet);
    }

    /// <summary>
    /// Finds a node by the name of its open panel and the path below it ("GamingPanel:m_BtnBuild").
    /// </summary>
    public class UINodeFinder : IUINodeFinder
    {
        private string m_PanelName;
        private string m_Path;

        public UINodeFinder(string panelName, string path)
        {
            m_PanelName = panelName;
            m_Path = path;
        }

        public Transform FindNode(bool isQuiet)
        {
            // The panel must be a direct child of UIMgr's transform with exactly this name.
            Transform panel = TMonoSingleton<UIMgr>.S.transform.Find(m_PanelName);
            // Includes inactive objects and takes the first one whose EngineLoop.PathOf result
            // ends with "/" plus the path, so "Top/m_BtnBuild" narrows a search that "m_BtnBuild"
            // alone would match anywhere under the panel.
            Transform node = panel == null ? null : panel.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => EngineLoop.PathOf(t.gameObject).EndsWith("/" + m_Path));
            if (node == null && !isQuiet)
            {
                Log.w("Guide node not found: {0}:{1}", m_PanelName, m_Path);
            }
            return node;
        }
    }

    public abstract class AbstractGuideCommand
    {
        private Action m_OnStepFinish;

        public virtual void SetParam(object[] param) { }

        public void Start(Action onStepFinish)
        {
            m_OnStepFinish = onStepFinish;
            OnStart();
        }

        protected abstract void OnStart();

        protected virtual void OnFinish(bool forceClean) { }

        /// <summary>
        /// The callback is cleared before it runs, so a repeated FinishStep can't advance the guide
        /// twice, and a following step started synchronously inside it keeps its own callback.
        /// </summary>
        protected void FinishStep()
        {
            OnFinish(false);
            Action callback = m_OnStepFinish;
            m_OnStepFinish = null;
            if (callback != null) callback();
        }
    }

    public class TDGuide
    {
        public int id;
        public string trigger;
        public string param;
    }

    public class TDGuideStep
    {
        public int id;
        public int guideId;
        public string command;
        public string param;
    }

    public static class TDGuideTable
    {
        private static List<TDGuide> m_DataList = new List<TDGuide>();
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "guide");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static List<TDGuide> dataList
        {
            get { return m_DataList; }
        }

        public static void Parse(byte[] fileData)
        {
            m_DataList.Clear();
            var reader = new DataStreamReader(fileData);
            // index[field] turns each column MoreFieldOnRow reports into a switch code; codes
            // outside 0 to 2 fall through the switch and are ignored.
            int[] index = reader.GetFieldIndex(new Dictionary<string, int> { { "Id", 0 }, { "Trigger", 1 }, { "Param", 2 } });
            for (int i = 0; i < reader.GetRowCount(); i++)
            {
                var row = new TDGuide();
                int field;
                while ((field = reader.MoreFieldOnRow()) >= 0)
                {
                    switch (index[field])
                    {
                        case 0: row.id = reader.ReadInt(); break;
                        case 1: row.trigger = reader.ReadString(); break;
                        case 2: row.param = reader.ReadString(); break;
                    }
                }
                m_DataList.Add(row);
            }
            Log.i("Parse Success TDGuide");
        }
    }

    public static class TDGuideStepTable
    {
        private static List<TDGuideStep> m_DataList = new List<TDGuideStep>();
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "guideStep");

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static List<TDGuideStep> GetSteps(int guideId)
        {
            // Steps come back in table row order, which is the order they run in; their id doesn't
            // sort them.
            return m_DataList.Where(p => p.guideId == guideId).ToList();
        }

        public static void Parse(byte[] fileData)
        {
            m_DataList.Clear();
            var reader = new DataStreamReader(fileData);
            int[] index = reader.GetFieldIndex(new Dictionary<string, int> { { "Id", 0 }, { "GuideId", 1 }, { "Command", 2 }, { "Param", 3 } });
            for (int i = 0; i < reader.GetRowCount(); i++)
            {
                var row = new TDGuideStep();
                int field;
                while ((field = reader.MoreFieldOnRow()) >= 0)
                {
                    switch (index[field])
                    {
                        case 0: row.id = reader.ReadInt(); break;
                        case 1: row.guideId = reader.ReadInt(); break;
                        case 2: row.command = reader.ReadString(); break;
                        case 3: row.param = reader.ReadString(); break;
                    }
                }
                m_DataList.Add(row);
            }
            Log.i("Parse Success TDGuideStep");
        }
    }

    /// <summary>
    /// Runs the guides of the guide tables: a guide whose trigger reports ready runs its steps in
    /// order, each ending when its command calls FinishStep; a finished guide is saved and not
    /// run again.
    /// </summary>
    public class GuideModule : AbstractModule
    {
        private const string FINISH_KEY = "guide_finish_{0}";
        private Dictionary<ITrigger, TDGuide> m_Triggers = new Dictionary<ITrigger, TDGuide>();
        private TDGuide m_RunningGuide;
        private List<TDGuideStep> m_Steps;
        private int m_StepIndex;

        public void StartGuide()
        {
            foreach (TDGuide guide in TDGuideTable.dataList)
            {
                // Skips guides that are done, already waiting on a trigger or running, so
                // StartGuide can be called again without duplicating triggers.
                if (IsGuideFinish(guide.id) || m_Triggers.ContainsValue(guide) || guide == m_RunningGuide)
                {
                    continue;
                }
                ITrigger trigger = Create<ITrigger>(guide.trigger);
                if (trigger == null)
                {
                    continue;
                }
                trigger.SetParam(ParseParam(guide.param));
                m_Triggers.Add(trigger, guide);
                trigger.Start(OnTriggerChange);
            }
        }

        public static bool IsGuideFinish(int guideId)
        {
            return PlayerPrefs.GetInt(string.Format(FINISH_KEY, guideId), 0) == 1;
        }

        private static T Create<T>(string className) where T : class
        {
            // Type.GetType finds a plain type name only in the calling assembly and the core
            // library; other classes need an assembly-qualified name.
            Type type = string.IsNullOrEmpty(className) ? null : Type.GetType(className);
            if (type == null)
            {
                Log.e("Guide class not found: " + className);
                return null;
            }
            // A type that exists but isn't a T gives null through the as cast, without the error
            // log.
            return Activator.CreateInstance(type, true) as T;
        }

        /// <summary>
        /// Items are ';'-separated; "Panel:path" becomes an IUINodeFinder, anything else stays a string.
        /// </summary>
        private static object[] ParseParam(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return new object[0];
            }
            // "GamingPanel:m_BtnBuild;3" gives a UINodeFinder for panel GamingPanel and path
            // m_BtnBuild, then the string "3". Only the first colon splits, a leading colon keeps
            // the item a string, and an empty item between two semicolons stays an empty string.
            return param.Split(';').Select(p =>
            {
                int i = p.IndexOf(':');
                return i > 0 ? (object)new UINodeFinder(p.Substring(0, i), p.Substring(i + 1)) : p;
            }).ToArray();
        }

        private void OnTriggerChange(bool ready, ITrigger trigger)
        {
            // A ready report is ignored while another guide runs; that trigger stays registered,
            // so a later report can still start its guide.
            if (!ready || m_RunningGuide != null || !m_Triggers.ContainsKey(trigger))
            {
                return;
            }
            m_RunningGuide = m_Triggers[trigger];
            m_Triggers.Remove(trigger);
            trigger.Stop();
            Log.i("Guide start: " + m_RunningGuide.id);
            m_Steps = TDGuideStepTable.GetSteps(m_RunningGuide.id);
            m_StepIndex = -1;
            NextStep();
        }

        private void NextStep()
        {
            // The previous step's hand is closed before every step, including after the last one.
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(EngineUI.GuideHandPanel);
            m_StepIndex++;
            if (m_StepIndex >= m_Steps.Count)
            {
                // A guide with no steps is marked done at once.
                PlayerPrefs.SetInt(string.Format(FINISH_KEY, m_RunningGuide.id), 1);
                Log.i("Guide finish: " + m_RunningGuide.id);
                m_RunningGuide = null;
                return;
            }
            TDGuideStep step = m_Steps[m_StepIndex];
            object[] param = ParseParam(step.param);
            // Only the first node finder places the hand; the whole parameter list, finder
            // included, still goes to the command.
            var finder = param.OfType<IUINodeFinder>().FirstOrDefault();
            Transform node = finder == null ? null : finder.FindNode(false);
            if (node != null)
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(EngineUI.GuideHandPanel, node);
            }
            AbstractGuideCommand command = Create<AbstractGuideCommand>(step.command);
            if (command == null)
            {
                // A step whose command class can't be made is skipped and the next one runs at
                // once.
                NextStep();
                return;
            }
            command.SetParam(param);
            // The guide moves on only when the command calls FinishStep, which invokes this
            // NextStep.
            command.Start(NextStep);
        }
    }

    /// <summary>
    /// Points its hand at the node given on open.
    /// </summary>
    public class GuideHandPanel : AbstractPanel
    {
        [SerializeField]
        private Transform m_Hand;

        protected override void OnPanelOpen(params object[] args)
        {
            var target = args.Length > 0 ? args[0] as Transform : null;
            if (target == null)
            {
                return;
            }
            // Stops the running tween so reopening doesn't stack a second endless loop.
            m_Hand.DOKill();
            m_Hand.position = target.position;
            // Bobs 20 local units up and back over half a second each way, with -1 loops never
            // ending; the start height is read after the move, so it follows the target.
            m_Hand.DOLocalMoveY(m_Hand.localPosition.y + 20f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
