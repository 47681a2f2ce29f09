/*
 * Startup step that brings up the game's services in one pass and finishes at once. It touches the
 * timer, loads ad data, runs the security check, adds the UI data, input, common resource and
 * guide components to GameMgr, then initializes the color, social, sign and purchase singletons.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class InitModuleNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            var timerModule = TMonoSingleton<Timer>.S;
            var adModule = TSingleton<AdsMgr>.S;
            adModule.InitAllAdData();

            var securityModule = TSingleton<SecurityMgr>.S;
            securityModule.DoSecurityChecker();
            
            var uiDataModule = GameMgr.S.AddCom<UIDataModule>();
            var inputModule = GameMgr.S.AddCom<InputModule>();
            var resModule = GameMgr.S.AddCom<CommonResModule>();
            var guideModule = GameMgr.S.AddCom<GuideModule>();

            TSingleton<ColorModule>.S.Init();

            TSingleton<SocialModule>.S.InitSocialModule();
            TSingleton<SignSystem>.S.InitSignSystem();
            
            TSingleton<PurchaseModule>.S.Init();
            
            isFinish = true;
        }
    }
}
