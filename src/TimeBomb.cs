/*
 * A liftable bomb stays frozen until it is lit. Tyakka then starts its animation and a countdown
 * of remainingTime seconds. When the countdown ends, or when particles hit it, the bomb explodes
 * only once: it spawns the effect and destroys itself.
 */
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class TimeBomb : LiftableItem
    {
        [SerializeField]
        private GameObject explosionEffect;

        [SerializeField]
        private float remainingTime;

        private Animator animator;
        private bool exploded;

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
            // Animation paused at speed 0 until Tyakka, so an unlit bomb shows no fuse animation.
            animator.speed = 0;

        }

        public void Tyakka()
        {
            animator.speed = 1;
            StartCoroutine(TimeExplodeCo(remainingTime));
        }

        private void Explode()
        {
            // Destroy waits for the frame's end, so later calls in the same frame do nothing.
            if (exploded) return;
            exploded = true;
            // Stops the countdown so it cannot fire again after a particle-triggered explosion.
            StopAllCoroutines();
            Instantiate(explosionEffect, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        IEnumerator TimeExplodeCo(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Explode();
        }
        
        void OnParticleCollision(GameObject other)
        {
            var p = other.GetComponent<ParticleSystem>();
            // The length comes from the other system's reported collision count; if it is zero the
            // loop does not run and the bomb is unharmed.
            ParticleCollisionEvent[] events = new ParticleCollisionEvent[p.GetSafeCollisionEventSize()];
            foreach (var d in events)
            {
                // Runs once per reported event; only the first call explodes.
                Explode();
            }
        }
    }
}
