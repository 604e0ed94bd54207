/*
 * Coroutine building blocks: timed animation loops with a normalised time, a per-frame update
 * loop tied to an owner, and a call delayed in real time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Pelnelin
{
    public static class DalCoroutines
    {
        /// <summary>
        /// Calls step with normalised time, one frame apart, and the last call is with exactly 1
        /// unless step returns false first. With duration 0.5 and frames of 0.2 s, the calls are at
        /// 0, 0.4, 0.8 and 1. A duration of 0 gives a single call with 1.
        /// </summary>
        public static IEnumerator PlayAnimationLoop(float duration, Func<float, bool> step) {
            float time = 0;
            while (true) {
                float nTime = time >= duration ? 1f : time / duration;
                if (!step(nTime) || nTime >= 1f) {
                    yield break;
                }
                yield return null;
                time += Time.deltaTime;
            }
        }

        /// <summary>
        /// Repeats forever and stops only when step returns false. Each pass ends with a call at 1,
        /// waits a frame, then restarts at 0 with counter one higher.
        /// </summary>
        public static IEnumerator PlayAnimationLoopRepeat(float duration, Func<float, int, bool> step) {
            for (int counter = 0; ; counter++) {
                float time = 0;
                while (true) {
                    float nTime = time >= duration ? 1f : time / duration;
                    if (!step(nTime, counter)) {
                        yield break;
                    }
                    yield return null;
                    if (nTime >= 1f) {
                        break;
                    }
                    time += Time.deltaTime;
                }
            }
        }

        public static IEnumerator PlayUpdateLoop(UnityEngine.Object owner, Func<bool> step) {
            // The owner is checked first, so step is not called once the owner has been destroyed.
            while (owner != null && step()) {
                yield return null;
            }
        }

        public static IEnumerator CallDelayedRealTime(Action action, float seconds) {
            // Real time ignores Time.timeScale, so the delay still runs out when the game is
            // paused with a scale of 0.
            yield return new WaitForSecondsRealtime(seconds);
            action();
        }
    }
}
