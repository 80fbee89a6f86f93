/*
 * Times a demo session by polling. StartDemoTimer records a stop time, attaches save erasure to
 * DemoTimeUp, and starts TimerTick. TimerTick keeps rescheduling itself through LeanTween until
 * the time has passed, then raises the event.
 */
using System;

using UnityEngine;

using LongStory.App;
using LongStory.Serialization;

namespace LongStory.Demo
{
	public static class DemoTimer
    {
        private static DateTime _timerStopsAt;
        /// <summary>
        /// The empty starting handler means raising the event never meets a null delegate.
        /// </summary>
        public static event Action DemoTimeUp = delegate { };

        public static void StartDemoTimer(int in_minutes)
        {
            _timerStopsAt = DateTime.Now + new TimeSpan(0, in_minutes, 0);
            DemoTimeUp -= SaveFile.EraseAllSaveSlots; // Unsubscribe first, to prevent double-subbing.
            DemoTimeUp += SaveFile.EraseAllSaveSlots;
            TimerTick();
        }

        static void TimerTick()
        {
            if(DateTime.Now >= _timerStopsAt)
            {
                // Resetting here matters because no further tick is scheduled once the event
                // fires.
                _timerStopsAt = DateTime.MinValue;
                DemoTimeUp();
            }
            else
            {
                LeanTween.delayedCall(ApplicationManager.instance.timing.secondsBetweenDemoTimerTicks, TimerTick);
            }
        }
    }
}
