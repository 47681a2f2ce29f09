/*
 * Places a purchased scene decoration at its configured position and marks it loaded.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
	public class SceneItemBase : GroupEntity
	{
		protected TDSceneItems m_Conf;

		public override void Initialize(int groupId,ResLoader loader, MilkingGroupData data)
		{
			base.Initialize(groupId, loader, data);
            // The config is found by object name, which MilkingGroup sets to the item name before
            // initializing.
            m_Conf = TDSceneItemsTable.GetSceneItemConf(gameObject.name);
		}
		public override void LoadEntityRes()
		{
			this.transform.position = m_Conf.PosVec;
            m_IsLoaded = true;
		}

	}

}
