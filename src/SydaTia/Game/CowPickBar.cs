/*
 * Builds the cow picker bar: one copy of the add button plus a CowFaceItem for each current group,
 * all parented under the toggle group, with the add button kept last. While registered, cow-unlock
 * events append an item for the new group and select that item. Call OnInit first and
 * BeforeDestroy before teardown to drop the event registration.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class CowPickBar : MonoBehaviour
	{
		private AbstractPanel _ownerPanel;
		
		[SerializeField]
		private ScrollRect m_Scroll;
		[SerializeField]
		private CowFaceItem m_Item;
		[SerializeField]
		private AddImgItem m_Add;
		[SerializeField]
		private ToggleGroup m_ToggleGrp;
		private RectTransform m_RectTrs;

		private List<CowFaceItem> m_BarItems = new List<CowFaceItem>();

		private GameObject m_AddObj;
		
		public void OnInit(AbstractPanel panel)
		{
			_ownerPanel = panel;
			m_RectTrs = gameObject.GetComponent<RectTransform>();
			
			InitItem();
			
			TSingleton<EventSystem>.S.Register<EventID>(EventID.OnCowUnlock, OnCowUnlock);
		}

		private void InitItem()
		{
			// The add button must exist before GenItem runs, because each GenItem call moves it
			// behind the new item.
			var go = Instantiate(m_Add.gameObject);
			m_AddObj = go;
			
			m_AddObj.GetComponent<AddImgItem>().Init();
			
			for (int i = 0; i < TSingleton<FarmMgr>.S.CurGroupCount; i++)
			{
				GenItem(i);
			}
			
			m_AddObj.transform.SetParent(m_ToggleGrp.transform);
			m_AddObj.transform.localScale = new Vector3(0.7f, 0.7f, 0);
			m_AddObj.transform.localPosition = Vector3.zero;
		}

		private void GenItem(int index)
		{
			var go = Instantiate(m_Item.gameObject);
			go.transform.SetParent(m_ToggleGrp.transform);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			var com = go.GetComponent<CowFaceItem>();
			com.SetUpgradeHandler(_ownerPanel, m_Scroll, m_ToggleGrp, index);
			m_BarItems.Add(com);
			// Keeps the add button after every face item.
			m_AddObj.transform.SetAsLastSibling();
		}

		public void BeforeDestroy()
		{
			TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnCowUnlock, OnCowUnlock);
		}
		
		private void OnCowUnlock(int key, params object[] param)
		{
			// The first event parameter is the bar index of the unlocked cow.
			var index = (int)param[0];
			
			// Adds at most one item, for the newest group, and only when the group count has grown
			// past the bar.
			if (TSingleton<FarmMgr>.S.CurGroupCount > m_BarItems.Count)
			{
				GenItem(TSingleton<FarmMgr>.S.CurGroupCount-1);
			}
			
			// Turning the toggle on fires the item's listener while it is enabled, which switches
			// to that group and scrolls the bar.
			m_BarItems[index].btnPick.isOn = true;
		}

	}
}
