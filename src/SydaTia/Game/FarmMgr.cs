/*
 * Owns the farm's milking groups. It builds them from saved farm data, shows one at a time, ticks
 * them, and turns EasyTouch gestures into actions on the current group. Initialize must run first:
 * it reads the farm data, creates the groups, spawns a swipe trail and subscribes the touch
 * handlers, which Destroy unsubscribes. Tick waits until every group reports loaded, then closes
 * the logo panel, starts the music and enables clicks. Groups are indexed in creation order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using HedgehogTeam.EasyTouch;
using DG.Tweening;

namespace SydaTia.Game {
	public class FarmMgr : TSingleton<FarmMgr> {
		private int m_CurGroupIndex = 0;
		/// <summary>
		/// Index of the next group to create. After n groups are created it equals n, so the newest
		/// group is n - 1.
		/// </summary>
		private int m_GroupIndex = 0;
		/// <summary>
		/// Hidden groups are parked at this position, and the shown group is moved to the origin.
		/// </summary>
		private Vector3 m_HidePose = new Vector3 (0, 13.34f, 0);
		private List<MilkingGroup> m_MilkingGroups = new List<MilkingGroup> ();
		private List<GameObject> m_GroundMoneys = new List<GameObject> ();
		private FarmData m_FarmData;
		private ResLoader m_GroupLoader;
		private bool m_Inited = false;

		public int CurGroupIndex {
			get { return m_CurGroupIndex; }
		}

		public MilkingGroup CurGroup {
			get { return m_MilkingGroups [m_CurGroupIndex]; }
		}

		public int CurGroupCount {
			get { return m_MilkingGroups.Count; }
		}

		public List<GameObject> GroupMoneys {
			get { return m_GroundMoneys; }
		}

		private bool m_FarmLoaded = false;
		public void Initialize () {
			m_FarmLoaded = false;
			m_CurGroupIndex = m_GroupIndex = 0;
			m_FarmData = DataClassHandler<GameData>.data.farmData;

			InitGroups ();

			// The loader is created inside InitGroups, so this load has to come after that call.
			var trail = m_GroupLoader.LoadSync ("trail");
			var trailObj = GameObject.Instantiate (trail, TMonoSingleton<GameplayMgr>.S.trsRootEntity) as GameObject;
			m_TrailTrs = trailObj;

			EasyTouch.On_TouchStart += OnTouchStart;
			EasyTouch.On_TouchDown += OnTouchDown;
			EasyTouch.On_TouchUp += OnTouchUp;
			EasyTouch.On_Swipe += OnSwipe;
		}

		public void Destroy () {
			EasyTouch.On_TouchStart -= OnTouchStart;
			EasyTouch.On_TouchDown -= OnTouchDown;
			EasyTouch.On_TouchUp -= OnTouchUp;
			EasyTouch.On_Swipe -= OnSwipe;

			m_MilkingGroups.ForEach (p => {
				if (p.gameObject != null) {
					GameObject.Destroy (p.gameObject);
				}
			});

			m_MilkingGroups.Clear ();
		}


		public void Tick (float deltaTime) {
			if (m_Inited) {
				if (!m_FarmLoaded) {
					// Assumes all groups are loaded, then resets the flag at the first group that
					// is not. Once it stays true this block never runs again.
					m_FarmLoaded = true;
					for (int i = 0; i < m_MilkingGroups.Count; i++) {
						if (!m_MilkingGroups[i].IsGroupLoaded()) {
							m_FarmLoaded = false;
							break;
						}
					}
					if (m_FarmLoaded) {
						//结束加载界面
						TMonoSingleton<UIMgr>.S.ClosePanelAsUIID<UIID>(UIID.LogoPanel);
						var auId = TMonoSingleton<AudioMgr>.S.PlayBg(TDConstTable.QueryString(ConstType.BGM_MAIN, string.Empty), true);
						TMonoSingleton<AudioMgr>.S.SetVolume(auId, 0.8f);
						m_ClickEnabled = true;
					}
				}
				else {
					// Groups are ticked only on frames after the one that found loading complete.
					m_MilkingGroups.ForEach(p => p.Tick(deltaTime));
				}
			}
		}

		public MilkingGroup GetGroup (int id) {
			// Bounds check on the upper end only. With three groups, GetGroup(3) returns null.
			if (m_MilkingGroups.Count > id) {
				return m_MilkingGroups[id];
			} else {
				return null;
			}
		}

		public void InitGroups () {
			if (m_GroupLoader == null) {
				m_GroupLoader = ResLoader.Allocate ("MilkingGroupLoader");
			}
			GameObjectPoolMgr.S.AddPool ("bucket_pool", m_GroupLoader.LoadSync ("milkBucket") as GameObject, 100, 10);

			TSingleton<MoneyManager>.S.Init (m_GroupLoader);

			var groupMapData = m_FarmData.GetMap ();
			// An empty saved map means first play, so one default group is made. Otherwise one
			// group is made per entry in milkingGroupLvls.
			if (groupMapData.Count == 0) {
				Log.i ("first time play");
				CreateNewGroup ();
			} else {
				m_FarmData.milkingGroupLvls.ForEach (p => {
					CreateNewGroup (p);
				});
			}
			m_Switching = false;
			// Hides every group, then shows the newest one. Three saved groups give m_GroupIndex 3
			// and show group 2. Switching to group 0 while current is 0 only moves it to the
			// origin.
			HideAllGroup ();
			SwitchGroup (m_GroupIndex - 1);
			m_Inited = true;
		}

		// 创建新挤奶区域（初始）
		public void CreateNewGroup () {
			// Creates save data for the group at the next index.
			var data = DataClassHandler<GameData>.data.farmData.InitGroupData (m_GroupIndex);
			CreateNewGroup (data);
			//查看刚解锁的组是否应该移动镜头位置到中间
			SwitchGroup (m_GroupIndex - 1, m_Inited);
		}

		//创建新挤奶区域（通过存储的数据创建多个挤奶区域）
		void CreateNewGroup (MilkingGroupData data) {
			// The prefab name comes from the index, so the third group loads "MilkingGroup2".
			var groupRaw = m_GroupLoader.LoadSync ("MilkingGroup" + m_GroupIndex);
			var groupObj = GameObject.Instantiate (groupRaw, TMonoSingleton<GameplayMgr>.S.trsRootEntity) as GameObject;
			var group = groupObj.GetComponent<MilkingGroup> ();
			m_MilkingGroups.Add (group);
			group.Initialize (m_GroupIndex, m_GroupLoader, data);
			group.LoadEntityRes ();
			group.StartLogic ();
			// The group starts parked off-screen, and SwitchGroup brings it into view.
			groupObj.SetPos (m_HidePose);
			// The index is increased only after Initialize has received the group's own index.
			m_GroupIndex++;
		}

		#region EasyTouch
		/// <summary>
		/// Stays false until Tick finds every group loaded. It blocks OnTouchStart and OnTouchDown
		/// until then.
		/// </summary>
		bool m_ClickEnabled = false;

		public void OnTouchStart (Gesture ges) {
			if (ges.isOverGui) {
				return;
			}
			if (m_ClickEnabled) {
				// Spawns the click effect at the touch point, using minus the camera's z as depth.
				// It then casts one ray from the gameplay camera to test for a mosquito and for
				// the cow.
				TMonoSingleton<EffectContol>.S.PlayEffect (ges.GetTouchToWorldPoint (-TMonoSingleton<CameraControl>.S.transform.position.z), "Eff_Click");//播放点击效果
				var ray = TMonoSingleton<CameraControl>.S.gameplayCamera.ScreenPointToRay (ges.position);
				CheckMoquito (ray);
				CheckMilk (ray);
			}
		}

		public void OnTouchDown (Gesture ges) {
			if (ges.isOverGui) {
				return;
			}
			if (m_ClickEnabled) {
				CheckMoney (ges.GetTouchToWorldPoint (-TMonoSingleton<CameraControl>.S.transform.position.z));
			}
		}

		int m_TimeInt;
		public void OnTouchUp (Gesture ges) {
			// Cancels the pending re-arm timer and clears the flag, so swipes after lifting the
			// finger no longer milk.
			TMonoSingleton<Timer>.S.Cancel (m_TimeInt);
			m_IsTouchDown = false;
		}

		GameObject m_TrailTrs;
		bool m_IsTouchDown = false;
		public void OnSwipe (Gesture ges) {
			// The trail follows the finger at depth 5. Swipes with a vector shorter than 20 are
			// then ignored.
			m_TrailTrs.transform.position = ges.GetTouchToWorldPoint (5);
			if (ges.swipeVector.magnitude < 20) {
				return;
			}
			// The flag is set by hitting the cow in CheckMilk. Each qualifying swipe milks once
			// and clears the flag, and ClickMilkTime sets it again when the timer posted with 0.5
			// calls back.
			if (m_IsTouchDown) {
				m_IsTouchDown = false;
				m_TimeInt = TMonoSingleton<Timer>.S.Post2Scale (ClickMilkTime, 0.5f);
				m_MilkingGroups [m_CurGroupIndex].ClickForMilk ();
			}
		}

		void ClickMilkTime (int count) {
			if (!m_IsTouchDown) {
				m_IsTouchDown = true;
			}
		}
		private void CheckMoquito (Ray ray) {
			RaycastHit hit;
			if (CurGroup.Mosquito != null) {
				// Raycasts up to 1000 units and matches the hit collider's name by substring. A
				// hit is logged to analytics and then clears the current group's bug event.
				if (Physics.Raycast (ray, out hit, 1000)) {
					if (hit.collider.name.Contains ("Mosquito")) {
						TMonoSingleton<DataAnalysisMgr>.S.CustomEvent ("CleanerClicked", "1");
						TSingleton<FarmEvtMgr>.S.CheckEvt (TSingleton<FarmMgr>.S.CurGroupIndex, FarmEvtType.Bugs);
					}
				}
			}
		}

		private void CheckShit (Ray ray) {
			RaycastHit hit;
			if (CurGroup.Shits != null) {
				if (Physics.Raycast (ray, out hit, 1000)) {
					if (hit.collider.name.Contains ("Shits")) {
						TMonoSingleton<DataAnalysisMgr>.S.CustomEvent ("CleanerClicked", "2");
						TSingleton<FarmEvtMgr>.S.CheckEvt (TSingleton<FarmMgr>.S.CurGroupIndex, FarmEvtType.Shit);
					}
				}
			}
		}

		private void CheckMilk (Ray ray) {
			RaycastHit hit;
			if (CurGroup.cow != null) {
				if (Physics.Raycast (ray, out hit, 1000)) {
					if (hit.collider.name.Contains ("Cow")) {
						m_IsTouchDown = true;
						m_MilkingGroups [m_CurGroupIndex].ClickForMilk ();
					}
				}
			}
		}
		private void CheckMoney (Vector3 pos) {
			// Compares in the XY plane only. A squared distance of 0.5 means within about 0.707
			// units, and every coin in range is collected, not only the nearest.
			pos.z = 0;
			m_GroundMoneys.ForEach (p => {
				if (p != null) {
					var moneyPos = p.transform.position;
					moneyPos.z = 0;
					if ((moneyPos - pos).sqrMagnitude <= 0.5f) {
						p.GetComponent<MoneyCtrller> ().WaitToCollect ();
					}
				}
			});
		}
		#endregion

		#region drag & relieve
		//为当前正在操作的牛进行干奶
		public void DryCurrentCow () {
			GetGroup (m_CurGroupIndex).MilkToDry ();
		}

		//为当前正在操作的牛进行复活
		public void RecoverCurrentCow () {
			GetGroup (m_CurGroupIndex).cow.Relive ();
			// Each revive uses up one recover charge.
			DataClassHandler<GameData>.data.farmData.AddRecoverNum (-1);
		}
		#endregion

		bool m_Switching = false;
		public bool switching {
			get { return m_Switching; }
		}

		/// <summary>
		/// 切换挤奶区  
		/// </summary>
		/// <param name="tarId">目标挤奶区索引</param>
		/// <param name="withAnim">是否带表现</param>
		public void SwitchGroup (int tarId, bool withAnim = false) {

			// Only the upper bound is checked. m_CurGroupIndex and the OnGroupSwitch event change
			// at once, before any tween finishes.
			if (tarId < m_MilkingGroups.Count) {
				if (m_CurGroupIndex != tarId) {
					if (withAnim) {
						// A new animated switch is refused until the old group's slide-out
						// completes and clears m_Switching.
						if (m_Switching) {
							return;
						}

						m_Switching = true;
						var srcGroup = m_MilkingGroups[m_CurGroupIndex];
						var tarGroup = m_MilkingGroups[tarId];
						// Slides the old group to y -13.34, opposite its parking height, over 0.5
						// s. Then it is moved off-camera and parked.
						srcGroup.transform.DOMoveY(m_HidePose.y * -1, 0.5f).OnComplete(() => {
							srcGroup.gameObject.SetAllLayer(LayerMask.NameToLayer("OutOfCam"));
							srcGroup.gameObject.SetPos(m_HidePose);
							m_Switching = false;
						});
						tarGroup.gameObject.SetAllLayer(LayerMask.NameToLayer("Default"));
						// The target starts parked at y 13.34 and slides down to 0.
						tarGroup.transform.DOMoveY(0f, 0.5f);
					} else {
						m_MilkingGroups[m_CurGroupIndex].gameObject.SetAllLayer(LayerMask.NameToLayer("OutOfCam"));
						m_MilkingGroups[tarId].gameObject.SetAllLayer(LayerMask.NameToLayer("Default"));
						m_MilkingGroups[tarId].gameObject.SetPos(Vector3.zero);
					}
					m_CurGroupIndex = tarId;
					TSingleton<EventSystem>.S.Send(EventID.OnGroupSwitch);
				} else {
					//相同挤奶区 位置拉回中点
					m_MilkingGroups[tarId].gameObject.SetPos(Vector3.zero);
				}
			}
		}
		// 隐藏所有组
		void HideAllGroup () {
			// With a single group nothing is hidden, so that group stays visible.
			if (m_MilkingGroups.Count > 1) {
				m_MilkingGroups.ForEach (p => {
					p.gameObject.SetAllLayer (LayerMask.NameToLayer ("OutOfCam"));
				});
			}
		}
		/// <summary>
		/// 显示蚊子（蚊子刷新的概率和时间）
		/// </summary>
		public void ShowBugs (int id, bool state = true) {
			if (id < m_MilkingGroups.Count) {
				m_MilkingGroups[id].ShowBugs (state);
			}
		}

		/// <summary>
		/// 显示便便（便便刷新的概率和时间）
		/// </summary>
		public void ShowShit (int id, bool state = true) {
			if (id < m_MilkingGroups.Count) {
				m_MilkingGroups[id].ShowShits (state);
			}
		}

		#region 解锁功能
		// 解锁场景物品
		public void UnlockSceneItem (int itemID) {
			// Unlocks always apply to the group currently shown.
			m_MilkingGroups[m_CurGroupIndex].UnlockSceneItem (itemID);
		}

		// 解锁清理物品型
		public void UnlockCleaner (string cleanerName) {
			m_MilkingGroups[m_CurGroupIndex].UnlockCleaner (cleanerName);
		}
		#endregion

		#region 喷奶
		public void BurstMilking (int id, bool state) {
			m_MilkingGroups[id].MilkBurst (state);
		}
		#endregion
	}
}
