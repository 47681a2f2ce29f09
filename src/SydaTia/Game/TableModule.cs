/*
 * Component that drives table loading. On awake it registers the metadata of every table to
 * preload and an empty delayed list, then starts TableMgr's preload coroutine on its actor. When
 * loading completes, OnTableLoadFinish builds derived data in several tables and then sets
 * isTableLoadFinish, which LoadTableNode polls. SwitchLanguage reloads only the language table for
 * the given key and keeps the flag clear until that load ends.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// 数据表模块.
    /// </summary>
    public class TableModule : AbstractModule
    {
        private bool m_IsTableLoadFinish;
        public bool isTableLoadFinish
        {
            get { return m_IsTableLoadFinish; }
        }

        public void SwitchLanguage(string key)
        {
            TDTableMetaData[] tableArray = new TDTableMetaData[]
            {
                new TDTableMetaData(TDLanguageTable.Parse,FormatTableName(TDLanguageTable.metaData.tableName,key))
            };

            // Clearing the flag before the load starts lets callers wait on isTableLoadFinish for
            // the new language data.
            m_IsTableLoadFinish = false;
            actor.StartCoroutine(TSingleton<TableMgr>.S.ReadAll(tableArray, OnLanguageSwitchLoadFinish));
        }

        private string FormatTableName(string rawName, string key)
        {
            // E.g. FormatTableName("lang", "en") returns "lang_en".
            return string.Format("{0}_{1}", rawName, key);
        }

        protected override void OnComAwake()
        {
            //表格元数据信息初始化
            InitPreLoadTableMetaData();
            InitDelayLoadTableMetaData();

            m_IsTableLoadFinish = false;
            //启动读表
            actor.StartCoroutine(TSingleton<TableMgr>.S.PreReadAll(OnTableLoadFinish));
        }

        private void OnLanguageSwitchLoadFinish()
        {
            m_IsTableLoadFinish = true;
            Log.i("OnLanguageSwitchLoadFinish.");
        }

        //表读取完成后，整合数据
        private void OnTableLoadFinish()
        {
            //整合const表数据
            TDConstTable.InitArrays(typeof(ConstType));
            // These steps run only after the preload finishes, so each one can read data from any
            // of the preloaded tables.
            TDAchievementTypeTable.InitAchievements();
            TDGroupUpgradesTable.InitGroups();
            TDSceneItemsTable.InitSceneItems();
            TDGoodsTable.InitMapGoodsByName();
            TDCowsTable.InitCows();
            TDSkinTable.InitSkin();
            //整合完毕
            m_IsTableLoadFinish = true;
        }

        private void InitPreLoadTableMetaData()
        {
            // A table's metaData must appear in this list for that table to load at startup.
            TableConfig.preLoadTableArray = new TDTableMetaData[]
            {
                TDConstTable.metaData,
                TDLanguageTable.GetLanguageMetaData(),
                TDGuideTable.metaData,
                TDGuideStepTable.metaData,
                TDAdConfigTable.metaData,
                TDAdPlacementTable.metaData,
                TDSocialAdapterTable.metaData,
                TDPurchaseTable.metaData,
                TDRemoteConfigTable.metaData,
                TDAppConfigTable.metaData,
                TDCowsTable.metaData,
                TDMilkingEventsTable.metaData,
                TDMilkingGroupsTable.metaData,
                TDGroupUpgradesTable.metaData,
                TDSceneItemsTable.metaData,
TDVehiclesTable.metaData,
TDUpgradeItemsTable.metaData,
TDGoodsTable.metaData,
TDCowsAnimTable.metaData,
TDMilksAnimTable.metaData,
TDSkinTable.metaData,
            };
        }

        private void InitDelayLoadTableMetaData()
        {
            TableConfig.delayLoadTableArray = new TDTableMetaData[]
            {
            };
        }
    }
}
