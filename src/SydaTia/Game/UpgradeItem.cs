/*
 * A list row for one upgrade entry. SetUpgradeHandler binds the row to an UpgradeHandler and its
 * row index, resets the row's visuals, and picks a ButtonUpdater from the handler's config.
 * UpdateUI then hands all further drawing to that updater. While enabled, the row redraws on
 * OnCoinsAdd and OnUpgradePreview events and passes confirm clicks to the handler.
 * SetMoneyIconState reads m_BtnRT, which only OnEnable assigns, so the row must have been enabled
 * before SetUpgradeHandler or SetMoneyIconState runs.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class UpgradeItem : UListItemView
    {
        public enum UpgradeButtonType
        {
            Normal,
            Upgrades,
            Ad,
        }
        public Image imgIcon;
        public Image imgMoney;
        public Image imgAd;
        public Button btnConfirm;
        public Text txtDesc;
        public Text txtUp;
        public Text txtLvl;
        public Text txtButton;
        public Image imgMask;
        public GameObject imgStarCon;
        public Image imgStar1;
        public Image imgStar2;
        public Image imgStar3;
        public Button btnOpenScene;

        protected UpgradeHandler m_Handler;
        protected ButtonUpdater  m_Updater;
        /// <summary>
        /// Stays -1 until SetUpgradeHandler stores the row index. OnClickUpgrade passes this value
        /// to the handler.
        /// </summary>
        protected int            m_ItemId = -1;
        protected RectTransform  m_BtnRT;
        /// <summary>
        /// Heights for txtDesc that SetDescSize chooses between: 83 when big is true, 60 otherwise.
        /// </summary>
        private float m_TxtSizeSmall = 60;
        private float m_TxtSizeBig = 83;

        public int ItemId
        {
            get { return m_ItemId; }
        }
        public string LvlText
        {
            set
            {
                txtLvl.text = value;
                // A null or empty value deactivates the level text's parent object. A non-empty
                // value shows it again.
                txtLvl.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(txtLvl.text));
            }
        }

        public void SetUpgradeHandler(AbstractPanel panel, UpgradeHandler handler, int index)
        {
            imgMask.gameObject.SetActive(false);
            imgStarCon.gameObject.SetActive(false);
            //特殊处理
            btnOpenScene.onClick.RemoveListener(ClickOpenScene);
            btnOpenScene.onClick.AddListener(ClickOpenScene);
            btnOpenScene.gameObject.SetActive(false);
            m_ItemId   = index;
            m_Handler  = handler;
            // The result may be null, and UpdateUI then does nothing.
            m_Updater  = ButtonUpdater.GetUpdater(handler.itemConf.buttonUpdater);
            imgIcon.sprite = panel.FindSprite(handler.itemConf.icon, true);
            // Clears the texts, the description height and the icons before the updater draws, so
            // no state is left over from the row's previous binding.
            LvlText        = string.Empty;
            txtUp.text     = string.Empty;
            SetDescSize(true);
            SetMoneyIconState(UpgradeButtonType.Normal);
            UpdateUI();
        }

        protected void UpdateUI()
        {
            if (m_Updater == null)
            {
                // With no updater, the row keeps the reset state from SetUpgradeHandler.
                return;
            }
            m_Updater.UpdateButtonUI(this, m_Handler);
        }

        protected virtual void OnEnable()
        {
            m_BtnRT = txtButton.GetComponent<RectTransform>();
            // These registrations are paired with the UnRegister calls in OnDisable, so inactive
            // rows stop redrawing on these events.
            TSingleton<EventSystem>.S.Register(SydaTia.Game.EventID.OnCoinsAdd,       OnOutSideChange);
            TSingleton<EventSystem>.S.Register(SydaTia.Game.EventID.OnUpgradePreview, OnOutSideChange);
            // The listener is added on every enable. OnDisable removes all listeners, so toggling
            // the row does not stack handlers, but that also removes any other listeners on
            // btnConfirm.
            btnConfirm.onClick.AddListener(OnClickUpgrade);
        }

        protected virtual void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(SydaTia.Game.EventID.OnCoinsAdd,       OnOutSideChange);
            TSingleton<EventSystem>.S.UnRegister(SydaTia.Game.EventID.OnUpgradePreview, OnOutSideChange);
            btnConfirm.onClick.RemoveAllListeners();
        }

        protected virtual void OnClickUpgrade()
        {
            if (m_Handler == null)
            {
                return;
            }
            // The handler acts on this row's index first, then the row redraws so it shows the
            // state after the upgrade.
            m_Handler.OnUpgradeClick(m_ItemId);
            UpdateUI();
        }

        /// <summary>
        /// The signature matches the EventSystem callback. The key and params are ignored, and
        /// every event just triggers a full redraw.
        /// </summary>
        private void OnOutSideChange(int key, params object[] param)
        {
            UpdateUI();
        }

        public void SetMoneyIconState(UpgradeButtonType type)
        {
            switch (type)
            {
                case UpgradeButtonType.Normal:
                // Any unlisted value falls into the Normal branch and hides both icons.
                default:
                    // Each image is null-checked, so a row without a money or ad image still
                    // works.
                    if (imgMoney != null)
                    {
                        imgMoney.gameObject.SetActive(false);
                    }
                    if (imgAd != null)
                    {
                        imgAd.gameObject.SetActive(false);
                    }
                    // Only the left x offset of the button text changes. The y offset is copied
                    // back as it was.
                    m_BtnRT.offsetMin = new Vector2(0, m_BtnRT.offsetMin.y);
                    break;
                case UpgradeButtonType.Upgrades:
                    if (imgMoney != null)
                    {
                        imgMoney.gameObject.SetActive(true);
                    }
                    if (imgAd != null)
                    {
                        imgAd.gameObject.SetActive(false);
                    }
                    // Moves the text's left edge 58 units in while an icon is shown. Normal sets
                    // it back to 0.
                    m_BtnRT.offsetMin = new Vector2(58, m_BtnRT.offsetMin.y);//58
                    break;
                case UpgradeButtonType.Ad:
                    if (imgMoney != null)
                    {
                        imgMoney.gameObject.SetActive(false);
                    }
                    if (imgAd != null)
                    {
                        imgAd.gameObject.SetActive(true);
                    }
                    m_BtnRT.offsetMin = new Vector2(58, m_BtnRT.offsetMin.y);//58
                    break;
            }
        }

        public void SetDescSize(bool big)
        {
            // Keeps the current width and replaces only the height.
            Vector2 tempSize = txtDesc.GetComponent<RectTransform>().sizeDelta;
            txtDesc.GetComponent<RectTransform>().sizeDelta = new Vector2(tempSize.x, big ? m_TxtSizeBig : m_TxtSizeSmall);
        }

        private void ClickOpenScene()
        {
            // Sends OpenBuildField first, then switches to the last group. With CurGroupCount 3
            // that is index 2. It then sends OnCowUnlock with the same index.
            TSingleton<EventSystem>.S.Send(SydaTia.Game.EventID.OpenBuildField);
            TSingleton<SydaTia.Game.FarmMgr>.S.SwitchGroup(TSingleton<SydaTia.Game.FarmMgr>.S.CurGroupCount - 1, true);
            TSingleton<EventSystem>.S.Send(SydaTia.Game.EventID.OnCowUnlock, TSingleton<SydaTia.Game.FarmMgr>.S.CurGroupCount - 1);
        }
    }
}
