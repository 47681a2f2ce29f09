/*
 * Main menu that starts a game and holds three on/off toggles, each saved in PlayerPrefs as 1 or
 * 0. OnOpen loads each toggle from its key, using 1 when the key is missing, and each toggle's
 * handler writes the new value back; the sound handler also passes it to AudioMgr. The no-ads
 * button is shown only while AdsMgr is not in no-ads mode, checked on open and again whenever the
 * purchase-finished event fires.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DataCenter;

namespace SydaTia.Game
{
    public class HomePanel : AbstractPanel
    {
        [SerializeField] Toggle m_SettingToggle;
        [SerializeField] Button m_StartButton;
        [SerializeField] Button m_RateButton;
        [SerializeField] Button m_ThemeButton;
        [SerializeField] Toggle m_SoundToggle;
        [SerializeField] Toggle m_GraphicsToggle;
        [SerializeField] Button m_NoADButton;

        protected override void OnUIInit()
        {
            m_StartButton.onClick.AddListener(OnClickStart);
            m_RateButton.onClick.AddListener(OnRateButtonClick);
            m_ThemeButton.onClick.AddListener(OnThemeButtonClick);
            m_SettingToggle.onValueChanged.AddListener(OnClickSettingToggle);
            m_SoundToggle.onValueChanged.AddListener(OnClickSoundToggle);
            m_GraphicsToggle.onValueChanged.AddListener(OnClickGraphicsToggle);
            m_NoADButton.onClick.AddListener(OnNoAdButtonClick);

            // UpdateUI ignores the event arguments and only re-reads AdsMgr, so the button hides
            // as soon as a purchase turns on no-ads mode.
            RegisterEvent<EventID>(EventID.OnPurchaseFinshed, UpdateUI);
        }

        void UpdateUI(int key, params object[] param)
        {
            m_NoADButton.gameObject.SetActive(!AdsMgr.S.isNoAdsMode);
        }

        void OnNoAdButtonClick()
        {
        }

        void OnClickGraphicsToggle(bool isHighQuality)
        {
            m_GraphicsToggle.isOn = isHighQuality;
            int value = m_GraphicsToggle.isOn ? 1 : 0;
            PlayerPrefs.SetInt("Graphics_State", value);
        }

        void OnDebug()
        {
            TSingleton<FloatMessage>.S.ShowMsg("增加了10000金币");
        }

        void OnClickStart()
        {
            CloseSelfPanel();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
        }

        void OnClickSoundToggle(bool isSoundOn)
        {
            m_SoundToggle.isOn = isSoundOn;
            int value = m_SoundToggle.isOn ? 1 : 0;
            PlayerPrefs.SetInt("SoundOpenState", value);
            // This one toggle sets both music and sound on AudioMgr, yet it stores only
            // SoundOpenState, the same key that SettingPanel's sound toggle writes.
            TMonoSingleton<AudioMgr>.S.isMusicEnable = isSoundOn;
            TMonoSingleton<AudioMgr>.S.isSoundEnable = isSoundOn;
        }
        protected override void OnOpen()
        {
            // The handlers are already registered, so assigning a stored value that differs from
            // the toggle's current state fires the handler, which rewrites the same key and, for
            // sound, reapplies it to AudioMgr.
            m_SettingToggle.isOn = PlayerPrefs.GetInt("BuzzState", 1) == 1;
            m_SoundToggle.isOn = PlayerPrefs.GetInt("SoundOpenState", 1) == 1;

            //初始化判断画质
            m_GraphicsToggle.isOn = PlayerPrefs.GetInt("Graphics_State", 1) == 1;

            m_NoADButton.gameObject.SetActive(!AdsMgr.S.isNoAdsMode);
        }

        void OnClickSettingToggle(bool arg0)
        {
            m_SettingToggle.isOn = arg0;
            int value = m_SettingToggle.isOn ? 1 : 0;
            PlayerPrefs.SetInt("BuzzState", value);
        }

        void OnThemeButtonClick()
        {
            TSingleton<FloatMessage>.S.ShowMsg("Coming soon...");
        }
        void OnRateButtonClick()
        {
            TSingleton<FloatMessage>.S.ShowMsg("No SDK now...");
        }
    }
}
