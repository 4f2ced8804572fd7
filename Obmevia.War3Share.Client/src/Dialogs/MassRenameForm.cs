/*
 * Renames every .w3g replay under a chosen directory on a background thread while the dialog shows
 * progress. The UI thread validates the path, collects the file list into files and disables the
 * controls before starting the worker. The worker walks that list, passes each file to
 * RenameOptions and adds up the counts it returns. Progress updates and the final message are
 * marshalled back to the UI thread, and canceled is the only signal going the other way.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Dialogs
{
	public class MassRenameForm : Form
	{
		#region windows form designer

		private IContainer components;
		private Button btnClose;
		private Button btnOK;
		private TextBox txtPath;
		private Button btnCancel;
		private Label lblMessage;
		private CheckBox chkInculdeSubDirectory;
		private ProgressBar progressBar1;
		private GroupBox groupBox1;
		private Button btnBrowse;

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
			this.btnClose = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.chkInculdeSubDirectory = new System.Windows.Forms.CheckBox();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(311, 228);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 11;
			this.btnClose.Text = "关闭";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(144, 228);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtPath
			// 
			this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPath.Location = new System.Drawing.Point(21, 20);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(241, 21);
			this.txtPath.TabIndex = 1;
			this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Enabled = false;
			this.btnCancel.Location = new System.Drawing.Point(225, 228);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(18, 178);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(0, 12);
			this.lblMessage.TabIndex = 10;
			// 
			// chkInculdeSubDirectory
			// 
			this.chkInculdeSubDirectory.AutoSize = true;
			this.chkInculdeSubDirectory.Location = new System.Drawing.Point(21, 47);
			this.chkInculdeSubDirectory.Name = "chkInculdeSubDirectory";
			this.chkInculdeSubDirectory.Size = new System.Drawing.Size(84, 16);
			this.chkInculdeSubDirectory.TabIndex = 0;
			this.chkInculdeSubDirectory.Text = "包含子目录";
			this.chkInculdeSubDirectory.UseVisualStyleBackColor = true;
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(18, 130);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(366, 23);
			this.progressBar1.TabIndex = 9;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.txtPath);
			this.groupBox1.Controls.Add(this.chkInculdeSubDirectory);
			this.groupBox1.Controls.Add(this.btnBrowse);
			this.groupBox1.Location = new System.Drawing.Point(18, 17);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(366, 86);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "请选择要批量改名的目录";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(268, 20);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(80, 23);
			this.btnBrowse.TabIndex = 2;
			this.btnBrowse.Text = "浏览(&B)...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// MassRenameForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(404, 268);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.groupBox1);
			this.Name = "MassRenameForm";
			this.Text = "录像文件批量改名";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Written on the worker thread. RenameCompleted reads it only after the loop ends.
		/// </summary>
		private int count = 0;
		private Thread thread;
		private string[] files;
		/// <summary>
		/// Set from the UI and checked by the worker before each file, so the file being renamed
		/// still finishes.
		/// </summary>
		private bool canceled;

		public MassRenameForm()
			: this(null)
		{ }

		public MassRenameForm(string dir)
		{
			InitializeComponent();
			// The checkbox starts from the stored rename options, and the worker reads those
			// options again when it starts.
			this.chkInculdeSubDirectory.Checked = RenameOptions.GetOptions().SubDirIncluded;
			// Assigning Text raises TextChanged, which enables OK only for an existing directory;
			// with null the box is empty and OK stays disabled as InitializeComponent left it.
			this.txtPath.Text = dir;
		}


		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.Description = "选择要批量改名的目录";
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.txtPath.Text = dlg.SelectedPath;
				}
			}
		}

		private void txtPath_TextChanged(object sender, EventArgs e)
		{
			// Re-evaluated on every edit, so OK is enabled only while the typed path names an
			// existing directory.
			if (!String.IsNullOrEmpty(this.txtPath.Text) && Directory.Exists(this.txtPath.Text))
			{
				this.btnOK.Enabled = true;
			}
			else
			{
				this.btnOK.Enabled = false;
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// Read on the UI thread before the worker exists, so the worker never touches the
			// checkbox.
			SearchOption searchOption = this.chkInculdeSubDirectory.Checked ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			try
			{
				if (String.IsNullOrEmpty(this.txtPath.Text))
				{
					return;
				}
				// Checked again here because the directory can be removed after OK was enabled.
				if (Directory.Exists(this.txtPath.Text) == false)
				{
					MessageBox.Show(String.Format("指定的目录{0}不存在", this.txtPath.Text), "War3Share");
					return;
				}
				// The file list is taken once. Files added later are not renamed. In .NET, a
				// three-letter extension pattern also matches longer extensions that begin with
				// .w3g.
				this.files = Directory.GetFiles(this.txtPath.Text, "*.w3g", searchOption);
			}
			catch (IOException ioex)
			{
				// Each failure is logged and its message shown, then the method returns before any
				// control is disabled, so the dialog stays usable for another try.
				Logger.Instance.Exception(ioex);
				MessageBox.Show(ioex.Message, "War3Share");
				return;
			}
			catch (ArgumentException argex)
			{
				Logger.Instance.Exception(argex);
				MessageBox.Show(argex.Message, "War3Share");
				return;
			}
			catch (UnauthorizedAccessException unae)
			{
				Logger.Instance.Exception(unae);
				MessageBox.Show(unae.Message, "War3Share");
				return;
			}

			// Each file advances the bar by one before it is renamed. Example: 40 files give
			// Maximum 40, and cancelling after 10 leaves it at 10.
			this.progressBar1.Maximum = files.Length;
			// Inputs and every way of closing stay disabled while the worker runs; RenameCompleted
			// re-enables closing.
			this.btnBrowse.Enabled = false;
			this.txtPath.Enabled = false;
			chkInculdeSubDirectory.Enabled = false;
			this.btnOK.Enabled = false;
			this.btnCancel.Enabled = true;
			this.btnClose.Enabled = false;
			// Hiding the control box also removes the title-bar close button, so the form cannot
			// be closed mid-run from there.
			this.ControlBox = false;
			try
			{
				thread = new Thread(new ThreadStart(RenameReplays));
				thread.Name = "MassRenameReplays";
				thread.Start();
			}
			catch (System.Security.SecurityException secex)
			{
				Logger.Instance.Exception(secex);
				MessageBox.Show(secex.Message);
			}
		}

		/// <summary>
		/// Runs on the worker thread. The listed exceptions are logged and that file is skipped.
		/// Any other exception ends the thread without calling RenameCompleted.
		/// </summary>
		private void RenameReplays()
		{
			RenameOptions options = RenameOptions.GetOptions();
			count = 0;
			foreach (string file in files)
			{
				try
				{
					// Checked before the file is announced, so after a cancel the progress bar and
					// label still show the last file that was started.
					if (canceled)
					{
						break;
					}
					NotifyRenamingReplay(file);
					// RenameFile's return value is added to the total shown at completion.
					this.count += options.RenameFile(file);
				}
				catch (W3gParserException parse_ex)
				{
					Logger.Instance.Exception(parse_ex);
				}
				catch (ContractBrokenException contractEx)
				{
					Logger.Instance.Exception(contractEx);
				}
				catch (UnauthorizedAccessException unauthorized_ex)
				{
					Logger.Instance.Exception(unauthorized_ex);
				}
				catch (IOException ioex)
				{
					Logger.Instance.Exception(ioex);
				}
			}
			RenameCompleted();
		}

		private void NotifyRenamingReplay(string file)
		{
			if (this.InvokeRequired)
			{
				MethodInvoker invoker = delegate()
				{
					NotifyRenamingReplay(file);
				};
				// Invoke blocks the worker, so the label always names the file being processed.
				this.Invoke(invoker);
				return;
			}
			// One step per file; because Maximum equals files.Length, the value never passes it.
			this.progressBar1.Value += 1;
			this.lblMessage.Text = "正在重命名" + file;
		}

		private void RenameCompleted()
		{
			if (this.InvokeRequired)
			{
				MethodInvoker invoker = delegate()
				{
					RenameCompleted();
				};
				// BeginInvoke does not wait; the worker thread can end right after queuing this.
				this.BeginInvoke(invoker);
				return;
			}
			// Only closing is re-enabled; the path, browse and checkbox controls stay disabled and
			// OK cannot be re-enabled, so the dialog runs at most one batch.
			this.lblMessage.Text = String.Format("任务完成,共重命名了{0}个文件. 点击\"关闭\"退出.", this.count);
			this.btnOK.Enabled = false;
			this.btnCancel.Enabled = false;
			this.btnClose.Enabled = true;
			this.ControlBox = true;
		}


		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Only sets the flag; the completion message still reports the files renamed so far.
			canceled = true;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}


	}
}
