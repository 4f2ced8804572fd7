using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.DAL;
using Xunit;

namespace War3Share.Tests
{
    /// <summary>
    /// Settings, database, the settings and PostOffice event sets and the task events of a temp
    /// folder, restored on dispose, so handlers the code under test subscribes go with it.
    /// </summary>
    internal sealed class ClientSandbox : IDisposable
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        private static readonly FieldInfo[] Fields =
        {
            typeof(ClientSettings).GetField("manager", Any), typeof(ClientSettings).GetField("eventSet", Any),
            typeof(PostOffice).GetField("events", Any), typeof(DataProvider).GetField("instance", Any)
        };

        private static readonly FieldInfo[] TaskEvents = typeof(TaskManager).GetEvents().Select(e => typeof(TaskManager).GetField(e.Name, Any)).ToArray();

        private readonly object[] old = Fields.Select(f => f.GetValue(null)).ToArray();

        private readonly object[] oldTaskEvents = TaskEvents.Select(f => f.GetValue(TaskManager.Instance)).ToArray();

        public readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public readonly ConfigManager Settings;

        public ClientSandbox()
        {
            // ReplayStatus follows PostOffice from its static constructor, so it must subscribe to the real set.
            RuntimeHelpers.RunClassConstructor(typeof(ReplayStatus).TypeHandle);
            Directory.CreateDirectory(this.Dir);
            this.Settings = new ConfigManager(Path.Combine(this.Dir, "war3share.settings"));
            object[] fresh = { this.Settings, new EventSet(), new EventSet(), new DataProvider(Path.Combine(this.Dir, "db", "w3sclient.db3")) };
            for (int i = 0; i < Fields.Length; i++)
                Fields[i].SetValue(null, fresh[i]);
            foreach (FieldInfo f in TaskEvents)
                f.SetValue(TaskManager.Instance, null);
        }

        public void Dispose()
        {
            PumpUntil(() => TaskManager.Instance.CurrentTask == null && TaskManager.Instance.GetReadOnlyTasks().Count == 0);
            PostOffice.SelectedReplay = null;
            PostOffice.SelectedReplayInfos = null;
            for (int i = 0; i < Fields.Length; i++)
                Fields[i].SetValue(null, this.old[i]);
            for (int i = 0; i < TaskEvents.Length; i++)
                TaskEvents[i].SetValue(TaskManager.Instance, this.oldTaskEvents[i]);
            Directory.Delete(this.Dir, true);
        }

        /// <summary>
        /// A War3 folder (war3.exe) in the sandbox, set as the War3 path.
        /// </summary>
        public string War3()
        {
            string war3 = Path.Combine(this.Dir, "war3");
            Directory.CreateDirectory(war3);
            File.WriteAllText(Path.Combine(war3, "war3.exe"), "");
            ClientSettings.War3Path = war3;
            return war3;
        }

        /// <summary>
        /// Writes a replay of A (human) against opponent (orc) on map.
        /// </summary>
        public static string Write(string path, string map, string opponent, int length)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, ReplayBuilder.TwoPlayers(map, 0x1234, opponent, length));
            return path;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Any).GetValue(owner);
        }

        /// <summary>
        /// Calls the form's event handler as its control would.
        /// </summary>
        public static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        public static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers every request to the listener, on a free 127.0.0.1 port, with body(); gives
        /// the server setting (host:port).
        /// </summary>
        public static string Serve(HttpListener listener, Func<string> body)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    for (HttpListenerContext ctx; (ctx = listener.GetContext()) != null; ctx.Response.Close())
                    {
                        byte[] data = Encoding.UTF8.GetBytes(body());
                        ctx.Response.OutputStream.Write(data, 0, data.Length);
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
            return "127.0.0.1:" + port;
        }

        /// <summary>
        /// Runs action and answers the modal dialogs it opens, in turn, with answers; any further
        /// dialog is cancelled.
        /// </summary>
        public static T Answer<T>(Func<T> action, params Action<Form>[] answers)
        {
            var queue = new Queue<Action<Form>>(answers);
            var seen = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in new ArrayList(Application.OpenForms))
                        if (f.Modal && seen.Add(f))
                            (queue.Count > 0 ? queue.Dequeue() : (g => g.DialogResult = DialogResult.Cancel))(f);
                };
                timer.Start();
                T result = action();
                Assert.Empty(queue);
                return result;
            }
        }
    }
}
