/*
 * Every five seconds this spawns a bomb prefab here, throws it with a random angle and force and
 * plays a pop sound; AddTo ends the interval when this object is destroyed.
 */
using System;
using UniRx;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class BombGenerator : MonoBehaviour
    {
        [SerializeField] private TimeBomb prefab;
        [SerializeField] private AudioSource popSound;
        
        // Start is called before the first frame update
        void Start()
        {
            Observable.Interval(TimeSpan.FromSeconds(5)).Subscribe(_ =>
            {
                var angle = UnityEngine.Random.Range(0, 360);
                // Integer Range excludes its maximum, so angle is 0 to 359 degrees and force 0 to
                // 999.
                var force = UnityEngine.Random.Range(0, 1000);
                Debug.Log("Angle: " + angle + " / Force: " + force);
                var bomb = Instantiate(prefab, transform.position, Quaternion.identity);
                bomb.beThrown(angle, force);
                popSound.PlayOneShot(popSound.clip);
            }).AddTo(this);
        }
    }}
