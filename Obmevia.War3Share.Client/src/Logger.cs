/*
 * Collects timestamped log lines in an in-memory list and appends them to log.txt in the
 * application's startup folder. Info only buffers, while Error and Exception buffer and then flush
 * at once. As a result, info lines reach disk only with the next error, exception, Flush or Close.
 * Both Log and Flush lock on the list itself, so calls from different threads don't interleave.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace Obmevia.War3Share.Client
{
    sealed class Logger
    {
        private Logger()
        {
            buffer = new List<string>();
        }
        private string version;
        /// <summary>
        /// Returns the single shared instance; the static field is already set by its initializer,
        /// so the null branch normally doesn't run.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Logger();
                }
                return instance;
            }
        }

        private List<string> buffer;

        private void Log(string category, string message)
        {
            Monitor.Enter(buffer);
            try
            {
                // Each line holds a millisecond timestamp, the category, the current thread's name
                // (empty if the thread is unnamed) and the message.
                buffer.Add(string.Format("{0} {1} \t{2}\t {3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"), category, Thread.CurrentThread.Name, message));
            }
            finally
            {
                Monitor.Exit(buffer);
            }

        }

        public void Info(string info)
        {
            Log("INFO", info);
        }

        public void Info(string format, params object[] parameters)
        {
            Info(string.Format(format, parameters));
        }

        /// <summary>
        /// 存储一些应用程序出错信息。
        /// </summary>
        /// <param name="error">错误信息</param>
        public void Error(string error)
        {
            Log("ERROR", error);
            Flush();
        }

        /// <summary>
        /// 存储一些应用程序出错信息。
        /// </summary>
        /// <param name="format">错误信息格式</param>
        /// <param name="parameters">错误信息格式化的参数</param>
        public void Error(string format, params object[] parameters)
        {
            Error(string.Format(format, parameters));
        }

        public void Exception(Exception ex)
        {
            if (version == null)
            {
                // The assembly version is read once and cached for later exception entries.
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            Log("Exception", string.Format("{0}: {1}\r\n{2}\r\nWar3Share {3}", ex.GetType().FullName, ex.Message, ex.StackTrace,version));
            Flush();
        }

        /// <summary>
        /// Calls are removed from builds that don't define DEBUG, and their arguments are then not
        /// evaluated.
        /// </summary>
        [Conditional("DEBUG")]
        public void Debug(string info)
        {
            Log("DEBUG", info);
        }

        [Conditional("DEBUG")]
        public void Debug(string format, params object[] parameters)
        {
        }

        public void Flush()
        {
            Monitor.Enter(buffer);
            try
            {
                if (buffer.Count > 0)
                {
                    string filename = Path.Combine(Application.StartupPath, "log.txt");
                    // Opens the file in append mode with UTF-8, so each flush adds to the existing
                    // file.
                    StreamWriter writer = new StreamWriter(filename, true, Encoding.UTF8);
                    try
                    {
                        for (int i = 0; i < buffer.Count; i++)
                        {
                            writer.WriteLine(buffer[i]);
                        }
                        // The buffer is emptied only after every line has been written; if a write
                        // throws, the lines stay buffered for the next flush.
                        buffer.RemoveRange(0, buffer.Count);
                    }
                    finally
                    {
                        writer.Dispose();
                    }
                }
            }
            finally
            {
                Monitor.Exit(buffer);
            }
        }

        private static Logger instance = new Logger();

        /// <summary>
        /// Writes any lines still buffered; those lines are lost if the process exits without this
        /// or another flush.
        /// </summary>
        public void Close()
        {
            Flush();
        }
    }
}
