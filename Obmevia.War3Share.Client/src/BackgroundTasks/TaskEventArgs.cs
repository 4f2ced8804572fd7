/*
 * Event payloads for a NetworkTask's progress and completion. Progress args compute the percentage
 * once at construction. Speed and time left are derived only when Elapsed is assigned, so both
 * read as zero until then. Finish args carry the result, cancellation flag and error, and Clear
 * lets the result be released.
 */
using System;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public class TaskProgressEventArgs : EventArgs
    {
        private readonly long current;

        private readonly long total;

        private TimeSpan elapsed;

        private readonly NetworkTask task;

        private int speed;

        private readonly int percentage;

        private TimeSpan timeLeft;

        public TaskProgressEventArgs(long current, long total, NetworkTask task)
        {
            this.current = current;
            this.total = total;
            this.task = task;
            // A zero or negative total gives 0 instead of dividing by zero; current 512 of total
            // 2048 gives 25.
            percentage = total > 0 ? (int)(current * 100 / total) : 0;
        }

        public long Current
        {
            get { return current; }
        }

        public long Total
        {
            get { return total; }
        }

        public TimeSpan Elapsed
        {
            get { return elapsed; }
            set
            {
                elapsed = value;
                if (elapsed.Ticks != 0)
                {
        			// The cast applies before the shift, so the per-second rate is divided by
        			// 1024: 204800 over 2 seconds is 102400, shifted to 100.
        			speed = (int) (current/elapsed.TotalSeconds)>>10;
        			// Linear extrapolation from the rate so far: 10 s elapsed with 25 of 100 done
        			// leaves 10*75/25 = 30 s. It is skipped when nothing has arrived yet, to avoid
        			// dividing by zero.
        			if (current != 0)
        				timeLeft = new TimeSpan(elapsed.Ticks*(total - current)/current);
                }
            }
        }

        public NetworkTask Task
        {
            get { return task; }
        }

        public int Percentage
        {
            get { return percentage; }
        }

        public int Speed
        {
            get { return speed; }
        }

        public TimeSpan TimeLeft { get { return timeLeft; } }
    }


    /// <summary>
    /// Elapsed is set after construction, unlike the other values, which are fixed by the
    /// constructor.
    /// </summary>
    public class TaskFinishedEventArgs : EventArgs
    {
        private readonly bool cancelled;

        private readonly Exception error;

        private object result;

        private TimeSpan elapsed;

        private readonly NetworkTask task;

        public TaskFinishedEventArgs(object result, bool cancelled, Exception error, NetworkTask task)
        {
            this.result = result;
            this.cancelled = cancelled;
            this.error = error;
            this.task = task;
        }

        public object Result
        {
            get { return result; }
        }

        public bool Cancelled
        {
            get { return cancelled; }
        }

        public Exception Error
        {
            get { return error; }
        }

        public TimeSpan Elapsed
        {
            get { return elapsed; }
            set { elapsed = value; }
        }

        public NetworkTask Task
        {
            get { return task; }
        }

        /// <summary>
        /// Drops the reference to the result object so the args no longer keep it alive; Result
        /// reads null afterwards.
        /// </summary>
        public void Clear()
        {
            result = null;
        }
    }
}
