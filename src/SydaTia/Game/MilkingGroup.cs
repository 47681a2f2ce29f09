/*
 * Builds and runs one milking group. LoadEntityRes creates the scene items, cow, bucket, vehicle
 * and a mosquito effect from the loader, and gives each sub-entity the same group ID, loader and
 * save data. StartLogic then registers farm events and starts MilkingGroupFSM in Milking, whose
 * states drive the cow, bucket and vehicle. Tick recomputes the production ratio pushed to the cow
 * and ticks every sub-entity. Public methods apply player clicks, bursts, event visuals and
 * purchases, and GetSceneAttrByType exposes the summed bonuses of built scene items, which
 * VehicleBase reads for its capacity and trip time.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class MilkingGroup : GroupEntity
    {
        /// <summary>
        /// Holds the sub-entities created during loading; each frame ticks them and IsGroupLoaded
        /// checks them. The mosquito is not added here.
        /// </summary>
        private List<GroupEntity> m_GroupEntities = new List<GroupEntity>();
        private TDMilkingGroups m_GroupConf;
        protected CowBase m_Cow;
        protected VehicleBase m_Vehicle;
        protected BucketBase m_Bucket;
        protected MosquitoCtrller m_Mosquito;
        protected ShitsCtrller m_Shits;
        protected float m_BurstRatio;
        protected float m_ProductRatio;
        List<SceneItemBase> m_SceneItems = new List<SceneItemBase>(); //场景上物体
        /// <summary>
        /// Keyed by the integer value of an item's attribute type, holding the sum of attrNum over
        /// every loaded scene item of that type.
        /// </summary>
        Dictionary<int, float> m_SceneItemAttrs = new Dictionary<int, float>();//场景物体加成的牧场相关属性

        public CowBase cow { get { return m_Cow; } }
        public VehicleBase vehicle { get { return m_Vehicle; } }
        public BucketBase bucket { get { return m_Bucket; } }
        public float ProductRatio { get { return m_ProductRatio; } }
        public MosquitoCtrller Mosquito { get { return m_Mosquito; } }
        public ShitsCtrller Shits { get { return m_Shits; } }

        public override void Initialize(int groupId, ResLoader loader, MilkingGroupData data)
        {
            base.Initialize(groupId, loader, data);
            m_ProductRatio = m_BurstRatio = 1f;
        }
        public override void StartLogic()
        {
            m_FSM = new MilkingGroupFSM(this);
            m_FSM.RegisterState();
            // MilkBurst is always registered. Bugs is registered only while the BugCleaner good is
            // unbought, and UnlockCleaner unregisters it when it is bought.
            TSingleton<FarmEvtMgr>.S.RegisterEvt(m_ID, FarmEvtType.MilkBurst);
            if (!TSingleton<GoodsMgr>.S.IsGroupGoodBought(m_Data, GoodsType.BugCleaner))
                TSingleton<FarmEvtMgr>.S.RegisterEvt(m_ID, FarmEvtType.Bugs);
            // States are registered first so that Milking can be found by its ID when it becomes
            // the current state.
            m_FSM.fsmMachine.SetCurrentStateByID<MilkingGroupStateEnum>(MilkingGroupStateEnum.Milking);
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);
            TickGroupProductRatio();
            m_GroupEntities.ForEach(p => p.Tick(deltaTime));
        }

        void TickGroupProductRatio()
        {
            // Recomputed from 1 every frame so that penalties do not pile up: active mosquitoes
            // give the cow 0.8, otherwise it gets 1.
            m_ProductRatio = 1;
            if (m_Mosquito != null && m_Mosquito.State) m_ProductRatio -= 0.2f;
            m_Cow.ProductRatio = m_ProductRatio;
        }

        void InitSubEntity(GroupEntity subEntity)
        {
            // The order matters. Initialize supplies the shared data, LoadEntityRes creates
            // resources such as the vehicle's model, and StartLogic uses them;
            // VehicleBase.StartLogic calls into that model.
            subEntity.Initialize(m_ID, m_Loader, m_Data);
            subEntity.LoadEntityRes();
            subEntity.StartLogic();
        }

        public override void LoadEntityRes()
        {
            // Scene items load before the vehicle, so their attribute sums are already in
            // m_SceneItemAttrs when VehicleBase.Initialize computes capacity through
            // GetSceneAttrByType on the group FarmMgr returns for this ID.
            if (m_Data.builtScenes != null)
            {
                m_Data.builtScenes.ForEach(p =>
                {
                    LoadGroupSceneItem(p);
                });
            }
            LoadGroupCow();
            LoadGroupBucket();
            LoadGroupVehicle();
            LoadEventItems();
        }

        private void LoadGroupCow()
        {
            // The cow config is looked up by group ID; without a config or a prefab the group gets
            // no cow.
            TDCows cowconf = TDCowsTable.GetData(m_ID);
            if (cowconf != null)
            {
                GameObject cowpref = m_Loader.LoadSync(cowconf.cowName) as GameObject;
                if (cowpref)
                {
                    m_Cow = GameObject.Instantiate(cowpref, transform).GetComponent<CowBase>();
                    m_GroupEntities.Add(m_Cow);
                    InitSubEntity(m_Cow);
                }
            }
        }

        private void LoadGroupBucket()
        {
            GameObject bucketpref = m_Loader.LoadSync("bucket_b_pref") as GameObject;
            m_Bucket = GameObject.Instantiate(bucketpref, transform).GetComponent<BucketBase>();
            m_GroupEntities.Add(m_Bucket);
            InitSubEntity(m_Bucket);
        }

        private void LoadGroupVehicle()
        {
            // Config ID 0 is used for every group's vehicle; VehicleBase.Initialize reads the same
            // entry.
            TDVehicles vehiclecof = TDVehiclesTable.GetData(0);
            if (vehiclecof != null)
            {
                GameObject vehiclepref = m_Loader.LoadSync(vehiclecof.vehicleName) as GameObject;
                m_Vehicle = GameObject.Instantiate(vehiclepref, transform).GetComponent<VehicleBase>();
                m_GroupEntities.Add(m_Vehicle);
                InitSubEntity(m_Vehicle);
            }
        }

        private void LoadGroupSceneItem(int itemId)
        {
            TDSceneItems sceneItemConf = TDSceneItemsTable.GetSceneItemsByGroup(m_ID)[itemId];
            if (sceneItemConf != null)
            {
                GameObject pref = m_Loader.LoadSync(sceneItemConf.itemName) as GameObject;
                SceneItemBase item = GameObject.Instantiate(pref, transform).GetComponent<SceneItemBase>();
                // The name must be set before InitSubEntity, because SceneItemBase.Initialize
                // finds its config by gameObject.name.
                item.gameObject.name = sceneItemConf.itemName;
                m_GroupEntities.Add(item);
                InitSubEntity(item);
                // Items that share an attribute type add up; for example, two VehicleVolume items
                // with attrNum 1 and 2 give 3.
                if (m_SceneItemAttrs.ContainsKey((int)sceneItemConf.ItemAttrType))
                    m_SceneItemAttrs[(int)sceneItemConf.ItemAttrType] += sceneItemConf.attrNum;
                else
                    m_SceneItemAttrs.Add((int)sceneItemConf.ItemAttrType, sceneItemConf.attrNum);
            }
        }

        void LoadEventItems()
        {
            GameObject pref = m_Loader.LoadSync("Mosquito") as GameObject;
            // Only the MosquitoCtrller is kept, and it starts hidden until ShowBugs activates it.
            m_Mosquito = GameObject.Instantiate(pref, transform).GetComponentInChildren<MosquitoCtrller>();
            m_Mosquito.gameObject.SetActive(false);
        }

        public bool IsSceneItemsAllBuit()
        {
            // True when the number of built item IDs equals the number of items configured for
            // this group.
            return m_Data.builtScenes.Count == TDSceneItemsTable.GetSceneItemsByGroup(m_ID).Count;
        }

        public bool IsGroupLoaded()
        {
            // An empty list counts as loaded.
            for (int i = 0; i < m_GroupEntities.Count; i++)
            {
                if (!m_GroupEntities[i].isLoaded) return false;
            }
            return true;
        }

        public void ClickForMilk()
        {
            // A resting cow rejects clicks with a message and a shaking bar, and a bursting or
            // drying cow ignores them silently. Milk is added only while the bucket is in the
            // Milking state.
            if (m_Cow.cowState == CowStateEnum.Resting)
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("CowUnavailable"));
                (TMonoSingleton<UIMgr>.S.FindPanel(UIID.GamingPanel) as GamingPanel).ShakeBar();
                return;
            }
            if (m_Cow.IsItemBursting || m_Cow.cowState == CowStateEnum.Drying)
            {
                Debug.Log("No Click Milk Time");
                return;
            }
            //挤奶
            if (m_Bucket.bucketState == BucketStateEnum.Milking)
            {
                double capacity = m_Cow.ClickMilk();
                m_Bucket.AddBucketMilk(capacity);
            }
        }

        public void MilkBurst(bool state)
        {
            if (state) Debug.Log(m_ID + " " + "burst");
            else Debug.Log(m_ID + " " + "normal");
            // While IsItemBursting is true, ClickForMilk ignores clicks.
            cow.IsItemBursting = state;
        }

        public void MilkToDry()
        {
            // Drying may start only from a milking cow with the vehicle parked; the Drying state's
            // Enter then takes one drier from the farm data.
            if (cow.cowState == CowStateEnum.Milking && vehicle.vehicleState == VehicleStateEnum.Waiting)
            {
                ChangeEntityState<MilkingGroupStateEnum>(MilkingGroupStateEnum.Drying);
            }
            else
            {
                TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get("NotReady"));
            }
        }
        public void ShowShits(bool state)
        {
            if (m_Shits != null)
            {
                // The object is activated in both cases so that the hide animation can also play.
                m_Shits.gameObject.SetActive(true);
                if (state) m_Shits.Show();
                else m_Shits.ThrowAway();
            }
        }
        public void ShowBugs(bool state)
        {
            if (m_Mosquito != null)
            {
                m_Mosquito.gameObject.SetActive(true);
                if (state)
                {
                    m_Mosquito.Show();
                    // The cow's mood follows the bugs: it is unhappy while they are shown and
                    // happy again once they die.
                    m_Cow.SetCowHappy(false);
                }
                else
                {
                    m_Mosquito.Die();
                    m_Cow.SetCowHappy(true);
                }
            }
        }
        public void UnlockCleaner(string name)
        {
            // Records the purchase, hides the effect through FarmMgr and unregisters the farm
            // event so it no longer fires for this group. Any other name does nothing.
            switch (name)
            {
                case "BugCleaner":
                    m_Data.BuyGood((int)(GoodsType.BugCleaner), 1);
                    TSingleton<FarmMgr>.S.ShowBugs(m_ID, false);
                    TSingleton<FarmEvtMgr>.S.UnRegisterEvt(m_ID, FarmEvtType.Bugs);
                    break;
                case "ShitCleaner":
                    m_Data.BuyGood((int)(GoodsType.ShitCleaner), 1);
                    TSingleton<FarmMgr>.S.ShowShit(m_ID, false);
                    TSingleton<FarmEvtMgr>.S.UnRegisterEvt(m_ID, FarmEvtType.Shit);
                    break;
            }
        }
        public void UnlockSceneItem(int id)
        {
            // Unknown IDs are ignored. A known item is loaded, which adds its attribute bonus. It
            // is then bought as the GoodsType parsed from its name and recorded as unlocked.
            // Finally a GroupUpgrade event carries the group ID and the upgrade type parsed from
            // itemAttr, and VehicleBase.SetCapacity listens for it.
            if (TDSceneItemsTable.GetSceneItemsByGroup(m_ID).ContainsKey(id))
            {
                TDSceneItems itemdata = TDSceneItemsTable.GetSceneItemsByGroup(m_ID)[id];
                LoadGroupSceneItem(id);
                int goodsId = (int)itemdata.itemName.GetStringEnum<GoodsType>();
                m_Data.BuyGood(goodsId, 1);
                m_Data.AddSceneItemUnlock(id);
                GroupUpgradeType upgradetype = itemdata.itemAttr.GetStringEnum<GroupUpgradeType>();
                TSingleton<EventSystem>.S.Send<EventID>(EventID.GroupUpgrade, m_ID, upgradetype);
            }
        }
        public float GetSceneAttrByType(GroupUpgradeType type)
        {
            int ltype = (int)type;
            // A type with no built item contributes 0.
            return m_SceneItemAttrs.ContainsKey(ltype) ? m_SceneItemAttrs[ltype] : 0;
        }
    }
}
