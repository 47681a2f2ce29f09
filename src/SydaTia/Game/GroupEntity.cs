/*
 * Base for each part of a milking group. Initialize stores the group ID, loader and save data that
 * every subclass shares, and LoadEntityRes and StartLogic are overridable hooks that run after it.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class GroupEntity : EntityBase
	{
        protected int m_ID;
        protected ResLoader m_Loader;
        protected MilkingGroupData m_Data;
        protected bool m_IsLoaded;

        public int groupID { get { return m_ID; } }
        public MilkingGroupData groupData { get { return m_Data; } }
        public bool isLoaded { get { return m_IsLoaded; } }

        /// <summary>
        /// m_IsLoaded is reset to false here and only subclasses set it, so an entity whose
        /// LoadEntityRes leaves it alone never counts as loaded.
        /// </summary>
        public virtual void Initialize(int groupId, ResLoader loader, MilkingGroupData data)
        {
            m_ID = groupId;
            m_Loader = loader;
            m_Data = data;
            m_IsLoaded = false;
        }
        public virtual void LoadEntityRes()
        {

        }
        public virtual void StartLogic() { }

    }
}
