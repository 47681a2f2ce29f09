/*
 * Runs the gameplay session: it ticks the farm every frame, sets up the subsystems in a fixed
 * order, and keeps a repeating timer that saves game data and stamps the last play time. On
 * unpause, CheckTimeReward compares the stored stamp with the current UTC time, may open a reward
 * panel for the minutes away, and then restarts the timer. The m_GetTimeReward flag links the two
 * paths, because it decides whether each timer tick writes a new stamp. GetBaseRewardMoney derives
 * a base money amount from each milking group's upgrade values.
 */
using System;
using Ixberex;
using UnityEngine;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        private PlayerInfoMgr m_PlayerInfoMgr;

        public Transform trsRootEffect;

        public Transform trsRootEntity;

        /// <summary>
        /// Id of the repeating timer, kept so that StartTimeRecord can cancel the old timer before
        /// posting a new one.
        /// </summary>
        private int m_GameplayTimer = 0;

        /// <summary>
        /// Stays false until CheckTimeReward sets it, and while it is false the timer ticks never
        /// write LastPlayTimeString.
        /// </summary>
        private bool m_GetTimeReward = false;

        void Update()
        {
            // Advances the farm by the frame's delta time, so farm simulation only runs while this
            // component is updating.
            TSingleton<FarmMgr>.S.Tick(Time.deltaTime);
        }

        public void InitGameplay()
        {
            m_PlayerInfoMgr = new PlayerInfoMgr();

            //Init sub system
            TSingleton<UpgradeHandlerMgr>.S.InitAllHandler();
            // Handlers must exist before InitValue runs, because InitValue loops over the list
            // that InitAllHandler builds.
            TSingleton<UpgradeHandlerMgr>.S.InitValue();

            InitGamePool();

            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnApplicationPauseChange);

            //Init Farm
            TSingleton<FarmMgr>.S.Initialize();
        }

        public void StartTimeRecord()
        {
            GameMgr.S.StartGuid();
            OnGameTimeRecord(0);
            TMonoSingleton<Timer>.S.Cancel(m_GameplayTimer);
            // The immediate call with 0 records right away, and cancelling first leaves only one
            // repeating timer running when this method is called again.
            m_GameplayTimer = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecord, 60, -1);
        }

        protected void InitGamePool()
        {
            TMonoSingleton<EffectContol>.S.InitEffLoader();
        }

        protected void OnApplicationPauseChange(int key, params object[] args)
        {
            // The first argument is the new pause state; only resuming triggers the offline reward
            // check.
            bool bPause = (bool)args[0];
            if (!bPause)
            {
                Log.i("Game Unpause.");
                CheckTimeReward();
            }
        }

        private void OnGameTimeRecord(int count)
        {
            // Count comes from the timer; the direct call in StartTimeRecord passes 0, so the
            // suggestion panel never opens on that first record.
            if (count >= 3)
            {
                ShowSuggestionPanel();
            }
            //Save current data into local storage
            DataClassHandler<GameData>.Save(false);

            //Record current time stamp
            string strCurTimeStamp = strCurTimeStamp = UnityExtensions.GetTimeStamp(); 
            if(m_GetTimeReward && !string.IsNullOrEmpty(strCurTimeStamp))
            {
                GameData.LastPlayTimeString = strCurTimeStamp;
            }           
        }


        public void CheckTimeReward()
        {
            // A missing stamp is treated as a first session: nothing is compared, the flag is set
            // to true and the game starts through StartGameOffLine.
            string strLasTimeStamp =GameData.LastPlayTimeString;

            if (!string.IsNullOrEmpty(strLasTimeStamp))
            {
                //Conbert it back into int
                DateTime dateStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
                

                string strCurTimeStamp =UnityExtensions.GetTimeStamp();
                if (!string.IsNullOrEmpty(strCurTimeStamp))
                {
                    // The stored stamp is replaced before the comparison, so a second check
                    // straight after this one measures from now.
                    GameData.LastPlayTimeString = strCurTimeStamp;
                    Int64 tStartTime = Int64.Parse(strCurTimeStamp);
                    // TryParse writes over the value from Parse, so the elapsed time is measured
                    // from the stored stamp, read as milliseconds since 1970 UTC.
                    Int64.TryParse(strLasTimeStamp, out tStartTime);
                    //Compare them 
                    DateTime dtCurTime = DateTime.UtcNow;
                    DateTime dtLastTime = dateStart.AddMilliseconds(Convert.ToDouble(tStartTime));
                    // Whole minutes are truncated: a 299999 ms gap gives 4 and no panel, while
                    // 300000 ms gives 5 and opens the reward panel with 5.
                    int pastMinute = (int)(dtCurTime - dtLastTime).TotalMinutes;
                    Log.i(pastMinute);

                    //Give some golds to the player
                    if (pastMinute > 4)
                    {
                        TMonoSingleton<UIMgr>.S.OpenPanel(UIID.TimeRewardPanel, pastMinute);
                    }

                    m_GetTimeReward = true;
                    StartTimeRecord();
                }
                else
                {
                    // Without a current stamp the flag is cleared, so later timer ticks stop
                    // writing the last play time.
                    m_GetTimeReward = false;
                    StartGameOffLine();
                }
              
            }
            else
            {
                m_GetTimeReward = true;
                StartGameOffLine();
            }
        }

        private void StartGameOffLine()
        {
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
            StartTimeRecord();
        }

        private void ShowSuggestionPanel()
        {
            // A stored value below zero turns the suggestion panel off for good; the default of 1
            // lets it show.
            float f = PlayerPrefs.GetFloat("record_rate_1202", 1f);
            if (f < 0f)
            {
                return;
            }

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.SuggestionPanel);
        }

        public long GetBaseRewardMoney()
        {
            List<MilkingGroupData> groupDataList = DataClassHandler<GameData>.data.farmData.milkingGroupLvls;
            long totalReward = 0;

            foreach (MilkingGroupData groupData in groupDataList)
            {
                Dictionary<int, TDGroupUpgrades> upgradeData = TDGroupUpgradesTable.GetTypeUpgrades(groupData.groupId);
                double milkPointValue = DataClassHandler<GameData>.data.farmData.GetGroupData(groupData.groupId).GetUpdateData(GroupUpgradeType.TickMilk, false);
                double milkProductPrice = DataClassHandler<GameData>.data.farmData.GetGroupData(groupData.groupId).GetUpdateData(GroupUpgradeType.UnitPrice, false);
                // Each group adds its TickMilk value times its UnitPrice value, truncated to long:
                // 3.5 and 10 add 35.
                totalReward += (long)(milkPointValue * milkProductPrice);
            }

            // Integer division: a sum of 70 returns 3.
            return totalReward / 20;
        }
    }
}
