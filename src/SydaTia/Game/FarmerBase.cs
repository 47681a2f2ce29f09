/*
 * Farmer entity for a milking group. Loading places its Body child at a fixed position. Starting
 * its logic hides the group's Shit and Bugs displays and unregisters both of those event types for
 * that group.
 */
using UnityEngine;

using Random = UnityEngine.Random;

using Ixberex;
using System;

namespace SydaTia.Game
{
    public class FarmerBase : GroupEntity
    {
        /// <summary>
        /// Fixed start position for the Body child, the same for every group.
        /// </summary>
        private Vector3 m_InitPos = new Vector3(0.9f, -1.5f, -6);
        //加载外部资源
        public override void Initialize(int groupId, ResLoader loader, MilkingGroupData data)
        {
			base.Initialize(groupId, loader, data);
        }

        //加载本地资源
        public override void LoadEntityRes()
        {
            transform.Find("Body").gameObject.SetPos( m_InitPos);
            m_IsLoaded = true;
        }

        public override void StartLogic()
        {
            base.StartLogic();
            //这里是农夫接受的逻辑啦~所有和农夫有关的事件
			TSingleton<FarmMgr>.S.ShowShit(m_ID, false);
            TSingleton<FarmMgr>.S.ShowBugs(m_ID, false);
			TSingleton<FarmEvtMgr>.S.UnRegisterEvt(this.m_ID, FarmEvtType.Bugs);
			TSingleton<FarmEvtMgr>.S.UnRegisterEvt(this.m_ID, FarmEvtType.Shit);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
        }
    }
}
