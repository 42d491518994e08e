/*
 * Provides a shared countdown that ticks once per second from startTime down to 1. Awake builds it
 * as a published stream and exposes it through CountDownObservable so listeners can subscribe
 * early. Tick connects it so the ticks begin, and Cancel disposes that connection to stop them.
 */
using System;
using UniRx;
using UnityEngine;

namespace GGJ2019.Scripts
{
    public class CountDownTimer : MonoBehaviour
    {
        [SerializeField] private int startTime = 15;
    
        public IObservable<int> CountDownObservable { get; private set; }
    
        private IConnectableObservable<int> countDownObservable;
    
        private IDisposable disposable;
    
        private void Awake ()
        {
            // カウントダウンするストリームを定義
            countDownObservable = CreateCountDownObservable(startTime).Publish();
    
            // 投げっ放しにして良いようにnull対策したメソッドはpublicしない
            CountDownObservable = countDownObservable;
        }
    
        /// <summary>
        /// カウントダウンするストリームを返す
        /// </summary>
        private IObservable<int> CreateCountDownObservable(int CountTime)
        {
            // Timer emits 0, 1, 2 and so on, starting at once; with the default 15 the subtraction
            // gives 15 down to 1, and TakeWhile completes the stream at 0.
            return 
                Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
                    .Select(x => (int)(CountTime - x))
                    .TakeWhile(x => x > 0);
        }
    
        public void Tick()
        {
            disposable = countDownObservable.Connect();
        }
    
        public void Cancel()
        {
            disposable.Dispose();
        }
    }}
