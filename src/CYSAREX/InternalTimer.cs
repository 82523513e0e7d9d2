/*
 * A value-type stopwatch that adds Time.deltaTime and one frame on each Update call, and turns
 * those totals into progress ratios. Because it is a struct, calling Update on a copy leaves the
 * stored timer unchanged.
 */
using UnityEngine;

namespace CYSAREX
{
    public struct InternalTimer
    {
        public float Timer
        {
            get;
            set;
        }
        public int FrameCounter
        {
            get;
            set;
        }
        public void Update()
        {
            Timer += Time.deltaTime;
            ++FrameCounter;
        }
        public void Reset()
        {
            Timer = 0.0f;
            FrameCounter = 0;
        }
        public float GetRateTime(float time)
        {
            if (time <= 0.0f)
            {
                return 1.0f;
            }
            // The ratio is not clamped: 3 seconds into a 2-second span gives 1.5.
            return Timer / time;
        }
        public float GetRateTime(float time, float delay)
        {
            if (Timer - delay <= 0.0f)
            {
                return 0.0f;
            }
            else if (time <= 0.0f)
            {
                return 1.0f;
            }
            // Progress counts from the end of the delay: Timer 1.5, delay 0.5 and time 2 give 0.5.
            return (Timer - delay) / time;
        }
        public float GetRateFrame(int frame)
        {
            if (frame <= 0.0f)
            {
                return 1.0f;
            }
            return (float)FrameCounter / (float)frame;
        }
        public float GetFrameTimer()
        {
            return ((float)FrameCounter / (float)Application.targetFrameRate);
        }
    }
}
