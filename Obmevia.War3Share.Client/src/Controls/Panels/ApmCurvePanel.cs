/*
 * Plots one APM line per selected player, sampled once per Interval. ShowPlayersInfo fills curves
 * with each player and that player's sampled values. OnPaint scales all lines to the largest value
 * and the longest curve, then draws the axes, their labels and a colored name legend.
 * ClearLastStatus empties curves, and while it is empty OnPaint draws nothing beyond the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Draws the APM of each selected player minute by minute, one line per player in the
    /// player's color.
    /// </summary>
    public class ApmCurvePanel : PlayerInfomationPanel
    {
        /// <summary>
        /// Sampling interval in milliseconds; 60000 gives one point per minute.
        /// </summary>
        private const int Interval = 60000;
        /// <summary>
        /// Margin in pixels around the plot area; the text labels sit inside it.
        /// </summary>
        private const int Gap = 40;

        private System.ComponentModel.IContainer components = null;
        private readonly List<KeyValuePair<Player, List<float>>> curves = new List<KeyValuePair<Player, List<float>>>();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ApmCurvePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "ApmCurvePanel";
            this.Size = new System.Drawing.Size(567, 355);
            this.ResumeLayout(false);
        }

        #endregion

        public ApmCurvePanel()
        {
            InitializeComponent();
            // Repaints the whole control on resize, since every point position depends on the
            // client size.
            this.ResizeRedraw = true;
        }

        protected override void ClearLastStatus()
        {
            this.curves.Clear();
            this.Invalidate();
        }

        protected override void ShowPlayersInfo()
        {
            // The game length is passed in milliseconds, the same unit as Interval.
            int totalTime = (int)this.SelectedReplay.GameLength.TotalMilliseconds;
            foreach (Player player in this.SelectedPlayers)
            {
                this.curves.Add(new KeyValuePair<Player, List<float>>(player, player.ActionDetails.GetAPMCurve(Interval, totalTime)));
            }
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.curves.Count == 0)
            {
                return;
            }

            // Starting max at 1 keeps the division below away from zero, and curves that are all
            // zero lie on the x axis.
            float max = 1;
            int points = 0;
            foreach (KeyValuePair<Player, List<float>> curve in this.curves)
            {
                points = Math.Max(points, curve.Value.Count);
                foreach (float apm in curve.Value)
                {
                    max = Math.Max(max, apm);
                }
            }

            // For a 567×355 client this gives an area at (40, 20) of 487×315, so the bottom is at
            // y 335, leaving Gap/2 above and below the plot and Gap on each side.
            Rectangle area = new Rectangle(Gap, Gap / 2, this.ClientSize.Width - Gap * 2, this.ClientSize.Height - Gap);
            Graphics g = e.Graphics;
            g.DrawLine(Pens.Black, area.Left, area.Top, area.Left, area.Bottom);
            g.DrawLine(Pens.Black, area.Left, area.Bottom, area.Right, area.Bottom);
            g.DrawString(max.ToString("0"), this.Font, Brushes.Black, 2, area.Top);
            g.DrawString("0", this.Font, Brushes.Black, 2, area.Bottom - this.Font.Height);
            // The x axis is labelled with the length of the longest curve, taken as minutes.
            g.DrawString(points + "分钟", this.Font, Brushes.Black, area.Right - Gap, area.Bottom + 2);

            int legendY = area.Top;
            foreach (KeyValuePair<Player, List<float>> curve in this.curves)
            {
                Color color = Color.FromName(curve.Key.Color.ToString());
                // DrawLines needs at least two points, and since points is at least Count, this
                // also keeps points - 1 above zero.
                if (curve.Value.Count > 1)
                {
                    PointF[] line = new PointF[curve.Value.Count];
                    for (int i = 0; i < line.Length; i++)
                    {
                        // x spreads indices from 0 to points - 1 across the full width, e.g. with
                        // 11 points over 487 px index 5 lands 243.5 px from the left. y is value /
                        // max of the height up from the bottom.
                        line[i] = new PointF(area.Left + (float)area.Width * i / (points - 1),
                            area.Bottom - area.Height * curve.Value[i] / max);
                    }
                    using (Pen pen = new Pen(color, 2))
                    {
                        g.DrawLines(pen, line);
                    }
                }
                using (Brush brush = new SolidBrush(color))
                {
                    // The name is drawn even for a curve too short to plot, so the legend still
                    // lists every player.
                    g.DrawString(curve.Key.Name, this.Font, brush, area.Left + 4, legendY);
                }
                legendY += this.Font.Height + 2;
            }
        }
    }
}
