/*
 * Controls a mosquito that flies in, loops along a fixed path until killed, and then falls away.
 * State is true only between Show and Die, and Die does nothing outside that span. The Normal
 * child is mirrored by screen side each frame so it faces its direction of travel.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class MosquitoCtrller : MonoBehaviour
    {

        Transform _trsDie;

        Transform _trsNormal;

        bool _bState = false;
        public bool State
        {
            get { return _bState; }
        }

        /// <summary>
        /// Local path points that the loop runs through and then retraces in reverse.
        /// </summary>
        Vector3[] _v3PathPoses = new Vector3[] {
            new Vector3(-2.6f,-0.60f,0),
            new Vector3( 2.32f, -0.04f, 0),
            new Vector3( -2.03f, -1.19f, 0),
            new Vector3( 2.53f, -2.17f, 0),
            new Vector3(-1.3f,1.72f,0)
        };

        Vector3 _v3InitPos = new Vector3(5, 3, 0);

        void Awake()
        {
            transform.localPosition = _v3InitPos;
            // Child names must match the prefab; Show, Die and Update use both children.
            _trsNormal = transform.Find("Normal");
            _trsDie = transform.Find("Die");
        }

        void Update()
        {
            // Left of the parent's origin the Normal sprite is flipped on x; otherwise it uses
            // normal scale.
            if (transform.localPosition.x < 0)
            {
                _trsNormal.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                _trsNormal.localScale = new Vector3(1, 1, 1);
            }
        }

        public void Show()
        {
            // Killing first stops a loop still running from an earlier Show before the entry move
            // starts.
            DOTween.Kill(transform);

            _trsNormal.gameObject.SetActive(true);
            _trsDie.gameObject.SetActive(false);
            transform.localPosition = new Vector3(5, 3, 0);
            transform.DOLocalMoveX(1.8f, 0.5f)
                     .OnComplete(() =>
                     {
                         // The 5 second path repeats forever in yoyo and only ends when Die or a
                         // new Show kills the tweens.
                         transform.DOLocalPath(_v3PathPoses, 5f, PathType.CatmullRom, PathMode.Full3D, 10)
                                  .SetLoops(-1, LoopType.Yoyo)
                                  .SetOptions(true, AxisConstraint.None, AxisConstraint.None);
                     });
            _bState = true;
        }

        public void Die()
        {
            if (_bState)
            {
                DOTween.Kill(transform);
                TMonoSingleton<CameraControl>.S.ShakeExtraOnce(0.5f, 15f, 0.2f);

                _trsNormal.gameObject.SetActive(false);
                _trsDie.gameObject.SetActive(true);

                // DOMoveY moves in world space, unlike the local moves in Show. The Die sprite is
                // hidden after the 1.5 second fall.
                transform.DOMoveY(-10, 1.5f)
                         .OnComplete(() => { _trsDie.gameObject.SetActive(false); });

                _bState = false;
            }
        }

    }
}
