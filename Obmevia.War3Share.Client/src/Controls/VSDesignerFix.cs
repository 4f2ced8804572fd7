/*
 * Walks from the control up through its parents and returns true at the first site that reports
 * design mode. It returns false when no site in the chain does. A null control throws.
 */
using System;
using System.Windows.Forms;

namespace Obmevia.War3Share.Client.Controls
{
    class VSDesignerFix
    {
        public static bool IsInDesignMode(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            bool inDesignMode = false;

            Control target = control;

            do
            {
                System.ComponentModel.ISite site = target.Site;

                if (site != null)
                {
                    inDesignMode = site.DesignMode;

                    if (inDesignMode)
                        break;
                }

                target = target.Parent;
            }
            while (target != null);

            return inDesignMode;

        }
    }
}
