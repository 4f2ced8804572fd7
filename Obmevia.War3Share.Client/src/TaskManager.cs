/*
 * Runs queued network tasks one at a time through a single shared instance. AddTask queues a task,
 * and StartWork moves the head of the queue into currentTask, subscribes to its events and starts
 * it. When that task reports it has finished, it is moved to the finished list, currentTask is
 * cleared and the next queued task is started. The running task's started, progress and finished
 * events are re-raised by the manager, and TasksChanged reports the queue, finished list and
 * current task after adds and removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obmevia.War3Share.Client.BackgroundTasks;

namespace Obmevia.War3Share.Client
{
    public class TaskManager
    {
        public static TaskManager Instance
        {
            get { return instance; }
        }

        readonly static TaskManager instance = new TaskManager();

        private TaskManager()
        {
        }

        public event EventHandler<TaskStartedEventArgs> TaskStarted;

        public event EventHandler<TaskFinishedEventArgs> TaskFinished;

        public event EventHandler<TaskProgressEventArgs> TaskProgress;

        public event EventHandler<TasksChangedEventArgs> TasksChanged;

        /// <summary>
        /// Locks are taken in the order tasks, then currentTaskLocker, then finishedTasks. New code
        /// should keep that order so it cannot deadlock with StartWork or the finish handler.
        /// </summary>
        private readonly List<NetworkTask> finishedTasks = new List<NetworkTask>();
        readonly List<NetworkTask> tasks = new List<NetworkTask>();
        NetworkTask currentTask;
        readonly object currentTaskLocker = new object();

        public NetworkTask CurrentTask
        {
            get
            {
                return currentTask;
            }
        }

        /// <summary>
        /// ReadOnlyCollection wraps the live list rather than copying it. The lock therefore covers
        /// only its creation, and later reads see later changes.
        /// </summary>
        public ReadOnlyCollection<NetworkTask> GetReadOnlyTasks()
        {
            lock (tasks)
            {
                return new ReadOnlyCollection<NetworkTask>(tasks);
            }
        }

        public ReadOnlyCollection<NetworkTask> GetReadOnlyFinishedTasks()
        {
            lock (finishedTasks)
            {
                return new ReadOnlyCollection<NetworkTask>(finishedTasks);
            }

        }

        /// <summary>
        /// StartWork runs before TasksChanged is raised, so on an idle manager the new task already
        /// shows as current, not queued.
        /// </summary>
        public void AddTask(NetworkTask task)
        {
            lock (tasks)
            {
                tasks.Add(task);
            }
            StartWork();
            OnTasksChanged(new TasksChangedEventArgs(GetReadOnlyTasks(), GetReadOnlyFinishedTasks(), currentTask));
        }

        private void OnTasksChanged(TasksChangedEventArgs e)
        {
            if (TasksChanged != null)
            {
                TasksChanged(this, e);
            }
        }

        /// <summary>
        /// Affects only queued tasks; the running task was already taken out of this list by
        /// StartWork.
        /// </summary>
        public void RemoveTask(NetworkTask task)
        {
            lock (tasks)
            {
                tasks.Remove(task);
            }
            OnTasksChanged(new TasksChangedEventArgs(GetReadOnlyTasks(), GetReadOnlyFinishedTasks(), currentTask));
        }

        /// <summary>
        /// Asks the running task to cancel. StartWork starts the next task only after the finish
        /// handler has cleared currentTask.
        /// </summary>
        public void CancelCurrent()
        {
            lock (currentTaskLocker)
            {
                if (currentTask != null)
                {
                    currentTask.Cancel();
                }
            }
            StartWork();
        }

        /// <summary>
        /// Does nothing when the queue is empty or a task is already running, so it can be called
        /// after any change.
        /// </summary>
        private void StartWork()
        {
            lock (tasks)
            {
                if (tasks.Count == 0)
                {
                    return; 
                }
                lock (currentTaskLocker)
                {
                    if (currentTask == null)
                    {
                        currentTask = tasks[0];
                        tasks.RemoveAt(0);
                        //绑定进度事件
                        currentTask.TaskStarted += currentTask_TaskStarted;
                        currentTask.TaskProgress += currentTask_TaskProgress;
                        currentTask.TaskFinished += currentTask_TaskFinished;
                        currentTask.Start(); 
                    }
                }
            }
        }

        void currentTask_TaskProgress(object sender, TaskProgressEventArgs e)
        {
            if (TaskProgress != null)
            {
                TaskProgress(this, e);
            }
        }

        void currentTask_TaskStarted(object sender, TaskStartedEventArgs e)
        {
            if (TaskStarted != null)
            {
                TaskStarted(this, e);
            }
        }

        /// <summary>
        /// Forwards the event first, then records the task as finished and clears currentTask under
        /// its lock. Only after the locks are released does it start the next queued task.
        /// </summary>
        void currentTask_TaskFinished(object sender, TaskFinishedEventArgs e)
        {
            if (TaskFinished != null)
            {
                TaskFinished(this, e);
            }
            lock (currentTaskLocker)
            {
                lock (finishedTasks)
                {
                    finishedTasks.Add(currentTask);
                }
                currentTask = null;
            }
            StartWork();
        }

        /// <summary>
        /// True only for tasks still waiting; the running task is no longer in the list.
        /// </summary>
        public bool IsTaskInQueue(NetworkTask task)
        {
            if (task == null)
            {
                return false;
            }
            lock (tasks)
            {
                return tasks.Contains(task);
            }
        }
    }
}
