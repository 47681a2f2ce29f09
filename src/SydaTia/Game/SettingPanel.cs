/*
 * Settings dialog with sound, music and buzz toggles, each saved in PlayerPrefs as 1 or 0 with 1
 * as the default, plus a rating button and two close buttons. OnOpen loads the toggles and their
 * localized On/Off labels. Every toggle handler stores the new value, updates its label and plays
 * the click sound, and the sound and music handlers also set the matching AudioMgr flag. Closing
 * runs the hide animation first and closes the panel in OnPanelHideComplete.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DataCenter;
using UnityEngine.Advertisements;

namespace SydaTia.Game
{
    public class SettingPanel : AbstractAnimPanel
    {
        [SerializeField] Button m_RateButton;
        [SerializeField] Toggle m_SoundToggle;
        [SerializeField] Toggle m_MusicToggle;
        [SerializeField] Toggle m_BuzzToggle;
        [SerializeField] Button m_BtnClose;
        [SerializeField] Button m_BtnCloseInside;

        [SerializeField] Text m_TxtSound;
        [SerializeField] Text m_TxtSoundState;
        [SerializeField] Text m_TxtMusic;
        [SerializeField] Text m_TxtMusicState;
        [SerializeField] Text m_TxtBuzzState;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_RateButton.onClick.AddListener(OnRateButtonClick);
            m_BuzzToggle.onValueChanged.AddListener(OnClickBuzzToggle);
            m_SoundToggle.onValueChanged.AddListener(OnClickSoundToggle);
            m_MusicToggle.onValueChanged.AddListener(OnClickMusicToggle);
            m_BtnClose.onClick.AddListener(CloseSelf);
            m_BtnCloseInside.onClick.AddListener(CloseSelf);
            // The Sound and Music captions are localized once here; the state labels are refreshed
            // on every open and on every toggle change.
            m_TxtSound.text = TDLanguageTable.Get("Sound");
            m_TxtMusic.text = TDLanguageTable.Get("Music");
        }
        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // SoundOpenState and BuzzState are the same keys that HomePanel writes, but here
            // SoundOpenState controls only sound effects, and music has its own key.
            m_SoundToggle.isOn = PlayerPrefs.GetInt("SoundOpenState", 1) == 1;
            m_MusicToggle.isOn = PlayerPrefs.GetInt("MusicOpenState", 1) == 1;
            m_BuzzToggle.isOn = PlayerPrefs.GetInt("BuzzState", 1) == 1;
            // The labels are set here directly because a toggle fires its handler only when isOn
            // actually changes; when it does change, the handler also runs and plays the click
            // sound while the panel opens.
            m_TxtSoundState.text = m_SoundToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
            m_TxtMusicState.text = m_MusicToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
            m_TxtBuzzState.text = m_BuzzToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
        }

        void CloseSelf()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
            HideSelfWithAnim();
        }
        void UpdateUI(int key, params object[] param)
        {
        }
        void OnNoAdButtonClick()
        {
        }

        void OnClickSoundToggle(bool on)
        {
            m_SoundToggle.isOn = on;
            PlayerPrefs.SetInt("SoundOpenState", on ? 1 : 0);
            // The flag changes before the click sound below is requested.
            TMonoSingleton<AudioMgr>.S.isSoundEnable = on;
            m_TxtSoundState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
        }
        void OnClickMusicToggle(bool on)
        {
            m_MusicToggle.isOn = on;
            PlayerPrefs.SetInt("MusicOpenState", on ? 1 : 0);
            TMonoSingleton<AudioMgr>.S.isMusicEnable = on;
            m_TxtMusicState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
        }

        void OnClickBuzzToggle(bool on)
        {
            m_BuzzToggle.isOn = on;
            // Buzz is only stored and labeled here; no AudioMgr flag is set for it.
            PlayerPrefs.SetInt("BuzzState", on ? 1 : 0);
            m_TxtBuzzState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
            TMonoSingleton<AudioMgr>.S.PlaySound(SoundButton.defaultClickSound);
        }
        /// <summary>
        /// The rate button opens the store's rating page.
        /// </summary>
        void OnRateButtonClick()
        {
            TSingleton<SocialMgr>.S.OpenMarketRatePage();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
