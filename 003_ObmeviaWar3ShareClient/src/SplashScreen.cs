using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 启动画面. It runs on its own thread so the bar moves while the start blocks the main
    /// thread. Each SetStatus is a step: the bar jumps to the share of the start time that step
    /// took last time (SplashPercentages) and creeps by SplashIcrement per tick in between.
    /// </summary>
    internal class SplashScreen : Form
    {
        private const int TimerInterval = 50;

        private static readonly object locker = new object();
        private static bool showing;
        private static Thread thread;
        private static Stopwatch watch;
        private static string status = string.Empty;
        private static double progress;
        private static double increment;
        private static List<double> lastPercentages;
        private static List<long> stepTimes;
        private static bool closeRequested;

        public static void ShowSplashScreen()
        {
            if (showing)
                return;
            increment = ClientSettings.SplashIcrement;
            lastPercentages = new List<double>();
            if (!string.IsNullOrEmpty(ClientSettings.SplashPercentages))
            {
                foreach (string p in ClientSettings.SplashPercentages.Split(' '))
                    lastPercentages.Add(double.Parse(p, CultureInfo.InvariantCulture));
            }
            stepTimes = new List<long>();
            watch = Stopwatch.StartNew();
            showing = true;
            closeRequested = false;
            // The form is made on its own thread, so its timer ticks there.
            thread = new Thread(() => Application.Run(new SplashScreen())) { Name = "Splash", IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void SetStatus(string status)
        {
            if (!showing)
                return;
            lock (locker)
            {
                SplashScreen.status = status;
                stepTimes.Add(watch.ElapsedMilliseconds);
                if (stepTimes.Count <= lastPercentages.Count)
                    progress = Math.Max(progress, lastPercentages[stepTimes.Count - 1]);
            }
        }

        /// <summary>
        /// Stores this start's timing for the next one, then waits for the splash thread to close
        /// the form, so the main window comes up with the splash gone.
        /// </summary>
        public static void CloseForm()
        {
            if (!showing)
                return;
            lock (locker)
            {
                double total = Math.Max(1, watch.ElapsedMilliseconds);
                string[] percentages = new string[stepTimes.Count];
                for (int i = 0; i < stepTimes.Count; i++)
                    percentages[i] = (stepTimes[i] / total).ToString("0.###", CultureInfo.InvariantCulture);
                ClientSettings.SplashPercentages = string.Join(" ", percentages);
                ClientSettings.SplashIcrement = TimerInterval / total;
                closeRequested = true;
            }
            thread.Join();
            showing = false;
        }

        private IContainer components;
        private PictureBox pictureBox1;
        private Label lblStatus;
        private ProgressBar progressBar1;
        private System.Windows.Forms.Timer timer1;

        private SplashScreen()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            lock (locker)
            {
                if (closeRequested)
                {
                    timer1.Stop();
                    this.Close();
                    return;
                }
                // The bar does not pass the next step's share before that step arrives.
                double limit = stepTimes.Count < lastPercentages.Count ? lastPercentages[stepTimes.Count] : 1;
                progress = Math.Max(progress, Math.Min(progress + increment, limit));
                progressBar1.Value = (int)(Math.Min(progress, 1) * progressBar1.Maximum);
                lblStatus.Text = status;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Obmevia.War3Share.Client.Properties.Resources.watchreplays;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(266, 96);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 116);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(125, 12);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "正在启动War3Share...";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 134);
            this.progressBar1.Maximum = 1000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(266, 12);
            this.progressBar1.TabIndex = 2;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = TimerInterval;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 158);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "War3Share";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
