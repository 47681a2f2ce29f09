/*
 * Drives the main in-game HUD panel: gold, milk capacity, the burst, dry and recover item counts,
 * the bottom toggles that open the upgrade panel in different modes, and the countdown image for a
 * leaving car. Unity calls Update each frame to mirror the current group's cow and the farm data
 * into the widgets and to start or stop the warning shakes on the warehouse and field buttons.
 * Event-system callbacks registered in OnUIInit push coin, cooldown, car and navigation changes;
 * BeforDestroy removes them. The item buttons spend a stored item when the count is above zero, or
 * else request a rewarded ad whose callback grants one item and re-runs the same button handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Ixberex;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class GamingPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Text m_TxtGold;

		[SerializeField]
		private Text m_TxtBurstNum;

		[SerializeField]
		private Text m_TxtDryNum;

		[SerializeField]
		private Text m_TxtRecoverNum;

		[SerializeField]
		private Text m_TxtTotalMilk;

		[SerializeField]
		private Image m_ImgBurst;

		[SerializeField]
		private Image m_ImgDry;

		[SerializeField]
		private Image m_ImgRecover;

		[SerializeField]
		private Toggle m_BtnUpgrade;

		[SerializeField]
		private Toggle m_BtnBuild;

		[SerializeField]
		private Toggle m_BtnField;

		[SerializeField]
		private Toggle m_BtnWarehouse;

		[SerializeField]
		private Toggle m_BtnStore;

		[SerializeField]
		private Image m_ImgWarnHouse;

		[SerializeField]
		private Image m_ImgWarnField;

		[SerializeField]
		private Image m_ImgGuideArrow;

		[SerializeField]
		private Image m_ImgAdShow;

		[SerializeField]
		private Button m_BtnSpeedUp;

		[SerializeField]
		private Button m_BtnRecover;

		[SerializeField]
		private Button m_BtnDisinsection;

		[SerializeField]
		private Button m_BtnToEmpty;

		[SerializeField]
		private Button m_BtnSettings;

		[SerializeField]
		private Button m_btnHelp;

		[SerializeField]
		private Slider m_MilkCapacitySlider;

		[SerializeField]
		private Button m_BtnFastPick;

		[SerializeField]
		private CowPickBar m_PickGroup;

		[SerializeField]
		private HideCarCtrller m_CarCtrller;

		/// <summary>
		/// True while the pick bar sub-element is shown; OnClickFastPick flips it on every call.
		/// </summary>
		private bool m_PickBarActive;

		/// <summary>
		/// Mode of the bottom toggle that last opened the upgrade panel; it goes back to None
		/// whenever any of those toggles turns off, and LateUpdate uses that to close the popup.
		/// </summary>
		private GamingPanel.UpgradeBtnGroupType m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;

		/// <summary>
		/// Mirrors the last OnBottomPanelUp argument: true while the upgrade panel has the bottom
		/// area raised.
		/// </summary>
		private bool m_UpgradeState;

		/// <summary>
		/// Guards keep CheckEquipLevel and CheckCowUnlock from starting a new shake tween every
		/// frame while the same condition still holds.
		/// </summary>
		private bool m_IsShaking_BtnHouse;

		private bool m_IsShaking_BtnField;

		/// <summary>
		/// Slider position captured in OnOpen; ShakeBar snaps back to it so repeated shakes do not
		/// drift.
		/// </summary>
		private Vector3 m_MilkSliderInitPos;

		/// <summary>
		/// One countdown controller per group index, created on the first ShowCarLeaveImg for that
		/// group and reused after that.
		/// </summary>
		private Dictionary<int, CarTimeController> m_CtcList = new Dictionary<int, CarTimeController>();

		private int m_TimerInt;

		public GamingPanel.UpgradeBtnGroupType getLastBtnType
		{
			get
			{
				return this.m_LastBtnType;
			}
		}

		/// <summary>
		/// Wires every button and toggle to its handler and subscribes to game events; BeforDestroy
		/// undoes each subscription, so any event added here needs a matching UnRegister there.
		/// </summary>
		protected override void OnUIInit()
		{
			base.OnUIInit();
			this.m_PickBarActive = false;
			this.m_BtnUpgrade.onValueChanged.AddListener(new UnityAction<bool>(this.OnUpgradeToggle));
			this.m_BtnBuild.onValueChanged.AddListener(new UnityAction<bool>(this.OnBuildToggle));
			this.m_BtnField.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickField));
			this.m_BtnWarehouse.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickWarehouse));
			this.m_BtnStore.onValueChanged.AddListener(new UnityAction<bool>(this.OnClickStore));
			this.m_BtnSpeedUp.onClick.AddListener(new UnityAction(this.OnClickSpeedUp));
			this.m_BtnRecover.onClick.AddListener(new UnityAction(this.OnClickRecover));
			this.m_BtnDisinsection.onClick.AddListener(new UnityAction(this.OnClickDisInsection));
			this.m_BtnToEmpty.onClick.AddListener(new UnityAction(this.OnClickToEmpty));
			this.m_BtnSettings.onClick.AddListener(new UnityAction(this.OnClickSettings));
			this.m_BtnFastPick.onClick.AddListener(new UnityAction(this.OnClickFastPick));
			this.m_btnHelp.onClick.AddListener(new UnityAction(this.OnClickHelp));
			this.m_PickGroup.OnInit(this);
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.OnCoinsAdd, new OnEvent(this.UpdateMoney));
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.MilkBurstCd, new OnEvent(this.SetBurstCd));
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.ShowCarLeaveImg, new OnEvent(this.ShowCarLeaveImg));
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.OnGroupSwitch, new OnEvent(this.CheckCarTimeShow));
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.OpenCowField, new OnEvent(this.OpenCowField));
			TSingleton<Ixberex.EventSystem>.S.Register<EventID>(EventID.OpenBuildField, new OnEvent(this.OpenBuildField));
		}

		/// <summary>
		/// Order matters: the slider's resting position is read here, before any ShakeBar call can
		/// move it.
		/// </summary>
		protected override void OnOpen()
		{
			base.OnOpen();
			// An empty args array shows the balance without the scale bump.
			this.UpdateMoney(0, new object[0]);
			// The first open flips the bar from hidden to shown; each later open flips it again
			// from whatever state it was left in.
			this.OnClickFastPick();
			this.RotateAdIcon();
			this.InitSkillTxt();
			this.m_MilkSliderInitPos = this.m_MilkCapacitySlider.transform.localPosition;
		}

		/// <summary>
		/// Setting isOn fires onValueChanged when the value changes, so OnClickField(false) sets
		/// the mode to None and LateUpdate then closes the popup.
		/// </summary>
		public void ResetButtonToggle()
		{
			this.m_BtnField.isOn = false;
		}

		/// <summary>
		/// Everything below reads the current group's cow, so it runs only when that group reports
		/// it is loaded.
		/// </summary>
		private void Update()
		{
			if (TSingleton<FarmMgr>.S.CurGroup.IsGroupLoaded())
			{
				this.m_MilkCapacitySlider.value = TSingleton<FarmMgr>.S.CurGroup.cow.milkLeftPerc;
				// Current and Capacity are cast to long and then to BigInteger so they go through
				// the same big-number formatter as gold.
				this.m_TxtTotalMilk.text = string.Format("{0}/{1}", StringHelper.FormatBigMoney((BigInteger)(long)TSingleton<FarmMgr>.S.CurGroup.cow.Current), StringHelper.FormatBigMoney((BigInteger)(long)TSingleton<FarmMgr>.S.CurGroup.cow.Capacity));
				this.CheckItemTxt();
				this.CheckEquipLevel();
				this.CheckCowUnlock();
			}
		}

		/// <summary>
		/// Three states: condition true and not shaking starts a 2 s vertical shake, and the
		/// warning image appears only when it completes; condition false while shaking kills the
		/// tween and hides the warning; condition false while idle just keeps the warning hidden.
		/// </summary>
		private void CheckEquipLevel()
		{
			if (!this.m_IsShaking_BtnHouse && DataClassHandler<GameData>.data.farmData.CheckEpLevelAll())
			{
				// DOShakePosition arguments: duration 2 s, strength 10 on Y only, vibrato 10,
				// randomness 90.
				this.m_BtnWarehouse.transform.DOShakePosition(2f, new Vector3(0f, 10f, 0f), 10, 90f, false).SetEase(Ease.InQuad).OnComplete(delegate
				{
					this.m_ImgWarnHouse.gameObject.SetActive(true);
				});
				this.m_IsShaking_BtnHouse = true;
				return;
			}
			if (this.m_IsShaking_BtnHouse && !DataClassHandler<GameData>.data.farmData.CheckEpLevelAll())
			{
				this.m_BtnWarehouse.transform.DOKill(false);
				this.m_IsShaking_BtnHouse = false;
				this.m_ImgWarnHouse.gameObject.SetActive(false);
				return;
			}
			if (!DataClassHandler<GameData>.data.farmData.CheckEpLevelAll())
			{
				this.m_ImgWarnHouse.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Index Count - 1 is the highest group the player has; when all of its scene items are
		/// built, the field button shakes and then shows its warning.
		/// </summary>
		private void CheckCowUnlock()
		{
			bool lastGroupBuilt = TSingleton<FarmMgr>.S.GetGroup(DataClassHandler<GameData>.data.farmData.milkingGroupLvls.Count - 1) != null && TSingleton<FarmMgr>.S.GetGroup(DataClassHandler<GameData>.data.farmData.milkingGroupLvls.Count - 1).IsSceneItemsAllBuit();
			if (lastGroupBuilt && !this.m_IsShaking_BtnField)
			{
				this.m_BtnField.transform.DOShakePosition(2f, new Vector3(0f, 10f, 0f), 10, 90f, false).SetEase(Ease.InQuad).OnComplete(delegate
				{
					this.m_ImgWarnField.gameObject.SetActive(true);
				});
				this.m_IsShaking_BtnField = true;
			}
			else if (this.m_IsShaking_BtnField && !lastGroupBuilt)
			{
				this.m_BtnField.transform.DOKill(false);
				this.m_IsShaking_BtnField = false;
				this.m_ImgWarnField.gameObject.SetActive(false);
			}
			// This block runs after the start or stop above, so in any frame where the group count
			// has reached the cow table's count, the field shake and warning end up off.
			if (DataClassHandler<GameData>.data.farmData.milkingGroupLvls.Count >= TDCowsTable.count)
			{
				this.m_BtnField.transform.DOKill(false);
				this.m_IsShaking_BtnField = false;
				this.m_ImgWarnField.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Runs after the toggle callbacks of the frame: a raised bottom panel with no active mode
		/// means the user turned a toggle off, so the popup is closed.
		/// </summary>
		private void LateUpdate()
		{
			if (this.m_UpgradeState && this.m_LastBtnType == GamingPanel.UpgradeBtnGroupType.None)
			{
				this.ClosePopUpList();
			}
		}

		/// <summary>
		/// Called on group switch; shows the car image only if the new group's controller is still
		/// counting and belongs to that group, and fills in its remaining time at once so the label
		/// does not wait for the next tick.
		/// </summary>
		private void CheckCarTimeShow(int key, params object[] param)
		{
			if (this.m_CtcList.ContainsKey(TSingleton<FarmMgr>.S.CurGroupIndex))
			{
				CarTimeController carTimeController = this.m_CtcList[TSingleton<FarmMgr>.S.CurGroupIndex];
				bool running = carTimeController.TimerRunning && carTimeController.GroupId == TSingleton<FarmMgr>.S.CurGroupIndex;
				this.SetCarImgState(running);
				if (running)
				{
					this.SetCarImgTime(carTimeController.TimeCounter);
					return;
				}
			}
			else
			{
				this.SetCarImgState(false);
			}
		}

		/// <summary>
		/// args[0], when present, must be a boxed bool; true plays a 0.1 s scale to 1.3 and back on
		/// the gold text.
		/// </summary>
		private void UpdateMoney(int key, params object[] args)
		{
			this.m_TxtGold.text = string.Format("{0}", StringHelper.FormatBigMoney(PlayerInfoMgr.playerCoins));
			if (args.Length > 0 && (bool)args[0])
			{
				// Killing tweens and resetting scale first keeps fast coin events from stacking
				// bumps that would leave the text enlarged.
				this.m_TxtGold.transform.DOKill(false);
				this.m_TxtGold.transform.localScale = Vector3.one;
				this.m_TxtGold.transform.DOScale(Vector3.one * 1.3f, 0.1f).OnComplete(delegate
				{
					this.m_TxtGold.transform.DOScale(Vector3.one, 0.1f);
				});
			}
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.BuildGuide);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		protected override void BeforDestroy()
		{
			base.BeforDestroy();
			this.m_PickGroup.BeforeDestroy();
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.OnCoinsAdd, new OnEvent(this.UpdateMoney));
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.MilkBurstCd, new OnEvent(this.SetBurstCd));
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.ShowCarLeaveImg, new OnEvent(this.ShowCarLeaveImg));
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.OnGroupSwitch, new OnEvent(this.CheckCarTimeShow));
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.OpenCowField, new OnEvent(this.OpenCowField));
			TSingleton<Ixberex.EventSystem>.S.UnRegister<EventID>(EventID.OpenBuildField, new OnEvent(this.OpenBuildField));
		}

		/// <summary>
		/// Hides the upgrade panel with its animation if UIMgr finds it, then restores the HUD and
		/// camera whether or not it was found.
		/// </summary>
		public void ClosePopUpList()
		{
			AbstractPanel abstractPanel = TMonoSingleton<UIMgr>.S.FindPanel<UIID>(UIID.UpgradePanel);
			if (abstractPanel != null)
			{
				(abstractPanel as AbstractAnimPanel).HideSelfWithAnim();
			}
			this.OnBottomPanelUp(false);
		}

		/// <summary>
		/// The four toggle handlers below follow one pattern: on, record the mode, open the upgrade
		/// panel with the toggle, the mode as an int and a title, and raise the bottom area; off,
		/// reset the mode to None.
		/// </summary>
		private void OnUpgradeToggle(bool on)
		{
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.GuidHandHide);
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (on)
			{
				this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.MilkingUpgrades;
				// The title is looked up with the enum member's name as the language key, so
				// renaming a member changes which text is shown.
				base.OpenDependPanel<UIID>(UIID.UpgradePanel, -10, new object[]
				{
					this.m_BtnUpgrade,
					(int)this.m_LastBtnType,
					TDLanguageTable.Get(this.m_LastBtnType.ToString())
				});
				this.OnBottomPanelUp(true);
				return;
			}
			this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;
		}

		private void OnBuildToggle(bool on)
		{
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.GuidHandHide);
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (on)
			{
				this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.SceneItems;
				base.OpenDependPanel<UIID>(UIID.UpgradePanel, -10, new object[]
				{
					this.m_BtnBuild,
					(int)this.m_LastBtnType,
					TDLanguageTable.Get(this.m_LastBtnType.ToString())
				});
				this.OnBottomPanelUp(true);
				return;
			}
			this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;
		}

		private void OnClickField(bool on)
		{
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.GuidHandHide);
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (on)
			{
				this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.CowChoose;
				base.OpenDependPanel<UIID>(UIID.UpgradePanel, -10, new object[]
				{
					this.m_BtnField,
					(int)this.m_LastBtnType,
					TDLanguageTable.Get(this.m_LastBtnType.ToString())
				});
				this.OnBottomPanelUp(true);
				return;
			}
			this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;
		}

		private void OnClickWarehouse(bool on)
		{
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.GuidHandHide);
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (on)
			{
				this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.Incentives;
				base.OpenDependPanel<UIID>(UIID.UpgradePanel, -10, new object[]
				{
					this.m_BtnWarehouse,
					(int)this.m_LastBtnType,
					TDLanguageTable.Get(this.m_LastBtnType.ToString())
				});
				this.OnBottomPanelUp(true);
				return;
			}
			this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;
		}

		private void OnClickStore(bool on)
		{
			TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.GuidHandHide);
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (on)
			{
				this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.Shopping;
				base.OpenDependPanel<UIID>(UIID.UpgradePanel, -10, new object[]
				{
					this.m_BtnStore,
					(int)this.m_LastBtnType,
					TDLanguageTable.Get(this.m_LastBtnType.ToString())
				});
				this.OnBottomPanelUp(true);
				return;
			}
			this.m_LastBtnType = GamingPanel.UpgradeBtnGroupType.None;
		}

		/// <summary>
		/// A button in cooldown ignores the click. With items in stock, the burst is used only when
		/// the cow is Resting; in any other state the click does nothing. With no items, it
		/// requests the rewarded ad.
		/// </summary>
		private void OnClickSpeedUp()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			BtnCDCtrller component = this.m_BtnSpeedUp.GetComponent<BtnCDCtrller>();
			if (component != null && component.IsBtnInCD)
			{
				return;
			}
			if (DataClassHandler<GameData>.data.farmData.burstNum > 0)
			{
				if (TSingleton<FarmMgr>.S.CurGroup.cow.cowState == CowStateEnum.Resting)
				{
					TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "UseBurstItem");
					TSingleton<FarmEvtMgr>.S.CheckEvt(TSingleton<FarmMgr>.S.CurGroupIndex, FarmEvtType.MilkBurst);
					// This only bumps and refreshes the count label; this method does not change
					// burstNum itself.
					this.UpdateBurst();
					return;
				}
			}
			else
			{
				UnityExtensions.ClickRewardBonus("Bonus_BurstMilk", new AdDisplayer.AdDisplayerBuilder.AdShowResultDelegate(this.OnShowAdCallBack));
			}
		}

		private void OnClickDisInsection()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CleanerClicked", "0");
			TSingleton<FarmEvtMgr>.S.CheckEvt(TSingleton<FarmMgr>.S.CurGroupIndex, FarmEvtType.Bugs);
		}

		/// <summary>
		/// With a drier item the current cow is dried and the label refreshed; with none, the
		/// rewarded ad is requested, and its callback adds one item and calls this method again.
		/// </summary>
		private void OnClickToEmpty()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (DataClassHandler<GameData>.data.farmData.drierNum > 0)
			{
				TSingleton<FarmMgr>.S.DryCurrentCow();
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "UseDrierItem");
				this.UpdateDryMilk();
				return;
			}
			UnityExtensions.ClickRewardBonus("Bonus_DryMilk", new AdDisplayer.AdDisplayerBuilder.AdShowResultDelegate(this.OnShowAdCallBack));
		}

		private void OnClickRecover()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			if (DataClassHandler<GameData>.data.farmData.recoverNum > 0)
			{
				TSingleton<FarmMgr>.S.RecoverCurrentCow();
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("UseItem", "UseRecoverItem");
				this.UpdateRecover();
				return;
			}
			UnityExtensions.ClickRewardBonus("Bonus_Recover", new AdDisplayer.AdDisplayerBuilder.AdShowResultDelegate(this.OnShowAdCallBack));
		}

		private void OnClickSettings()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.SettingPanel, new object[0]);
		}

		/// <summary>
		/// Shows or hides the pick bar and flips the guide arrow horizontally (X scale -1 while
		/// shown), killing its running tween first so quick taps do not fight.
		/// </summary>
		private void OnClickFastPick()
		{
			if (!this.m_PickBarActive)
			{
				base.ShowSubElements("GamingPanel_PickBar", null);
				this.m_PickBarActive = true;
				this.m_ImgGuideArrow.transform.DOKill(false);
				this.m_ImgGuideArrow.transform.DOScale(new Vector3(-1f, 1f, 1f), 0.2f);
				return;
			}
			base.HideSubElements("GamingPanel_PickBar", null);
			this.m_PickBarActive = false;
			this.m_ImgGuideArrow.transform.DOKill(false);
			this.m_ImgGuideArrow.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
		}

		protected override void OnPanelShowBegin()
		{
			base.OnPanelShowBegin();
			base.ShowSubElements("GamingPanel_FloatGroup", null);
			this.m_CarCtrller.SetState(true);
		}

		/// <summary>
		/// true hides the float group and car controller and moves the camera to Y -1.3; false
		/// shows them and moves it back to Y 0, both over 0.3 s.
		/// </summary>
		public void OnBottomPanelUp(bool state)
		{
			this.m_UpgradeState = state;
			if (!state)
			{
				base.ShowSubElements("GamingPanel_FloatGroup", null);
				this.m_CarCtrller.SetState(true);
				TMonoSingleton<CameraControl>.S.transform.DOMoveY(0f, 0.3f, false).SetEase(Ease.InOutExpo);
				return;
			}
			base.HideSubElements("GamingPanel_FloatGroup", null);
			this.m_CarCtrller.SetState(false);
			TMonoSingleton<CameraControl>.S.transform.DOMoveY(-1.3f, 0.3f, false).SetEase(Ease.InOutExpo);
		}

		/// <summary>
		/// 0.2 s shake with strength 5 and vibrato 20; on completion it snaps back to the position
		/// saved in OnOpen.
		/// </summary>
		public void ShakeBar()
		{
			this.m_MilkCapacitySlider.transform.DOShakePosition(0.2f, 5f, 20, 90f, false).OnComplete(delegate
			{
				this.m_MilkCapacitySlider.transform.localPosition = this.m_MilkSliderInitPos;
			});
		}

		/// <summary>
		/// Both params are unboxed straight to int, so senders must pass boxed ints in this order.
		/// </summary>
		private void SetBurstCd(int key, params object[] param)
		{
			this.m_BtnSpeedUp.GetComponent<BtnCDCtrller>().SetCd((int)param[0], (int)param[1]);
		}

		private void OnClickHelp()
		{
			TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound, false, null, -1);
			TMonoSingleton<UIMgr>.S.OpenPanel<UIID>(UIID.HelpPanel, new object[0]);
		}

		/// <summary>
		/// Only a shown and rewarded ad counts. Each known reward ID adds one item and replays its
		/// button handler, which then spends that item; for burst, the replay can stop at the
		/// cooldown or Resting checks and leave the item in stock. Unknown IDs still send
		/// OnViewBonusAd and the analytics event.
		/// </summary>
		private void OnShowAdCallBack(bool isShowSuccess, bool isRewardSuccess, string rewardID)
		{
			if (isShowSuccess && isRewardSuccess)
			{
				TSingleton<Ixberex.EventSystem>.S.Send<EventID>(EventID.OnViewBonusAd);
				switch (rewardID)
				{
				case "Bonus_BurstMilk":
					DataClassHandler<GameData>.data.farmData.AddBurstNum(1);
					this.OnClickSpeedUp();
					break;
				case "Bonus_DryMilk":
					DataClassHandler<GameData>.data.farmData.AddDrierNum(1);
					this.OnClickToEmpty();
					break;
				case "Bonus_Recover":
					DataClassHandler<GameData>.data.farmData.AddRecoverNum(1);
					this.OnClickRecover();
					break;
				}
				TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BonusSuccGet", rewardID);
			}
		}

		private void ShowCarLeaveImg(int key, params object[] param)
		{
			// Values are parsed from ToString, so the group id and time in seconds may be sent as
			// numbers or strings; a non-numeric value throws here.
			int groupId = int.Parse(param[0].ToString());
			float time = float.Parse(param[1].ToString());
			CarTimeController carTimeController = null;
			if (this.m_CtcList.ContainsKey(groupId))
			{
				carTimeController = this.m_CtcList[groupId];
			}
			else
			{
				carTimeController = new CarTimeController();
				carTimeController.GroupId = groupId;
				this.m_CtcList.Add(groupId, carTimeController);
			}
			// A repeat event for the same group restarts that group's controller with the new
			// time; ticks write the shared time label and finishing hides the car image.
			carTimeController.StartCount(time, new Action<float>(this.SetCarImgTime), delegate
			{
				this.SetCarImgState(false);
			});
			// The image is shown only if the event's group is on screen; other groups count down
			// in the background until CheckCarTimeShow picks them up.
			if (TSingleton<FarmMgr>.S.CurGroupIndex == groupId)
			{
				this.SetCarImgState(true);
				this.SetCarImgTime(time);
			}
		}

		private void SetCarImgTime(float time)
		{
			// One decimal plus "s", for example 12.34 becomes "12.3s".
			this.m_CarCtrller.txtTime.text = string.Format("{0}s", time.ToString("f1"));
		}

		private void SetCarImgState(bool state)
		{
			if (!state)
			{
				base.HideSubElements("GamingPanel_CarImg", null);
				return;
			}
			base.ShowSubElements("GamingPanel_CarImg", null);
		}

		/// <summary>
		/// Each item shows its count while it is above zero and its ad icon at zero, so the icon
		/// marks that the next tap starts an ad.
		/// </summary>
		private void CheckItemTxt()
		{
			this.SwitchAdTxt(this.m_ImgBurst.transform, this.m_TxtBurstNum.transform, DataClassHandler<GameData>.data.farmData.burstNum > 0);
			this.SwitchAdTxt(this.m_ImgDry.transform, this.m_TxtDryNum.transform, DataClassHandler<GameData>.data.farmData.drierNum > 0);
			this.SwitchAdTxt(this.m_ImgRecover.transform, this.m_TxtRecoverNum.transform, DataClassHandler<GameData>.data.farmData.recoverNum > 0);
		}

		private void SwitchAdTxt(Transform adImg, Transform numTxt, bool isShow = true)
		{
			adImg.gameObject.SetActive(!isShow);
			numTxt.gameObject.SetActive(isShow);
		}

		/// <summary>
		/// Each ad icon swings to 20 degrees on Z over 1 s and back, looping with no end.
		/// </summary>
		private void RotateAdIcon()
		{
			this.m_ImgBurst.transform.DORotate(new Vector3(0f, 0f, 20f), 1f, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo);
			this.m_ImgDry.transform.DORotate(new Vector3(0f, 0f, 20f), 1f, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo);
			this.m_ImgRecover.transform.DORotate(new Vector3(0f, 0f, 20f), 1f, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo);
		}

		/// <summary>
		/// Opens the upgrade panel in cow-choose mode from an event and shows the field toggle as
		/// selected.
		/// </summary>
		private void OpenCowField(int key, params object[] obj)
		{
			this.m_BtnField.isOn = true;
			this.OnClickField(true);
		}

		private void OpenBuildField(int key, params object[] obj)
		{
			this.m_BtnBuild.isOn = true;
			this.OnBuildToggle(true);
		}

		/// <summary>
		/// Chain: scale the popup from 0 to 1 over 0.4 s; at its start a 0.5 s full spin begins;
		/// after the spin it moves to the matching item icon over 0.3 s while fading out, then
		/// calls that item's label refresh. An unmatched name leaves the target at the panel origin
		/// and runs no refresh.
		/// </summary>
		public void ShowAdEffect(int num, string name)
		{
			Vector3 targetPos = new Vector3(0f, 0f, 0f);
			TweenCallback anim = null;
			switch (name)
			{
			case "Bonus_BurstMilk":
				// InverseTransformPoint turns the icon's world position into this panel's local
				// space, which DOLocalMove then uses as its target.
				targetPos = base.transform.InverseTransformPoint(this.m_ImgBurst.transform.position);
				anim = new TweenCallback(this.UpdateBurst);
				this.m_ImgAdShow.overrideSprite = FindSprite("UI-1-pennai", true);
				break;
			case "Bonus_DryMilk":
				targetPos = base.transform.InverseTransformPoint(this.m_ImgDry.transform.position);
				anim = new TweenCallback(this.UpdateDryMilk);
				this.m_ImgAdShow.overrideSprite = FindSprite("UI-1-pennaiqi", true);
				break;
			case "Bonus_Recover":
				targetPos = base.transform.InverseTransformPoint(this.m_ImgRecover.transform.position);
				anim = new TweenCallback(this.UpdateRecover);
				this.m_ImgAdShow.overrideSprite = FindSprite("UI-huiman", true);
				break;
			}
			this.m_ImgAdShow.transform.localPosition = Vector3.zero;
			this.m_ImgAdShow.transform.localScale = Vector3.zero;
			// Restores full alpha, because the previous run ended with a fade to 0.
			this.m_ImgAdShow.color = Color.white;
			this.m_ImgAdShow.transform.DOScale(new Vector3(1f, 1f, 1f), 0.4f).OnStart(delegate
			{
				this.m_ImgAdShow.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.FastBeyond360).OnComplete(delegate
				{
					this.m_ImgAdShow.transform.DOLocalMove(targetPos, 0.3f, false).OnStart(delegate
					{
						this.m_ImgAdShow.DOFade(0f, 0.3f);
					}).OnComplete(anim);
				});
			});
		}

		/// <summary>
		/// The label grows to 1.7x over 0.1 s, takes the new count at the peak, then shrinks back;
		/// the two methods below do the same for their items.
		/// </summary>
		private void UpdateBurst()
		{
			this.m_TxtBurstNum.transform.localScale = Vector3.one;
			this.m_TxtBurstNum.transform.DOScale(Vector3.one * 1.7f, 0.1f).OnComplete(delegate
			{
				this.m_TxtBurstNum.text = DataClassHandler<GameData>.data.farmData.burstNum.ToString();
				this.m_TxtBurstNum.transform.DOScale(Vector3.one, 0.1f);
			});
		}

		private void UpdateDryMilk()
		{
			this.m_TxtDryNum.transform.localScale = Vector3.one;
			this.m_TxtDryNum.transform.DOScale(Vector3.one * 1.7f, 0.1f).OnComplete(delegate
			{
				this.m_TxtDryNum.text = DataClassHandler<GameData>.data.farmData.drierNum.ToString();
				this.m_TxtDryNum.transform.DOScale(Vector3.one, 0.1f);
			});
		}

		private void UpdateRecover()
		{
			this.m_TxtRecoverNum.transform.localScale = Vector3.one;
			this.m_TxtRecoverNum.transform.DOScale(Vector3.one * 1.7f, 0.1f).OnComplete(delegate
			{
				this.m_TxtRecoverNum.text = DataClassHandler<GameData>.data.farmData.recoverNum.ToString();
				this.m_TxtRecoverNum.transform.DOScale(Vector3.one, 0.1f);
			});
		}

		private void InitSkillTxt()
		{
			this.m_TxtBurstNum.text = DataClassHandler<GameData>.data.farmData.burstNum.ToString();
			this.m_TxtDryNum.text = DataClassHandler<GameData>.data.farmData.drierNum.ToString();
			this.m_TxtRecoverNum.text = DataClassHandler<GameData>.data.farmData.recoverNum.ToString();
		}

		/// <summary>
		/// Members keep their default order, and the int value is what the upgrade panel receives,
		/// from MilkingUpgrades as 0 to None as 5; reordering changes what it gets.
		/// </summary>
		public enum UpgradeBtnGroupType
		{
			MilkingUpgrades,
			SceneItems,
			CowChoose,
			Incentives,
			Shopping,
			None
		}
	}
}
