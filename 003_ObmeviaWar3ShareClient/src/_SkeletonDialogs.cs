// SKELETON (compile only): replaced by the dialogs (issue 9). Delete this file when the real classes exist.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.Utility;

namespace Obmevia.War3Share.Client.Dialogs
{
    public class RenameSettingsForm : Form { public RenameSettingsForm(Replay sample) { throw new NotImplementedException(); } }
    public class MassSaveForm : Form
    {
        public MassSaveForm() { throw new NotImplementedException(); }
        public MassSaveForm(string dir) { throw new NotImplementedException(); }
    }
    public class ReplaySearchForm : Form { }
    public class ReplayNoteForm : Form
    {
        public ReplayNoteForm(Dictionary<string, string> customData) { throw new NotImplementedException(); }
        public Dictionary<string, string> Notes { get { throw new NotImplementedException(); } }
    }
}

namespace Obmevia.War3Share.Client
{
    public class FirstRunForm : Form { public bool OK { get { throw new NotImplementedException(); } } }
}

namespace Obmevia.War3Share.Client.AutoUpdate
{
    public class UpgradeConfirmForm : Form { public UpgradeConfirmForm(UpgradeInfo info) { throw new NotImplementedException(); } }
    public class UpdateProgressForm : Form { public UpdateProgressForm(UpgradeInfo info) { throw new NotImplementedException(); } }
}
