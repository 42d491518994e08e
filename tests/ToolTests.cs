/*
 * Checks three helpers: camera sizing on a screen resize, the countdown observable with its
 * subscribers and cancellation, and exception text formatting.
 */
using System;
using System.Collections.Generic;
using GGJ2019.Scripts;
using UniRx;
using UnityEngine;
using Xunit;

namespace GGJ2019.Tests
{
    /// <summary>
    /// Jobs 12 to 14: the pixel-art camera, CountDownTimer and ErrorMessage.
    /// </summary>
    public class ToolTests
    {
        [Fact]
        public void TheCameraSizeFollowsTheScreenInWholePixelScales()
        {
            var game = new Game().Play("2\n1 Space\n1");
            Assert.Equal(7.5f, Camera.main.orthographicSize);

            // The new size is applied on the next frame and also shows up in the log.
            Screen.SetResolution(1000, 960, false, 60);
            game.Play("1");
            Assert.Equal(10f, Camera.main.orthographicSize);
            Assert.Single(game.Times("Camera Main Camera size 10"));
        }

        [Fact]
        public void CountDownTimerCountsToEverySubscriberAfterTickUntilCancelled()
        {
            var game = new Game().Play("1");
            var timer = new GameObject("Timer").AddComponent<CountDownTimer>();
            var first = new List<(int, float)>();
            var second = new List<int>();
            var completed = 0;
            // Each subscriber records its values, and both count a completion.
            timer.CountDownObservable.Subscribe(n => first.Add((n, Time.time)), () => completed++);
            timer.CountDownObservable.Subscribe(second.Add, () => completed++);
            // Nothing is emitted until Tick is called.
            game.Play("60");
            Assert.Empty(first);

            timer.Tick();
            // 960 frames allow 16 seconds. The values run from 15 down to 1, one second apart, and
            // then both subscribers complete.
            game.Play("960");
            Assert.Equal(15, first.Count);
            for (var i = 0; i < 15; i++)
            {
                Assert.Equal(15 - i, first[i].Item1);
                Assert.Equal(first[0].Item2 + i, first[i].Item2, 2);
            }
            Assert.Equal(new[] { 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 }, second);
            Assert.Equal(2, completed);

            var cancelled = new GameObject("Cancelled").AddComponent<CountDownTimer>();
            var values = new List<int>();
            cancelled.CountDownObservable.Subscribe(values.Add);
            cancelled.Tick();
            // Cancelling after 90 frames leaves only the values 15 and 14.
            game.Play("90");
            cancelled.Cancel();
            game.Play("300");
            Assert.Equal(new[] { 15, 14 }, values);
        }

        [Fact]
        public void ErrorMessageGivesTheWholeExceptionText()
        {
            try
            {
                throw new InvalidOperationException("fuse failed");
            }
            catch (Exception e)
            {
                // The text starts with the exception type and message, and it includes the stack
                // trace, which names this method.
                var text = ErrorMessage.create(e);
                Assert.StartsWith("System.InvalidOperationException: fuse failed", text);
                Assert.Contains(nameof(ErrorMessageGivesTheWholeExceptionText), text);
            }
        }
    }
}
