/*
 * Keeps a reactive count of this object's direct children, resampled every frame. A
 * ReactiveProperty only notifies subscribers when the number actually changes.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class PlayerHouse : MonoBehaviour
    {
        private IntReactiveProperty blockCount;

        private void Awake()
        {
            // Set in Awake so BlockCount is valid before any other Start runs.
            blockCount = new IntReactiveProperty(transform.childCount);
        }

        // Start is called before the first frame update
        void Start()
        {
            this.UpdateAsObservable()
                .Subscribe(_ =>
                {
                    blockCount.Value = transform.childCount;
                });
        }

        public IObservable<int> BlockCountAsObservable()
        {
            return blockCount;
        }

        public int BlockCount()
        {
            return blockCount.Value;
        }
    }
}
