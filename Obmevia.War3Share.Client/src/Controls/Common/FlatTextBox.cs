/*
 * Draws a one-pixel border in the system ControlDark colour over a TextBox after each paint
 * message the base control handles, giving it a flat outline instead of the native single border.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Obmevia.War3Share.Client.Controls.Common
{
    class FlatTextBox : TextBox
    {
        private const int WM_PAINT = 0x0F;

        public FlatTextBox()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        protected override void WndProc(ref Message m)
        {
            // The base handler paints first, so the rectangle drawn afterwards lands on top of the
            // native border rather than being painted over by it.
            base.WndProc(ref m);

            if (m.Msg == WM_PAINT)
            {
                using (Graphics gx = this.CreateGraphics())
                {
                    DrawRect(gx);
                    gx.Dispose();
                }
            }
        }

        private void DrawRect(Graphics gx)
        {
            using (Pen borderPen = new Pen(Color.FromKnownColor(KnownColor.ControlDark)))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges inside the control.
                gx.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }
    }
}
