/*
 * A three-button panel (watch, save, note) that acts on the replays selected through PostOffice.
 * Once loaded, it listens to PostOffice events and recomputes which buttons are enabled whenever
 * the selection changes. Saving goes through DataProvider, then announces the save and may delete
 * the source file. Noting edits a replay's custom data: it re-parses the file, merges the new
 * notes, writes them back, refreshes the cache and database, and rebroadcasts the replay so other
 * views hold the same instance as the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Dialogs;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls
{
    public class ReplayCommandPanel : UserControl
    {
        #region windows form designer

        private IContainer components;
        private Button btnWatch;
        private Button btnSave;
        private Button btnNote;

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
            this.btnWatch = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnNote = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnWatch
            // 
            this.btnWatch.Enabled = false;
            this.btnWatch.Location = new System.Drawing.Point(22, 15);
            this.btnWatch.Name = "btnWatch";
            this.btnWatch.Size = new System.Drawing.Size(75, 23);
            this.btnWatch.TabIndex = 0;
            this.btnWatch.Text = "观看";
            this.btnWatch.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWatch.UseVisualStyleBackColor = true;
            this.btnWatch.Click += new System.EventHandler(this.btnWatch_Click);
            // 
            // btnSave
            // 
            this.btnSave.Enabled = false;
            this.btnSave.Location = new System.Drawing.Point(103, 15);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "收藏";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnNote
            // 
            this.btnNote.Location = new System.Drawing.Point(184, 15);
            this.btnNote.Name = "btnNote";
            this.btnNote.Size = new System.Drawing.Size(75, 23);
            this.btnNote.TabIndex = 2;
            this.btnNote.Text = "注释";
            this.btnNote.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnNote.UseVisualStyleBackColor = true;
            this.btnNote.Click += new System.EventHandler(this.btnNote_Click);
            // 
            // ReplayCommandPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnNote);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnWatch);
            this.Name = "ReplayCommandPanel";
            this.Size = new System.Drawing.Size(300, 60);
            this.ResumeLayout(false);

        }

        #endregion

        public ReplayCommandPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// RefreshStatus runs after the handlers are attached, so the buttons match whatever was
        /// already selected when the panel loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //监听事件
            LoadIcons();
            PostOffice.SelectedReplayChanged += PostOffice_CurrentReplayChanged;
            PostOffice.ReplaySaved += PostOffice_ReplaySaved;
            PostOffice.ReplayNotingRequested += PostOffice_ReplayNotingRequested;
            PostOffice.SelectedReplayInfosChanged += PostOffice_SelectedReplayInfosChanged;
            PostOffice.SaveReplaysRequested += PostOffice_SaveReplaysRequested;
            RefreshStatus();
        }

        private void LoadIcons()
        {
            btnWatch.Image = Client.Properties.Resources.war3share.ToBitmap();
            btnSave.Image = Client.Properties.Resources.favorite.ToBitmap();
            btnNote.Image = Client.Properties.Resources.note.ToBitmap();
        }

        

        void PostOffice_SaveReplaysRequested(object sender, EventArgs e)
        {
            SaveReplays();
        }

        /// <summary>
        /// Shared by the Save button and the SaveReplaysRequested event. It skips null or already
        /// saved infos and those whose GetReplay returns null. A save is announced only after
        /// DataProvider reports success; then, if DeleteAfterSave is on and the info is
        /// file-backed, the file is deleted and its removal announced.
        /// </summary>
        private static void SaveReplays()
        {
            foreach (ReplayInfo replayinfo in PostOffice.SelectedReplayInfos)
            {
                if (replayinfo != null && !replayinfo.IsSaved)
                {
                    Replay r = replayinfo.GetReplay();
                    if (r != null)
                    {
                        if (DataProvider.Instance.SaveReplay(r))
                        {
                            PostOffice.NotifyReplaySaved(r);
                            //保存成功后删除录像
                            if (ClientSettings.DeleteAfterSave && replayinfo.IsFile)
                            {
                                replayinfo.Delete();
                                PostOffice.NotifyReplayInfoRemoved(replayinfo);
                            }
                        }
                    }
                }
            }
        }

        private void PostOffice_SelectedReplayInfosChanged(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        /// <summary>
        /// Computes Watch from the whole selection, and Save and Note from the single focused
        /// replay. For example, with two items selected and one unsaved, Save is enabled at first,
        /// but the focused replay's status decides its final state.
        /// </summary>
        private void RefreshStatus()
        {
            List<ReplayInfo> replayInfos = PostOffice.SelectedReplayInfos;
            bool? canSave = null;
            foreach (ReplayInfo item in replayInfos)
            {
                if (item.IsSaved == false)
                {
                    canSave = true;
                    break;
                }
            }
            // This can only enable Save; when every item is saved it leaves the old state, which
            // the checks below overwrite anyway.
            if (canSave == true) btnSave.Enabled = (bool)canSave;

            if (replayInfos.Count == 0) btnWatch.Enabled = false;
            else
            {
                btnWatch.Enabled = true;
            }

            // With no focused replay, Save and Note are both disabled, whatever the
            // multi-selection check decided.
            if (PostOffice.SelectedReplay == null)
            {
                btnSave.Enabled = false;
                btnNote.Enabled = false;
                return;
            }

            // The focused replay's hash alone decides Save, looked up through ReplayStatus.
            btnSave.Enabled = !(ReplayStatus.IsSaved(PostOffice.SelectedReplay.Hash));
            btnNote.Enabled = true;
        }

        /// <summary>
        /// Notes are only allowed on saved replays, so an unsaved one needs the user's Yes to go
        /// on. savingNotes then makes the final broadcast NotifyReplaySaved instead of
        /// NotifyReplayInfoUpdated.
        /// </summary>
        private void PostOffice_ReplayNotingRequested(object sender, ReplayEventArgs e)
        {

            Replay replay = e.Replay;
            if (replay == null) return;

            bool savingNotes = false;
            if (!DataProvider.Instance.IsReplaySaved(replay.Hash))
            {
                savingNotes = true;
                DialogResult result = MessageBox.Show("只能注释已经收藏的录像.\r\n现在收藏此录像?", "War3Share", MessageBoxButtons.YesNo);
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }
            // The dialog starts from the replay's current CustomData; nothing changes unless it
            // returns OK.
            using (ReplayNoteForm form = new ReplayNoteForm(replay.CustomData))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    //保存修改备注后的录像
                    //重新解析是因为如果此时对对象进行了修改，到下次读取时会重新解析，由于缓存的存在，所以没用
                    ReplayParser parser = new ReplayParser(replay.FileName);
                    Replay newReplay = parser.Parse();
                    // Merge rule: keys from the form overwrite matching entries and add any that
                    // are missing; keys the form lacks stay as they are.
                    foreach (string key in form.Notes.Keys)
                    {
                        if (newReplay.CustomData.ContainsKey(key))
                        {
                            newReplay.CustomData[key] = form.Notes[key];
                        }
                        else
                        {
                            newReplay.CustomData.Add(key, form.Notes[key]);
                        }
                    }
                    // Persists the merged data through the same parser that produced newReplay, so
                    // it must come after the merge loop.
                    parser.FlushCustomData();

                    // This happens after the flush because the cache entry depends on the file: a
                    // write after insertion would evict the entry straight away.
                    ReplayCache.Set(newReplay);//重新设置缓存
                    DataProvider.Instance.UpdateReplay(newReplay);//通知数据持久层

                    //重新解析即表明Replay和原Replay不是同一个实例，此时需要通知缓存发生了改变
                    if (savingNotes)
                        PostOffice.NotifyReplaySaved(newReplay);
                    else
                        PostOffice.NotifyReplayInfoUpdated(new List<ReplayInfo>(new ReplayInfo[] { DbReplayInfo.FromReplay(newReplay) }));
                    //而选中录像和缓存应一致
                    PostOffice.NotifySelectedReplayChanged(newReplay);
                }
            }



        }

        /// <summary>
        /// Only disables Save, and only when the saved replay has the same Hash as the focused one.
        /// </summary>
        private void PostOffice_ReplaySaved(object sender, ReplayEventArgs e)
        {
            if (PostOffice.SelectedReplay != null && PostOffice.SelectedReplay.Hash == e.Replay.Hash)
            {
                btnSave.Enabled = false;
            }
        }


        private void PostOffice_CurrentReplayChanged(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void btnWatch_Click(object sender, EventArgs e)
        {
            //通知
            PostOffice.NotifyRequestWatchReplay();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveReplays();
        }

        /// <summary>
        /// The request goes out through PostOffice, so this panel's own
        /// PostOffice_ReplayNotingRequested handles it, along with any other subscriber.
        /// </summary>
        private void btnNote_Click(object sender, EventArgs e)
        {
            if (PostOffice.SelectedReplay != null)
            {

                PostOffice.NotifyRequestReplayNoting(PostOffice.SelectedReplay);
            }
        }
    }
}
