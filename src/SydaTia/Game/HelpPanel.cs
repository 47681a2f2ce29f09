/*
 * Help screen with two close buttons and a scroll view. Opening also opens the mask panel it
 * depends on. Closing plays the click sound and starts the hide animation, and the panel only
 * calls CloseSelfPanel once OnPanelHideComplete reports that the animation has finished.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DataCenter;
namespace SydaTia.Game
{
    public class HelpPanel : AbstractAnimPanel
    {        
        [SerializeField] Button m_BtnClose;
        [SerializeField] Button m_BtnCloseInside;
        [SerializeField] ScrollRect m_ScrollRect;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(closeSelf);
            m_BtnCloseInside.onClick.AddListener(closeSelf);
            // A normalized position of 1 puts the scroll view at its top; this is set in OnUIInit,
            // not in OnOpen.
            m_ScrollRect.verticalNormalizedPosition = 1;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }
        void closeSelf()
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
