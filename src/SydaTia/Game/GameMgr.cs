using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Holds the game's modules and runs the start process; when it is done the gameplay starts.
    /// </summary>
    public class GameMgr : TMonoSingleton<GameMgr>
    {
        /// <summary>
        /// Set by NetworkTimer once the network time was read.
        /// </summary>
        public static bool s_GameInNet = false;

        private List<AbstractModule> m_Modules = new List<AbstractModule>();

        public void InitGameMgr()
        {
            UIDataModule.RegisterStaticPanel();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LogoPanel);
            AddCom<StartProcessModule>().onFinish = OnStartProcessFinish;
            // The bottom toggles send GuidHandHide: the guide's hand closes, its step goes on.
            TSingleton<EventSystem>.S.Register(EventID.GuidHandHide, (key, args) => TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(EngineUI.GuideHandPanel));
        }

        public T AddCom<T>() where T : AbstractModule, new()
        {
            T com = GetCom<T>();
            if (com == null)
            {
                com = new T();
                m_Modules.Add(com);
                com.SetActor(this);
            }
            return com;
        }

        public T GetCom<T>() where T : AbstractModule
        {
            foreach (var com in m_Modules)
            {
                if (com is T)
                {
                    return (T)com;
                }
            }
            return null;
        }

        public void StartGuid()
        {
            GetCom<GuideModule>().StartGuide();
        }

        private void OnStartProcessFinish()
        {
            TMonoSingleton<GameplayMgr>.S.InitGameplay();
            TMonoSingleton<NetworkTimer>.S.GetNetTime(OnNetTime);
        }

        /// <summary>
        /// The time reward is checked once the network time answered (null when offline), so its
        /// panel knows whether the game is online.
        /// </summary>
        private void OnNetTime(string time)
        {
            Log.i("Network time: {0}", time ?? "none");
            TMonoSingleton<GameplayMgr>.S.CheckTimeReward();
        }

        private void Update()
        {
            foreach (var com in m_Modules.ToArray())
            {
                com.OnComUpdate(Time.deltaTime);
            }
        }
    }
}
