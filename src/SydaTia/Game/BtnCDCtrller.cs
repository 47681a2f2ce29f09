/*
 * Shows a cooldown overlay on a button: a fill mask and a countdown number appear while the
 * cooldown runs and hide when it ends, and IsBtnInCD reports the same state to callers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class BtnCDCtrller : MonoBehaviour
    {
        [SerializeField]
        private Image _imgMask;

        [SerializeField]
        private Text _txtCd;

        private bool _bInCD;
        public bool IsBtnInCD
        {
            get { return _bInCD; }
        }

        void Awake()
        {
            _bInCD = false;
        }

        public void SetCd(int total, int current)
        {
            if (current == total)
            {
                _imgMask.gameObject.SetActive(false);
                _txtCd.gameObject.SetActive(false);
                _bInCD = false;
            }
            else
            {
                // Fill is the share of the cooldown still left: total 10 and current 3 give 0.7,
                // and the text shows 7. Only an exact match with total ends the cooldown, so a
                // current above total still counts as in cooldown.
                float per = (total - current) * 1f / total;
                _imgMask.fillAmount = per;
                _txtCd.text = (total - current).ToString();
                _imgMask.gameObject.SetActive(true);
                _txtCd.gameObject.SetActive(true);
                _bInCD = true;
            }
        }
    }
}
