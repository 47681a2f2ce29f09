/*
 * Rating prompt with a close button and a rate button. Each open writes -1 under the
 * record_rate_1202 key. The rate button plays the click sound, opens the store rating page through
 * SocialMgr and closes at once, while the close button runs the hide animation first.
 */
using Ixberex;
using DataCenter;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using Firebase;
namespace SydaTia.Game
{
    public class SuggestionPanel : AbstractAnimPanel
    {
        [SerializeField] Button m_BtnClose;
        [SerializeField] Button m_BtnCommond;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(CloseSelf);
            m_BtnCommond.onClick.AddListener(Commond);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Save writes PlayerPrefs out immediately, so the stored value is kept even if the app
            // quits while the prompt is showing.
            PlayerPrefs.SetFloat("record_rate_1202", -1);
            PlayerPrefs.Save();
        }

        void Commond()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
            TSingleton<SocialMgr>.S.OpenMarketRatePage();
            CloseSelfPanel();
        }
        void CloseSelf()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
            HideSelfWithAnim();
        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
