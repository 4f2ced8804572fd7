using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Obmevia.War3Share.Client.Controls.Common
{
    /// <summary>
    /// A label that opens its Url in the default browser when clicked.
    /// </summary>
    public class LinkedLabel : Label
    {
        public LinkedLabel()
        {
            this.Cursor = Cursors.Hand;
        }

        public string Url { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!string.IsNullOrEmpty(this.Url))
            {
                Process.Start(this.Url);
            }
        }
    }
}
