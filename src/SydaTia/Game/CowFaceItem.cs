/*
 * Runs one toggle in the cow picker bar. SetUpgradeHandler binds it to a cow index, loads its two
 * face sprites and joins the shared toggle group. Turning the toggle on switches the farm group
 * and scrolls the bar to it, and the toggle is locked while a switch is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
	public class CowFaceItem : UListItemView
	{
		public Image imgIconUnToggle;
		public Image imgIconToggle;

		public Toggle btnPick;
		
		protected int m_ItemId = -1;

		private ScrollRect m_Scroll;

		public int ItemId
		{
			get { return m_ItemId; }
		}

		public void SetUpgradeHandler(AbstractPanel panel, ScrollRect scroll, ToggleGroup tg, int index)
		{
			m_Scroll = scroll;
			
			m_ItemId = index;
			
			var curInfo = TDCowsTable.GetData(index);
			// In cowFaceToggle, entry 1 is the selected face and entry 0 the unselected face.
			imgIconToggle.sprite = panel.FindSprite(curInfo.cowFaceToggle[1], true);
			imgIconUnToggle.sprite = panel.FindSprite(curInfo.cowFaceToggle[0], true);

			imgIconToggle.SetNativeSize();
			imgIconUnToggle.SetNativeSize();

			btnPick.group = tg;
			
			btnPick.isOn = TSingleton<FarmMgr>.S.CurGroupIndex == index;
		}
		
		void Update()
		{
            if(TSingleton<FarmMgr>.S.switching)
            {
                btnPick.interactable = false;
            }
			else
            {
                btnPick.interactable = true;
            }
		}
		
		void OnEnable()
		{
			// The state is synced before the listener is added, so this sync does not call
			// SwitchGroup.
			btnPick.isOn = TSingleton<FarmMgr>.S.CurGroupIndex == m_ItemId;
			btnPick.onValueChanged.AddListener(OnClickToggle);
		}
		
		void OnDisable()
		{
			btnPick.onValueChanged.RemoveAllListeners();
		}
		
		void OnClickToggle(bool on)
		{
			if (on)
			{
				TSingleton<FarmMgr>.S.SwitchGroup(m_ItemId, true);
				
				// This gives a normalized horizontal position. Example: with 5 groups, index 2
				// gives 2 / 4 = 0.5; Max keeps the divisor at 1 or more when there is a single
				// group.
				float targetValue =
					Mathf.Clamp01(TSingleton<FarmMgr>.S.CurGroupIndex * 1.0f / Mathf.Max(1f, TSingleton<FarmMgr>.S.CurGroupCount - 1));
				// Stops any scroll tween still running, so tweens don't fight.
				m_Scroll.DOKill();
				m_Scroll.DoScrollHorizontal(targetValue, 0.25f);
			}
		}
	}
}
