/*
 * Destroys this house block's GameObject the first time a particle collides with it, using a UniRx
 * trigger.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class HouseBlock : MonoBehaviour
    {
        void Start()
        {
            this.OnParticleCollisionAsObservable().Subscribe(_ =>
            {
                Destroy(this.gameObject); // 消滅
            });
        }
    }}
