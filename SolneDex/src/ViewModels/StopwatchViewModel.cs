/*
 * Measures running time across start and stop segments: accum holds the finished segments, and
 * segmentStartTime marks an open one. ElapsedTime is recomputed only when UpdateElapsedTime is
 * called, so the caller must poll it to show a live value. Reset, Start, Stop and
 * UpdateElapsedTime share one lock.
 */
namespace SolneDex.ViewModels
{
    using System;

    public class StopwatchViewModel : ViewModel
    {
        private object lockObject = new object();
        private TimeSpan accum;
        private DateTime? segmentStartTime;
        private TimeSpan elapsedTime;

        /// <summary>
        /// Clears only the finished time; an open segment keeps running and still counts from its
        /// own start.
        /// </summary>
        public void Reset()
        {
            lock (this.lockObject)
            {
                this.accum = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Calling Start while already running keeps the original start time.
        /// </summary>
        public void Start()
        {
            lock (this.lockObject)
            {
                if (!this.segmentStartTime.HasValue)
                {
                    this.segmentStartTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Example: running for 3 s, stopping, then running for 2 s more and stopping again leaves
        /// 5 s in accum.
        /// </summary>
        public void Stop()
        {
            lock (this.lockObject)
            {
                if (this.segmentStartTime.HasValue)
                {
                    this.accum += this.GetSegmentElapsed();
                    this.segmentStartTime = null;
                }
            }
        }

        public TimeSpan ElapsedTime
        {
            get
            {
                return this.elapsedTime;
            }
            set
            {
                this.elapsedTime = value;
                this.NotifyPropertyChanged("ElapsedTime");
            }
        }

        public void UpdateElapsedTime()
        {
            lock (this.lockObject)
            {
                this.ElapsedTime = this.accum + this.GetSegmentElapsed();
            }
        }

        private TimeSpan GetSegmentElapsed()
        {
            if (!this.segmentStartTime.HasValue)
            {
                return TimeSpan.Zero;
            }
            return DateTime.Now - this.segmentStartTime.Value;
        }
    }
}
