/*
 * Game-specific overrides of the application manager. They set the frame rate and DOTween defaults
 * and start the SDK, keep the screen from sleeping, and hand off to GameMgr.InitGameMgr.
 */
using Ixberex;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
    [TMonoSingletonAttribute("[App]/ApplicationMgr")]
    public class ApplicationMgr : AbstractApplicationMgr<ApplicationMgr>
    {
		protected override void InitThirdLibConfig()
        {
            Application.targetFrameRate = 60;
            // Arguments: no tween recycling by default, safe mode on, and only errors logged.
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
            DOTween.defaultEaseType = Ease.Linear;

			SDKMgr.S.Init();
        }

        protected override void InitAppEnvironment()
        {
            Screen.sleepTimeout = (int)UnityEngine.SleepTimeout.NeverSleep;
        }

        protected override void StartGame()
        {
            GameMgr.S.InitGameMgr();
        }
    }
}
