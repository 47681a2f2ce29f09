/*
 * First startup step: loads resources and app config, seeds the shared random helper from the
 * current clock ticks, then finishes within the same OnBegin call.
 */
using System;
using Ixberex;

namespace SydaTia.Game
{
    public class InitEnvironmentNode : ExecuteNode
    {
        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            TMonoSingleton<ResMgr>.S.InitResMgr();
            AppConfig.S.InitAppConfig();
            RandomHelper.seed = (int)DateTime.Now.Ticks;
            if (AppConfig.S.dumpToFile)
            {
            }

            isFinish = true;
        }
    }
}
