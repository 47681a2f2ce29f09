/*
 * Plays a mood reaction: the fade sprites appear one after another, then a happy or sad sprite
 * fades in and shakes. Update counts down a fixed time and then fades every sprite back out.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace SydaTia.Game
{
    public class KimochiCtrller : MonoBehaviour
    {
        public List<SpriteRenderer> sprFades;

        public SpriteRenderer sprHappy;

        public SpriteRenderer sprSad;

        private float _fKimochiTime = 2.0f;
        /// <summary>
        /// Seconds left before the mood display fades out; SetKimochii resets it to _fKimochiTime.
        /// </summary>
        private float _fKimochiCounter = 0;

        public void SetKimochii(bool state)
        {
            if (sprFades != null)
            {
                for (int i = 0; i < sprFades.Count; i++)
                {
                    sprFades[i].gameObject.SetActive(true);

                    sprFades[i].color = new Color(1, 1, 1, 0);
                    sprFades[i].DOKill();
                    // Staggered starts: with three sprites they begin fading in at 0, 0.2 and 0.4
                    // seconds.
                    sprFades[i].DOFade(1, 0.5f)
                                .SetDelay(i * 0.2f);
                }
            }

            sprHappy.gameObject.SetActive(state);
            sprSad.gameObject.SetActive(!state);

            var tarSpr = state ? sprHappy : sprSad;
            tarSpr.color = new Color(1, 1, 1, 0);
            tarSpr.DOKill();
            // The 0.6 second delay starts the mood sprite after the staggered fades. DOKill first
            // stops any fade left from an earlier call.
            tarSpr.DOFade(1, 0.5f)
                .SetDelay(0.6f)
                .OnComplete(() =>
                {
                    tarSpr.transform.DOKill();
                    tarSpr.transform.DOShakeScale(0.2f, 0.2f, 20, 90);
                });

            // Restarting the counter means a new mood shown before the fade-out keeps everything
            // visible for another 2 seconds.
            _fKimochiCounter = _fKimochiTime;
        }

        void Awake()
        {
            sprHappy.gameObject.SetActive(false);
            sprSad.gameObject.SetActive(false);
            sprFades.ForEach(p => p.gameObject.SetActive(false));
        }

        void Update()
        {
            if (_fKimochiCounter > 0)
            {
                _fKimochiCounter -= Time.deltaTime;
                if (_fKimochiCounter <= 0)
                {
                    // Fading out only lowers alpha; the objects stay active until the next
                    // SetKimochii or Awake.
                    sprFades.ForEach(p => {
                        p.DOKill();
                        p.DOFade(0, 0.5f);
                    });

                    sprHappy.DOKill();
                    sprHappy.DOFade(0, 0.5f);
                    sprSad.DOKill();
                    sprSad.DOFade(0, 0.5f);
                }
            }
        }
    }
}
