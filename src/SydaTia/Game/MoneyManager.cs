/*
 * Sets up two pools of flying money objects and spawns small or big coins under the current farm
 * group. Each spawned object gets a MoneyCtrller, which takes over its flight, waiting, collection
 * and recycling. Init must run before the spawn methods, since they allocate from the pools it
 * creates.
 */
using SydaTia.Game;
using System;
using Ixberex;
using UnityEngine;
using DG.Tweening;

namespace SydaTia.Game
{
    public class MoneyManager : TSingleton<MoneyManager>
    {
        private Vector3 m_EndPostion = new Vector3(1.5f, 5.5f, 0);

        private SpriteRenderer[] m_MoneyList;

        ResLoader _loader;

        public void Init(ResLoader loader)
        {
            _loader = loader;

            // Pool names link Init to the spawn methods; changing one means changing both.
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("Money_Pool", loader.LoadSync("FlyMoney") as GameObject, 50, 5);
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("MoneyBig_Pool", loader.LoadSync("FlyMoney_Big") as GameObject, 50, 3);
        }

        public void ShowSmallMoney(Vector3 pos, Action callBack)
        {
            // Allocation can return null, in which case nothing spawns and the callback is never
            // called.
            GameObject moneyActor = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Money_Pool");

            if (moneyActor != null)
            {
                moneyActor.transform.SetParent(TSingleton<FarmMgr>.S.CurGroup.transform);
                moneyActor.transform.localPosition = pos;
                // AddMissingComponent reuses the controller on a recycled object. The current
                // group index is passed so the coin can end itself if the group changes.
                moneyActor.AddMissingComponent<MoneyCtrller>().Fly(TSingleton<FarmMgr>.S.CurGroupIndex, callBack);
            }
        }

        public void ShowBunchMoney(Vector3 pos, Action callBack)
        {
            GameObject moneyActor = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("MoneyBig_Pool");

            if (moneyActor != null)
            {
                moneyActor.transform.SetParent(TSingleton<FarmMgr>.S.CurGroup.transform);
                moneyActor.transform.localPosition = pos;
                moneyActor.AddMissingComponent<MoneyCtrller>().Fly(TSingleton<FarmMgr>.S.CurGroupIndex, callBack);
            }
        }

        private void FadeMoneySprtie(float fadeTime)
        {
            foreach (SpriteRenderer money in m_MoneyList)
            {
                money.DOKill();
                money.color = new Color(1, 1, 1, 0);

                // Each sprite fades in over fadeTime, then after a 0.5 second delay fades out over
                // 0.5 seconds.
                money.DOFade(1, fadeTime)
                      .SetEase(Ease.Linear)
                      .OnComplete(() =>
                      {
                          money.DOFade(0, 0.5f)
                                .SetEase(Ease.Linear)
                                .SetDelay(0.5f);
                      });
            }
        }

    }

}
