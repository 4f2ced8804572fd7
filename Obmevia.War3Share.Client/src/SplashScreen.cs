/*
 * Drives one static splash form through ShowSplashScreen, one SetStatus per start-up step, and
 * CloseForm, all sharing the static timing state. Progress is predicted from the shares saved by
 * the previous start, and CloseForm writes this start's shares back to ClientSettings for the next
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 启动画面. Each SetStatus is a step: the bar jumps to the share of the start time that step
    /// took last time (SplashPercentages) and creeps by SplashIcrement per timer interval of time
    /// passed, never past the next step's share before that step arrives. It lives on the main
    /// thread (libgdiplus does not draw text on two threads at once), so it is repainted at each
    /// step and its timer runs while a dialog's loop pumps messages.
    /// </summary>
    internal class SplashScreen : Form
    {
        private const int TimerInterval = 50;

        private static SplashScreen form;
        private static Stopwatch watch;
        private static long lastUpdate;
        private static double progress;
        private static double increment;
        private static List<double> lastPercentages;
        private static List<long> stepTimes;

        public static void ShowSplashScreen()
        {
            // A second call while the form is open is ignored; SetStatus and CloseForm likewise do
            // nothing when no form is shown.
            if (form != null)
                return;
            increment = ClientSettings.SplashIcrement;
            lastPercentages = new List<double>();
            if (!string.IsNullOrEmpty(ClientSettings.SplashPercentages))
            {
                // Shares are space-separated and in invariant culture, as CloseForm writes them.
                foreach (string p in ClientSettings.SplashPercentages.Split(' '))
                    lastPercentages.Add(double.Parse(p, CultureInfo.InvariantCulture));
            }
            stepTimes = new List<long>();
            progress = 0;
            lastUpdate = 0;
            watch = Stopwatch.StartNew();
            form = new SplashScreen();
            form.Show();
            // Lets the form paint before start-up work holds the thread.
            Application.DoEvents();
        }

        public static void SetStatus(string status)
        {
            if (form == null)
                return;
            stepTimes.Add(watch.ElapsedMilliseconds);
            // The nth step lifts the bar to at least the nth saved share; with saved "0.2 0.5
            // 0.9", the second call sets at least 0.5. Steps beyond the saved list only creep.
            if (stepTimes.Count <= lastPercentages.Count)
                progress = Math.Max(progress, lastPercentages[stepTimes.Count - 1]);
            form.lblStatus.Text = status;
            form.UpdateProgress();
            // Forces repaints now, because the busy thread does not paint until it pumps messages.
            form.lblStatus.Refresh();
            form.progressBar1.Refresh();
        }

        /// <summary>
        /// Stores this start's timing for the next one and closes the splash.
        /// </summary>
        public static void CloseForm()
        {
            if (form == null)
                return;
            // At least 1 ms, so the shares below never divide by zero.
            double total = Math.Max(1, watch.ElapsedMilliseconds);
            string[] percentages = new string[stepTimes.Count];
            // A step reached at 300 ms of a 1200 ms start is stored as "0.25".
            for (int i = 0; i < stepTimes.Count; i++)
                percentages[i] = (stepTimes[i] / total).ToString("0.###", CultureInfo.InvariantCulture);
            ClientSettings.SplashPercentages = string.Join(" ", percentages);
            // The creep per tick is one interval's share of this start; a 2000 ms start gives
            // 0.025 per 50 ms.
            ClientSettings.SplashIcrement = TimerInterval / total;
            form.Close();
            form.Dispose();
            form = null;
        }

        private void UpdateProgress()
        {
            long now = watch.ElapsedMilliseconds;
            double limit = stepTimes.Count < lastPercentages.Count ? lastPercentages[stepTimes.Count] : 1;
            // Creep scales with real elapsed time, so missed ticks are made up: with increment
            // 0.025 and 100 ms since the last update, the bar gains 0.05, up to limit. The outer
            // Max keeps the bar from moving back when a step has already pushed it past limit.
            progress = Math.Max(progress, Math.Min(progress + increment * (now - lastUpdate) / TimerInterval, limit));
            lastUpdate = now;
            // Maximum is 1000, so progress 0.5 shows as 500.
            progressBar1.Value = (int)(Math.Min(progress, 1) * progressBar1.Maximum);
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
            UpdateProgress();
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
            this.lblStatus.Location = new System.Drawing.Point(12, 116);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(266, 16);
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
