/*
 * Drives the milk slider's visual cues: it pulses a warning border while milk is low and the
 * current cow is not resting, and it flashes a recover image whenever a MilkRecover event fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class MilkSliderCtrller : MonoBehaviour
    {
        public Slider sldMilk;

        public Image imgRecover;

        public Image imgAround;

        bool _warning = false;

        void Awake()
        {
            if (imgRecover != null)
            {
                imgRecover.color = new Color(1, 1, 1, 0);
            }
        }

        void OnEnable()
        {
            // Registering here and unregistering in OnDisable keeps ShowRecover subscribed only
            // while the slider is active.
            TSingleton<EventSystem>.S.Register(EventID.MilkRecover, ShowRecover);
        }

        void OnDisable()
        {
            TSingleton<EventSystem>.S.UnRegister(EventID.MilkRecover, ShowRecover);
        }

        void Update()
        {
            // The warning range is above 0 and up to 0.2. Leaving it, including at exactly 0,
            // stops the pulse and makes the border fully transparent.
            if (sldMilk.value <= 0 || sldMilk.value > 0.2f)
            {
                if (_warning)
                {
                    _warning = false;
                    imgAround.DOKill();
                    imgAround.color = new Color(1, 1, 1, 0);
                }
            }
            else
            {
                // The _warning check starts the endless yoyo tween once, instead of stacking a new
                // one each frame.
                if (!_warning && TSingleton<FarmMgr>.S.CurGroup.cow.cowState != CowStateEnum.Resting)
                {
                    imgAround.DOColor(Color.white, 0.5f)
                             .SetLoops(-1, LoopType.Yoyo);
                    _warning = true;
                }
            }
        }

        void ShowRecover(int key, params object[] param)
        {
            if (imgRecover != null)
            {
                imgRecover.DOKill();
                // Fades in over 0.3 seconds, then out over 0.3 seconds. DOKill first lets a new
                // event restart the flash.
                imgRecover.DOFade(1, 0.3f)
                    .OnComplete(() =>
                    {
                        imgRecover.DOFade(0, 0.3f);
                    });
            }
        }
    }
}
