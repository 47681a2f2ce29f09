/*
 * A panel listing the upgrade handlers for one toggle category within the current farm group. On
 * open it reads the toggle, category index and title from its arguments, asks UpgradeHandlerMgr
 * for the matching handlers, and sets the list's row count. The list then calls OnCellRenderer for
 * each row, which queries the handlers again and binds one UpgradeItem. ShowPreview shows or
 * clears preview objects loaded through a ResLoader created on first use. It stores the previewed
 * item id and broadcasts OnUpgradePreview so that the rows redraw. Closing starts the hide
 * animation and clears the toggle; when the hide completes the panel closes itself.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class UpgradePanel : AbstractAnimPanel
    {
        public int nPreviewingId
        {
            get
            {
                return m_OnPreviewId;
            }
        } 

        [SerializeField]
        private Text                    m_Title;
        [SerializeField]
        private Button                  m_BtnClose;
        [SerializeField]
        private IUListView              m_ListView;
        [SerializeField]
        private ScrollRect              m_ScrollRect;
        [SerializeField]
        private Transform               m_TrsPreview;
              
        /// <summary>
        /// One instance per resource name, created under m_TrsPreview and reused until
        /// ShowPreview(false) destroys them all.
        /// </summary>
        private Dictionary<string, GameObject> m_PreviewObjs = new Dictionary<string, GameObject>();
        private ResLoader               m_UILoader;
        /// <summary>
        /// Starts at 0. It becomes -1 whenever ShowPreview is called without an itemId, as in the
        /// calls from OnPanelOpen and OnClose.
        /// </summary>
        private int m_OnPreviewId = 0;
        private Toggle 				m_LastToggle;
        private int  				m_CurToggleIndex;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_ListView.SetCellRenderer(OnCellRenderer);
            m_BtnClose.onClick.AddListener(OnClickCloseBtn);
        }

        protected void OnCellRenderer(Transform root, int index)
        {
            // The handlers are fetched again for every row, so index must stay below the count
            // that OnPanelOpen set, taken from the same category and group.
            var handleDatasByType = TSingleton<UpgradeHandlerMgr>.S.GetHandlersById(m_CurToggleIndex, TSingleton<SydaTia.Game.FarmMgr>.S.CurGroupIndex);
            root.name = "item" + index;
            root.GetComponent<UpgradeItem>().SetUpgradeHandler(this, handleDatasByType[index], index);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Clears any leftover preview. On the first open this call also creates the loader.
            ShowPreview(false);
            // 1 is the top of the vertical scroll range.
            m_ScrollRect.verticalNormalizedPosition = 1f   ;
            // When arguments are given, exactly three are read: a Toggle, an int category index
            // and a title. Opening with no arguments keeps the previous index and title.
            if (args.Length > 0)
            {
				m_LastToggle = args[0] as Toggle;
                // This is an unboxing cast, so the second argument must be a boxed int.
                m_CurToggleIndex = (int)args[1];
                m_Title.text = args[2].ToString();
            }
            var handleDatasByType = TSingleton<UpgradeHandlerMgr>.S.GetHandlersById(m_CurToggleIndex, TSingleton<SydaTia.Game.FarmMgr>.S.CurGroupIndex);
            // Setting the count is what makes the list call OnCellRenderer for each row.
            m_ListView.SetDataCount(handleDatasByType.Count);
        }

        protected override void OnClose()
        {
            base.OnClose();
            ShowPreview(false);
        }

        protected override void OnPanelShowComplete()
        {
            base.OnPanelShowComplete();
        }

        protected override void OnPanelHideBegin()
        {
            base.OnPanelHideBegin();
            ((SydaTia.Game.GamingPanel)TMonoSingleton<UIMgr>.S.FindPanel(SydaTia.Game.UIID.GamingPanel)).OnBottomPanelUp(false);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // The panel closes itself only after the hide animation completes.
            CloseSelfPanel();
        }

        protected override void BeforDestroy()
        {
            base.BeforDestroy();
            // Releases and recycles the loader, then nulls it, so a later ShowPreview allocates a
            // fresh one.
            if (m_UILoader != null)
            {
                m_UILoader.ReleaseAllRes();
                m_UILoader.Recycle2Cache();
                m_UILoader = null;
            }
        }
        
        private void HidePreview()
        {
            foreach (var item in m_PreviewObjs.Values)
            {
                item.SetActive(false);
            }
        }

        private GameObject InitPreviewObj(string name)
        {
            GameObject preObj = null;
            // The resource is loaded on every call, even when a cached instance already exists.
            // Only the instantiation is skipped.
            Object res = m_UILoader.LoadSync(name);
            if (m_PreviewObjs.ContainsKey(name))
            {
                preObj = m_PreviewObjs[name];
            }
            else
            {
                preObj = Instantiate<Object>(res, m_TrsPreview) as GameObject;
                m_PreviewObjs.Add(name, preObj);
            }
            
            preObj.SetActive(true);
            var rt = preObj.GetComponent<RectTransform>();
            // Every shown preview is placed at (0, -133, -1) with unit scale, whether it is new or
            // reused.
            rt.anchoredPosition3D = new Vector3(0, -133f, -1);
            rt.localScale = Vector3.one;
            return preObj;
        }

        public void ShowPreview(bool state, int itemId = -1, string name = null)
        {
            if (m_UILoader == null)
            {
                m_UILoader = ResLoader.Allocate("UI_UpgradePreviewLoader");
                Debug.Log("loaded init upgrade panel");
            }
            if (state)
            {
                // Hides all cached previews first, so only the requested one ends up active.
                HidePreview();
                GameObject preObj = InitPreviewObj(name);
                ShowSubElements("UpgradePanel_Preview");
            }
            else
            {
                // Clearing destroys every instance, empties the cache and releases the loader's
                // resources, so the next preview loads and instantiates again.
                foreach (var item in m_PreviewObjs.Values)
                {
                    Destroy(item);
                }
                m_PreviewObjs.Clear();
                m_UILoader.ReleaseAllRes();
                HideSubElements("UpgradePanel_Preview");
            }
            // The id is stored before the event is sent, so listeners reading nPreviewingId see
            // the new value.
            m_OnPreviewId = itemId;
            TSingleton<EventSystem>.S.Send(SydaTia.Game.EventID.OnUpgradePreview);
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        public void OnClickCloseBtn()
        {
            // The toggle is switched off and then forgotten, so a second close does not touch it
            // again.
            HideSelfWithAnim();
            if (m_LastToggle != null)
            {
                m_LastToggle.isOn = false;
                m_LastToggle = null;
            }
        }
    }
}
