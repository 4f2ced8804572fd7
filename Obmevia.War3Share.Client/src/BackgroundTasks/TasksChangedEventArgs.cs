/*
 * Event data for task notifications. One class wraps the task that has just started; the other
 * holds the task sequence, the finished tasks and the current task. Each value is set once in a
 * constructor and exposed read-only.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.Client.BackgroundTasks
{
    public class TaskStartedEventArgs : EventArgs
    {
        private readonly NetworkTask task;

        public TaskStartedEventArgs(NetworkTask task)
        {
            this.task = task;
        }

        public NetworkTask Task
        {
            get { return task; }
        }
    }

    public class TasksChangedEventArgs : EventArgs
    {
        private readonly NetworkTask currentTask;
        private readonly IEnumerable<NetworkTask> finishedTasks;
        private readonly IEnumerable<NetworkTask> tasks;

        /// <summary>
        /// The sequences are kept by reference, not copied, so if live collections are passed in,
        /// handlers see any later changes to them.
        /// </summary>
        public TasksChangedEventArgs(IEnumerable<NetworkTask> tasks, IEnumerable<NetworkTask> finishedTasks, NetworkTask currentTask)
        {
            this.tasks = tasks;
            this.finishedTasks = finishedTasks;
            this.currentTask = currentTask;
        }

        public IEnumerable<NetworkTask> Tasks
        {
            get { return tasks; }
        }

        public IEnumerable<NetworkTask> FinishedTasks
        {
            get { return finishedTasks; }
        }

        public NetworkTask CurrentTask
        {
            get { return currentTask; }
        }
    }
}
