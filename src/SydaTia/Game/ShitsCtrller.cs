/*
 * Controls a group of sprites and a particle effect that appear and disappear together. Awake
 * hides them. Show places the object at a fixed local position and fades the sprites in over half
 * a second. ThrowAway fades them out. State reports which call was made last.
 */
using UnityEngine;
using DG.Tweening;

namespace SydaTia.Game
{
    public class ShitsCtrller : MonoBehaviour
    {
        public SpriteRenderer[] ShitRenders;
        public ParticleSystem ShitParticle;

        public bool State
        {
            get
            {
                return _bState;
            }
        }

        /// <summary>
        /// Set as soon as Show or ThrowAway is called, not when the fade ends, so it changes before
        /// the tween finishes.
        /// </summary>
        private bool _bState;

        void Awake()
        {
            for (int i = 0; i < ShitRenders.Length; i++)
            {
                ShitRenders[i].color = Color.clear;
            }

            ShitParticle.Stop();
        }

        public void Show()
        {
            // Show always moves the object back to the same local position before it appears.
            transform.localPosition = new Vector3(-1.5f, -2, 0);

            for (int i = 0; i < ShitRenders.Length; i++)
            {
                // Setting the color to clear first makes the fade always start from transparent,
                // even when Show is called again while visible.
                ShitRenders[i].color = Color.clear;
                ShitRenders[i].DOColor(Color.white, 0.5f);
            }

            ShitParticle.Play();

            _bState = true;
        }

        public void ThrowAway()
        {
            for (int i = 0; i < ShitRenders.Length; i++)
            {
                ShitRenders[i].DOColor(Color.clear, 0.5f);
            }

            // The particle system is stopped at the start of the fade-out, while the sprites fade
            // over the next half second.
            ShitParticle.Stop();

            _bState = false;
        }
    }
}
