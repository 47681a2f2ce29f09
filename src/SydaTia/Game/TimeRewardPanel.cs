/*
 * Gold reward dialog in which the amount is GameplayMgr's base reward times a multiplier passed at
 * open. The take button and the back key credit that amount and close the panel. The double button
 * shows a rewarded ad and credits twice the amount only when both the show and the reward succeed;
 * otherwise it credits the plain amount, and then it closes.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DataCenter;
using Firebase.Analytics;
using Firebase;

namespace SydaTia.Game
{
    public class TimeRewardPanel : AbstractPanel
    {
        [SerializeField] Text m_TextGold;
        [SerializeField] Button m_BtnGet;
        [SerializeField] Button m_BtnDoubleGet;

        private long m_Golds = 0;

        protected override void OnUIInit()
        {
            m_BtnGet.onClick.AddListener(OnClickTakeGold);
            m_BtnDoubleGet.onClick.AddListener(OnClickDoubleGold);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            m_BtnDoubleGet.interactable = GameMgr.s_GameInNet;
            if (args != null)
            {
                // args[0] must be a boxed int. Example: a base reward of 150 and args[0] of 3 give
                // 450 gold.
                m_Golds = TMonoSingleton<GameplayMgr>.S.GetBaseRewardMoney() * (int)args[0];
                m_TextGold.text = string.Format("{0}", StringHelper.FormatBigMoney(m_Golds));
            }
        }

	    void TakeGolds(long number)
        {
            // m_Golds is cleared before crediting; number is already a copy, so the credit is not
            // affected.
            m_Golds = 0;
            PlayerInfoMgr.AddCoins(number);
        }
        void OnClickTakeGold()
        {
            TakeGolds(m_Golds);
            CloseSelfPanel();
        }

        void OnClickDoubleGold()
        {
            AdDisplayer.Builder()
                .SetPlacementID(AdDefine.AD_PLACEMENT_BOUNS_REWARD)
                .SetForceShow(true)
                .SetOnAdShowResultCallback(OnAdFinishedEvent)
                .Show("ClickDoubleCoin");
        }
        //BackKey
        public override BackKeyCodeResult OnBackKeyDown()
        {
            TakeGolds(m_Golds);
            CloseSelfPanel();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
        //领取加倍点金币给的金币
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isRewardSuccess && isShowSuccess)
            {
                // With 450 pending, this credits 900.
                TakeGolds(m_Golds * 2);//2倍
            }
            else
            {
                TakeGolds(m_Golds);
            }
            CloseSelfPanel();
        }
	}
}
