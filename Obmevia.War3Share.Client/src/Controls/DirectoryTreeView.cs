/*
 * User control that wraps a TreeView of DirectoryTreeNode items, with desktop, replay folder, my
 * documents, my computer and favorites at the top. Children load lazily, one level ahead of what
 * is expanded, so each shown node already holds its subfolders. Selecting a node writes its path
 * to PostOffice.CurrentDirectory, and GoToDirectory walks the tree to select a given folder, with
 * or without that write. A context menu refreshes the selected folder or opens the mass rename and
 * mass save dialogs on it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;

namespace Obmevia.War3Share.Client.Controls
{
	internal class DirectoryTreeView : UserControl
	{
	    #region Designer

        /// <summary>
        /// Holds designer components such as the context menu; they are released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuRefresh;
        private System.Windows.Forms.ToolStripMenuItem mnuMassRename;
        private System.Windows.Forms.ToolStripMenuItem mnuMassSave;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
                if (components != null)
                {
				    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMassRename = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMassSave = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(150, 150);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRefresh,
            this.mnuMassRename,
            this.mnuMassSave});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 92);
            // 
            // mnuRefresh
            // 
            this.mnuRefresh.Name = "mnuRefresh";
            this.mnuRefresh.Size = new System.Drawing.Size(152, 22);
            this.mnuRefresh.Text = "刷新(&E)";
            this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
            // 
            // mnuMassRename
            // 
            this.mnuMassRename.Name = "mnuMassRename";
            this.mnuMassRename.Size = new System.Drawing.Size(152, 22);
            this.mnuMassRename.Text = "批量重命名(&R)";
            this.mnuMassRename.Click += new System.EventHandler(this.mnuMassRename_Click);
            // 
            // mnuMassSave
            // 
            this.mnuMassSave.Name = "mnuMassSave";
            this.mnuMassSave.Size = new System.Drawing.Size(152, 22);
            this.mnuMassSave.Text = "批量收藏(&F)";
            this.mnuMassSave.Click += new System.EventHandler(this.mnuMassSave_Click);
            // 
            // DirectoryTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Name = "DirectoryTreeView";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

        /// <summary>
        /// Top-level nodes, built again each time LoadTopLevelObjects runs.
        /// </summary>
        DirectoryTreeNode desktop;
        DirectoryTreeNode myComputer;
        DirectoryTreeNode myDocuments;
        DirectoryTreeNode myReplays;
        DirectoryTreeNode favorites;

        public DirectoryTreeView()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In design mode, as VSDesignerFix reports it, no image list is set and no folders are
            // read.
            if (!VSDesignerFix.IsInDesignMode(this))
            {
                // Set before any node is added, so the nodes' icon indices resolve against this
                // list.
                treeView1.ImageList = DirectoryTreeNode.GetImageList();
                try
                {
                    LoadTopLevelObjects();
                }
                catch (PathSettingException)
                {
                    // A bad game path setting opens the first-run dialog instead of failing the
                    // load.
                    CatchPathSettingException();
                }
            }
        }

        void CatchPathSettingException()
        {
            using (FirstRunForm f = new FirstRunForm())
            {
                f.ShowDialog();
                // Confirming retries the whole top-level load; cancelling exits the application.
                if (f.OK)
                {
                    LoadTopLevelObjects();
                }
                else
                {
                    Application.Exit();
                }
            }
        }

        void LoadTopLevelObjects()
        {
            desktop = new DirectoryTreeNode(NodeType.Desktop);
            myComputer = new DirectoryTreeNode(NodeType.MyComputer);
            myDocuments = new DirectoryTreeNode(NodeType.MyDocuments);
            myReplays = new DirectoryTreeNode(NodeType.ReplaysFolder);
            favorites = new DirectoryTreeNode(NodeType.Favorites);
            // Clearing first makes a second call, such as the retry after the first-run dialog,
            // replace the nodes instead of adding copies.
            treeView1.Nodes.Clear();
            // Favorites comes last: GetNodeByDirectory stops at My Computer and never reaches its
            // null path.
            treeView1.Nodes.AddRange(new DirectoryTreeNode[] {desktop, myReplays, myDocuments, myComputer, favorites});
            treeView1.ExpandAll();
            // The top-level nodes get their children now; AfterExpand then loads each child's own
            // children.
            foreach (DirectoryTreeNode n in treeView1.Nodes)
            {
                n.LoadChildren();
            }
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Loads the grandchildren of the expanded node, so every visible child already holds
            // its subfolders.
            foreach (DirectoryTreeNode n in e.Node.Nodes)
            {
                n.LoadChildren();
            }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DirectoryTreeNode node = (DirectoryTreeNode)e.Node;
            // Selecting a node publishes its path, which always ends with a backslash, as the
            // current directory; the favorites node publishes null.
            PostOffice.CurrentDirectory = node.GetPath();
        }

        internal bool GoToDirectory(string dir)
        {
            return GoToDirectory(dir, true);
        }

        /// <summary>
        /// Returns false when the folder does not exist or when no node leads to it.
        /// </summary>
        internal bool GoToDirectory(string dir, bool raiseEvent)
        {
            dir = DirectoryTreeNode.TreatPathString(dir);
            if (!Directory.Exists(dir)) return false;

            // With raiseEvent false the AfterSelect handler is detached, so the selection leaves
            // PostOffice.CurrentDirectory unchanged.
            if (!raiseEvent)
            {
                treeView1.AfterSelect -= treeView1_AfterSelect;
            }
            
            bool success = false;

            DirectoryTreeNode node = GetNodeByDirectory(dir, treeView1.Nodes);
            if (node != null)
            {
                SelectNode(node);
                success = true;
            }
            else
            {
                success = false;
            }

            if (!raiseEvent)
            {
                // Reattached before returning; a selection marshalled to the UI thread has already
                // run by then, so the event does not fire.
                treeView1.AfterSelect += treeView1_AfterSelect;
            }

            return success;
        }

        void SelectNode(TreeNode node)
        {
            if (!this.InvokeRequired)
            {
                treeView1.SelectedNode = node;
                treeView1.Focus();
            }
            else
            {
                // Marshalled to the UI thread because TreeView may only be touched from the thread
                // that created it; Invoke waits for it, so GoToDirectory's handler detach holds.
                this.Invoke(new MethodInvoker(() => SelectNode(node)));
            }
        }

        /// <summary>
        /// Descends into the first node whose path equals dir or is a prefix of it, loading that
        /// node's children on the way. For C:\Users\me\Desktop\x\ a Desktop node at
        /// C:\Users\me\Desktop\ matches first, so the search goes on under Desktop and not under My
        /// Computer. My Computer is always entered, so any dir that is not under an earlier node is
        /// looked for among the drives. If the chosen branch comes back empty, null is returned
        /// without trying later nodes.
        /// </summary>
        DirectoryTreeNode GetNodeByDirectory(string dir, TreeNodeCollection nodes)
        {
            foreach (DirectoryTreeNode n in nodes)
            {
                string nodePath = n.GetPath();
                if (string.Equals(dir, nodePath, StringComparison.OrdinalIgnoreCase))
                {
                    return n;
                }
                else if (dir.StartsWith(nodePath, StringComparison.OrdinalIgnoreCase) || n.Type == NodeType.MyComputer)
                {
                    n.LoadChildren();
                    return GetNodeByDirectory(dir, n.Nodes);
                }
            }
            return null;
        }

        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            DirectoryTreeNode node = treeView1.SelectedNode as DirectoryTreeNode;
            if (node != null)
            {
                // Clears and lists again the selected node's children; each new child loads its
                // own children when expanded.
                node.LoadChildren(true);
            }
        }

        private void mnuMassRename_Click(object sender, EventArgs e)
        {
            DirectoryTreeNode node = treeView1.SelectedNode as DirectoryTreeNode;
            // Favorites has no folder path, so the dialog opens only for real folders.
            if (node != null && node.Type != NodeType.Favorites)
            {
                using (Dialogs.MassRenameForm form = new Obmevia.War3Share.Client.Dialogs.MassRenameForm(node.GetPath()))
                {
                    form.ShowDialog();
                }
                // The list shows the current folder again with the new names.
                PostOffice.CurrentDirectory = PostOffice.CurrentDirectory;
            }
        }

        private void mnuMassSave_Click(object sender, EventArgs e)
        {
            DirectoryTreeNode node = treeView1.SelectedNode as DirectoryTreeNode;
            // Same favorites check as for mass rename.
            if (node != null && node.Type != NodeType.Favorites)
            {
                using (Dialogs.MassSaveForm form = new Obmevia.War3Share.Client.Dialogs.MassSaveForm(node.GetPath()))
                {
                    form.ShowDialog();
                }
                // The list shows the current folder again without the deleted files.
                PostOffice.CurrentDirectory = PostOffice.CurrentDirectory;
            }
        }
    }
}
