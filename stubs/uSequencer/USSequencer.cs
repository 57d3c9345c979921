// Stand-in for the WellFired uSequencer cut-scene player. The sequence's tracks (camera moves,
// animations, events) are not played here: the component runs the sequence's clock from Play to
// Duration and then reports that playback finished.
using System;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        // Length of the sequence in seconds, as set on the sequence object.
        public float Duration;

        public Action<USSequencer> PlaybackFinished;
        public Action<USSequencer> PlaybackStopped;

        private bool playing;
        private float runningTime;

        /// <summary>
        /// Position in the sequence in seconds; setting it jumps there, e.g. to join a sequence
        /// already under way.
        /// </summary>
        public float RunningTime
        {
            get { return runningTime; }
            set { runningTime = Mathf.Clamp(value, 0f, Duration); }
        }

        public void Play()
        {
            playing = true;
        }

        private void Update()
        {
            if (!playing)
            {
                return;
            }
            runningTime = Mathf.Min(runningTime + Time.deltaTime, Duration);
            if (runningTime >= Duration)
            {
                playing = false;
                if (PlaybackFinished != null)
                {
                    PlaybackFinished(this);
                }
            }
        }
    }
}
