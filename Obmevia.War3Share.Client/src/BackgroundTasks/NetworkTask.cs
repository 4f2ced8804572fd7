/*
 * Base for background network jobs, each with its own WebClient. Start marks the task as started,
 * starts a stopwatch and calls the subclass's Work. Work raises the started, progress and finished
 * events through the protected On methods. Progress and finished arguments get the stopwatch's
 * elapsed time, measured from Start. Event subscription locks on the instance, and Dispose
 * releases the WebClient.
 */
using System;
using System.Diagnostics;
using System.Net;
using Obmevia.War3Share.Client.Exceptions;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public abstract class NetworkTask : IDisposable
    {
        protected WebClient client = new WebClient();
        private readonly Stopwatch watch = new Stopwatch();
        /// <summary>
        /// Static, so calls to Start on every task instance are serialized, including the time each
        /// Work call takes.
        /// </summary>
        private static readonly object startedlock = new object();
        private EventHandler<TaskStartedEventArgs> _taskStarted;
        private EventHandler<TaskFinishedEventArgs> _taskFinished;
        private EventHandler<TaskProgressEventArgs> _taskReport;
        /// <summary>
        /// Set once in Start and never cleared, so a task instance can run only once.
        /// </summary>
        private bool started;

        public event EventHandler<TaskStartedEventArgs> TaskStarted
        {
            add
            {
                lock (this)
                    _taskStarted += value;
            }
            remove
            {
                lock (this)
                    _taskStarted -= value;
            }
        }

        public event EventHandler<TaskFinishedEventArgs> TaskFinished
        {
            add
            {
                lock (this)
                    _taskFinished += value;
            }
            remove
            {
                lock (this)
                    _taskFinished -= value;
            }
        }

        public event EventHandler<TaskProgressEventArgs> TaskProgress
        {
            add
            {
                lock (this)
                    _taskReport += value;
            }
            remove
            {
                lock (this)
                    _taskReport -= value;
            }
        }

        public void Start()
        {
            Logger.Instance.Info("starting task {0}", this);
            lock (startedlock)
            {
                // A second Start on the same instance throws instead of running Work again.
                if (started)
                    throw new ClientException("任务已经启动");
                started = true;
                watch.Start();
                Work();
            }
        }

        protected abstract void Work();


        public virtual void Cancel()
        {
            // Asks the WebClient to stop; its completion event still fires, with Cancelled set.
            client.CancelAsync();
        }

        protected virtual void OnTaskStarted()
        {
            if (_taskStarted != null)
                _taskStarted(this, new TaskStartedEventArgs(this));
        }

        protected virtual void OnTaskFinished(TaskFinishedEventArgs e)
        {
            // The watch stops before Elapsed is read, so the finished event reports the total time
            // since Start.
            watch.Stop();
            e.Elapsed = watch.Elapsed;
            if (_taskFinished != null)
                _taskFinished(this, e);
        }

        protected virtual void OnTaskProgress(TaskProgressEventArgs e)
        {
            if (_taskReport != null)
            {
                // Elapsed is filled in only when a progress subscriber exists.
                e.Elapsed = watch.Elapsed;
                _taskReport(this, e);
            }
        }

        public override string ToString()
        {
            return "网络任务";
        }

        public void Dispose()
        {
            client.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
