/*
 * Moves one pooled money object through a small state machine: Fly arcs it to a random drop spot
 * and sets it to Wait, and it then flies to a screen corner and is recycled, either when the wait
 * time runs out or when WaitToCollect is called. While waiting it is listed in the farm's
 * GroupMoneys. If the farm switches to another group, it is ended at once, and ToEnd fires the
 * callback at most once.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class MoneyCtrller : MonoBehaviour
    {
        public enum MoneyState
        {
            Drop,
            Wait,
            Collect
        }

        private float _fBaseX = -2f;
        private float _fBaseY = -1.5f;

        private float _fWaitingTime = 5f;

        private int _nLastGroupId = 0;

        /// <summary>
        /// Target in screen pixels, near the top right, turned into a world point by the gameplay
        /// camera at collect time.
        /// </summary>
        private Vector3 _v3FakeTarPos = new Vector3(Screen.width * 0.75f, Screen.height * 0.93f, 0);

        private Vector3 _v3SrcPos = Vector3.zero;

        private MoneyState _eState;

        private float _fWaitingCounter = 0f;

        System.Action _callback;

        public void Fly(int groupId, System.Action callback)
        {
            _nLastGroupId = groupId;
            _callback = callback;
            _eState = MoneyState.Drop;
            // Seconds the coin stays in Wait before it collects itself.
            _fWaitingCounter = _fWaitingTime;

            transform.DOKill();
            Vector3 midPos = transform.localPosition;

            // The drop spot is random within x -2.75 to -1.25 and y -2.5 to -0.5, local to the
            // parent.
            _v3SrcPos.x = _fBaseX + Random.Range(-0.75f, 0.75f);
            _v3SrcPos.y = _fBaseY + Random.Range(-1f, 1f);
           

            midPos = (midPos + _v3SrcPos) / 2;
            // The control point sits halfway between start and drop spot, lifted 2 units: start
            // (0,0) and drop (-2,-1.5) give (-1,1.25), so the coin arcs upward.
            midPos += Vector3.up * 2;

            transform.DOLocalPath(new Vector3[] { transform.localPosition, midPos, _v3SrcPos }, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10)
                   .SetEase(Ease.InSine)
                   .OnComplete(() =>
                   {
                       _eState = MoneyState.Wait;
                       // The coin only joins GroupMoneys once it lands, so coins still in the air
                       // are not listed.
                       TSingleton<FarmMgr>.S.GroupMoneys.Add(this.gameObject);
                   });
        }

        void Update()
        {
            // A group change skips the flight and ends the coin right away, firing its callback.
            if(_nLastGroupId != TSingleton<FarmMgr>.S.CurGroupIndex)
            {
                _eState = MoneyState.Collect;
                transform.DOKill();
                ToEnd();
                return;
            }

            switch (_eState)
            {
                case MoneyState.Wait:
                    if (_fWaitingCounter > 0)
                    {
                        _fWaitingCounter -= Time.deltaTime;
                        if (_fWaitingCounter <= 0)
                        {
                            TSingleton<FarmMgr>.S.GroupMoneys.Remove(this.gameObject);
                            WaitToCollect();
                        }
                    }
                    break;
            }
        }

        public void WaitToCollect()
        {
            // The guard makes repeated calls harmless once collection has started, whether from
            // the timer, from outside or from a group change.
            if (_eState != MoneyState.Collect)
            {
                _eState = MoneyState.Collect;
                Vector3 realPos = TMonoSingleton<CameraControl>.S.gameplayCamera.ScreenToWorldPoint(_v3FakeTarPos);
                transform.DOLocalMove(realPos, 0.5f)
                        .SetEase(Ease.InSine)
                        .OnComplete(() =>
                        {
                            ToEnd();
                        });
            }
        }

        private void ToEnd()
        {
            // The callback is cleared after its first call, so a coin reused from the pool cannot
            // fire an old callback again.
            TSingleton<FarmMgr>.S.GroupMoneys.Remove(this.gameObject);
            if (_callback != null)
            {
                _callback();
                _callback = null;
            }
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(this.gameObject);
        }

    }

}
