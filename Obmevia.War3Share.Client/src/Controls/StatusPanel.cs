/*
 * Shows the state of the selected replay's game patch and map, the network state and the current
 * background task, and starts replays from the selection. OnLoad subscribes to PostOffice,
 * TaskManager and ClientSettings events. Selection and task events set the shared replay field and
 * rerun DetectMap and DetectVersion, which read GamePatchContext and MapContext to pick an icon
 * and tooltip. Watch requests copy the selection into batchWatchList, check each replay's patch
 * and map with TrySetupReplayWatchEnvirment, then launch it through ReplayStarter. Task events may
 * come from other threads and are moved to the UI thread with Invoke.
 */
using System;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.Client.BackgroundTasks;
using Obmevia.War3Share.Client.ShareContext;
using Obmevia.War3Share.Components;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Properties;
using System.Drawing;
using System.Collections.Generic;

namespace Obmevia.War3Share.Client.Controls
{

	internal partial class StatusPanel : UserControl
	{
		/// <summary>
		/// These strings are both the combo box items and the values
		/// cmbRestoreVersion_SelectedIndexChanged compares against, so they must stay distinct.
		/// </summary>
		static readonly string NoRestore = "不恢复版本";
		static readonly string RestoreTo121 = "恢复到1.21";
		static readonly string RestoreTo120 = "恢复到1.20";

		#region Load

		public StatusPanel()
		{
			SplashScreen.SetStatus("初始化状态面板...");

			InitializeComponent();
			cmbRestoreVersion.Items.Add(NoRestore);
			cmbRestoreVersion.Items.Add(RestoreTo121);
			cmbRestoreVersion.Items.Add(RestoreTo120);

			// Setting SelectedItem raises SelectedIndexChanged, which writes the setting back. For
			// example, a stored 19 selects NoRestore, and the handler then stores -1.
			if (ClientSettings.RestoreVersion == 20)
				cmbRestoreVersion.SelectedItem = RestoreTo120;
			else if (ClientSettings.RestoreVersion == 21)
				cmbRestoreVersion.SelectedItem = RestoreTo121;
			else
				cmbRestoreVersion.SelectedItem = NoRestore;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The current state is read after subscribing, so the icons are right before the first
			// change event arrives.
			PostOffice.SelectedReplayChanged += new EventHandler(PostOffice_SelectedReplayChanged);
			PostOffice.WatchReplayRequested += this.PostOffice_WatchReplayRequested;
			PostOffice.DownloadMapsAndPatchesRequested += this.PostOffice_DownloadMapsAndPatchesRequested;
			PostOffice.WatchNextReplayRequesed += this.PostOffice_WatchNextReplayRequesed;

			TaskManager.Instance.TaskStarted += new EventHandler<TaskStartedEventArgs>(TaskManager_TaskStarted);
			TaskManager.Instance.TaskProgress += new EventHandler<TaskProgressEventArgs>(TaskManager_TaskProgress);
			TaskManager.Instance.TaskFinished += new EventHandler<TaskFinishedEventArgs>(TaskManager_TaskFinished);
			ClientSettings.OfflineModeChanged += new EventHandler(ClientSettings_OfflineModeChanged);

			RefreshOfflineStatus();
			replay = PostOffice.SelectedReplay;
			RefreshReplayStatus();

			SetToolTip(cmbRestoreVersion, "退出War3Share后,是否要恢复游戏的版本.\r\n需要本地已经存在了游戏版本补丁.详情请看常见问题.");			
		}

		void PostOffice_WatchNextReplayRequesed(object sender, EventArgs e)
		{
			WatchNextReplay();
		}

		private void WatchNextReplay()
		{
			// Any running game process is ended before the search, even when no replay turns out
			// to be watchable.
			ReplayStarter.KillWar3Process();

			// tryTimes caps the search: every entry is tried once, from nextReplayInfoToWatchIndex
			// on, the index wrapping to 0 once past the end. With an empty list nothing is tried and
			// the "no replay" message is shown.
			int tryTimes = 0;
			W3gParser.Replay r = null;
			bool ready = false;
			while (tryTimes < batchWatchList.Count)
			{
				tryTimes++;
				if (nextReplayInfoToWatchIndex >= batchWatchList.Count)
					nextReplayInfoToWatchIndex = 0;

				r = batchWatchList[nextReplayInfoToWatchIndex].GetReplay();
				if (r != null)
				{
					// Both download flags follow only the offline setting here, not DownloadMode.
					// showDialog is false, so a failed entry gives no message and the loop moves
					// on.
					ready = TrySetupReplayWatchEnvirment(r, !ClientSettings.OfflineMode, !ClientSettings.OfflineMode, false);
					if (ready)
					{
						// After the removal, the same index points at the following entry, ready
						// for the next call. With [A,B,C] at index 0, a ready A leaves [B,C] with
						// index 0 on B. A failed A moves the index to 1 instead.
						batchWatchList.RemoveAt(nextReplayInfoToWatchIndex);
						break;
					}
				}

				nextReplayInfoToWatchIndex++;
			}

			// ready stays false if every entry failed, and r may hold the last entry tried, so both
			// are checked before starting the game.
			if (ready && r != null && !string.IsNullOrEmpty(r.FileName) && System.IO.File.Exists(r.FileName))
			{
				ReplayStarter.WatchReplay(r.FileName);
				PostOffice.NotifyReplayWatched(r);
			}
			else
			{
				// The form is activated first so the message appears in front of it.
				this.FindForm().BringToFront();
				this.FindForm().Activate();
				MessageBox.Show("当前没有可观看的录像了.", "War3Share");
			}
		}

		void PostOffice_DownloadMapsAndPatchesRequested(object sender, EventArgs e)
		{
			DownloadMapsAndPatches(true);
		}

		/// <summary>
		/// For each selected replay, the patch and map contexts are requested with downloading
		/// allowed. The method counts how many report Downloading afterwards. Null entries are
		/// skipped.
		/// </summary>
		private static void DownloadMapsAndPatches(bool showDialog)
		{
			if (ClientSettings.OfflineMode)
			{
				if (showDialog)
					MessageBox.Show("现在无法连接网络.", "War3Share");
				return;
			}

			int mapDowloading = 0;
			int patchDownloading = 0;
			GamePatchContext ctxPatch;
			MapContext ctxMap;
			foreach (ReplayInfo replay in PostOffice.SelectedReplayInfos)
			{
				if (replay == null)
					continue;

				ctxPatch = GamePatchContext.GetPatchContext(replay.Version, true);
				if (ctxPatch.Downloading)
					patchDownloading++;


				// The map key is built from the storage version of the replay's version and the
				// map hash.
				ctxMap = MapContext.GetMapContext(new KeyValuePair<int, long>(W3xParser.MapHashVersion.GetStorageVersion(replay.Version), replay.Map.Hash),
					replay.Map.GetName(), replay.Map.Path, true);
				if (ctxMap.Downloading)
					mapDowloading++;
			}
			if (showDialog)
			{
				// A zero count covers both "everything is already local" and "the request failed",
				// so one message names both cases.
				if (mapDowloading == 0 && patchDownloading == 0)
					MessageBox.Show("本地已经存在了所有的地图和游戏补丁,或者网络有错误.", "War3Share");
				else
					MessageBox.Show("正在下载需要的游戏补丁和地图.", "War3Share");
			}
		}

		void PostOffice_WatchReplayRequested(object sender, EventArgs e)
		{			
			// A copy of the selected list is kept for WatchNextReplay. With one entry, that entry is
			// removed, so a later "next replay" request finds none.
			batchWatchList = new List<ReplayInfo>(PostOffice.SelectedReplayInfos);
			nextReplayInfoToWatchIndex = 0;

			Replay r = null;
			// One entry is set up with dialogs and the WatchReplay download flag. More than one
			// starts downloads silently and hands off to WatchNextReplay. An empty list leaves r
			// null, so nothing happens.
			if (batchWatchList.Count == 1)
			{
				r = batchWatchList[0].GetReplay();
				batchWatchList.RemoveAt(0);
			}
			else if (batchWatchList.Count > 1)
			{
				DownloadMapsAndPatches(false);
				WatchNextReplay();
				return;
			}

			if (r != null && !string.IsNullOrEmpty(r.FileName) && System.IO.File.Exists(r.FileName))
			{
				string fileName = r.FileName;
				// For example, online with DownloadMode containing WatchReplay gives true, which
				// allows both the map and the patch download.
				bool download = !ClientSettings.OfflineMode && (ClientSettings.DownloadMode & DownloadAts.WatchReplay) == DownloadAts.WatchReplay;
				if (TrySetupReplayWatchEnvirment(r, download, download, true))
				{
					ReplayStarter.WatchReplay(fileName);
					PostOffice.NotifyReplayWatched(r);
				}
			}
		}

		/// <summary>
		/// Returns true only when both the patch and the map are ready. Patch checks run only when
		/// the installed version does not match, in this order: Supported, Downloading, HasError,
		/// then Setup. Each failure returns false at once, with a message only when showDialog is
		/// set.
		/// </summary>
		bool TrySetupReplayWatchEnvirment(Replay replay, bool autoDownloadMap, bool autoDownloadGamePatch, bool showDialog)
		{
			GamePatchContext ctxPatch = GamePatchContext.GetPatchContext(replay.Version, autoDownloadGamePatch);

			if (!ctxPatch.Matches)
			{
				if (!ctxPatch.Supported)
				{
					if (showDialog)
						MessageBox.Show("目前只支持1.15到1.21版本的Replay观看.");
					return false;
				}

				if (ctxPatch.Downloading)
				{
					if (showDialog)
						MessageBox.Show("正在下载游戏补丁,请等下载完成后再试.");
					return false;
				}

				if (ctxPatch.HasError)
				{
					if (showDialog)
						MessageBox.Show(string.Format("下载补丁出错: {0}.请重新启动War3Share再试.", ctxPatch.ErrorMessage));
					return false;
				}

				if (!ctxPatch.Setup())
				{
					if (showDialog)
						MessageBox.Show("暂时无法观看此录像,可能是因为你正在下载游戏补丁,或者你的设置禁止了下载游戏补丁.");
					return false;
				}
			}

			// The map is looked up by the replay's own map key, name and path. autoDownloadMap
			// decides whether a missing map may be fetched.
			MapContext ctxMap = MapContext.GetMapContext(
				replay.GetMapKey(), 
				replay.Map.GetName(), 
				replay.Map.Path, 
				autoDownloadMap);

			if (!ctxMap.ExistLocally)
			{
				if (ctxMap.Downloading || ctxMap.Querying)
				{
					if (showDialog)
						MessageBox.Show("正在下载地图,请等下载完成后再试.");
					return false;
				}

				if (ctxMap.HasError)
				{
					if (showDialog)
						MessageBox.Show(string.Format("下载地图出错:{0}", ctxMap.ErrorMessage));

					return false;
				}
			}

			// Setup runs for a locally present map too, not only after a download.
			if (!ctxMap.Setup())
			{
				if (showDialog)
					MessageBox.Show("无法观看此录像,可能是本地和服务器上都没有所需要的地图.");
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// This index survives between WatchNextReplay calls. Each new watch request resets it to 0
		/// and replaces the list.
		/// </summary>
		int nextReplayInfoToWatchIndex;
		List<ReplayInfo> batchWatchList = new List<ReplayInfo>();

		#region Handle Map and Patch statuses
		void ClientSettings_OfflineModeChanged(object sender, EventArgs e)
		{
			// When called off the UI thread, the handler reruns itself on that thread through
			// Invoke, which waits for it, and then returns. The same pattern appears in the three
			// task handlers.
			if (InvokeRequired)
			{
				MethodInvoker method = delegate { ClientSettings_OfflineModeChanged(sender, e); };
				Invoke(method);
				return;
			}

			RefreshOfflineStatus();
		}

		void TaskManager_TaskFinished(object sender, TaskFinishedEventArgs e)
		{
			if (InvokeRequired)
			{
				MethodInvoker method = delegate { TaskManager_TaskFinished(sender, e); };
				Invoke(method);
				return;
			}

			// A finished task may have changed a map or patch context, so the replay icons are
			// recomputed.
			btnCancel.Enabled = false;

			lblTask.Text = string.Format("任务完成.");
			SetToolTip(progressBar1, null);
			progressBar1.Value = 0;

			RefreshReplayStatus();
		}

		void TaskManager_TaskProgress(object sender, TaskProgressEventArgs e)
		{
			if (InvokeRequired)
			{
				MethodInvoker method = delegate { TaskManager_TaskProgress(sender, e); };
				Invoke(method);
				return;
			}

			string timeLeft = ReplayHelper.TimeSpan2String(e.TimeLeft);
			// ProgressBar rejects values outside its Minimum to Maximum range, which defaults to 0
			// to 100, so Percentage must stay within it.
			progressBar1.Value = e.Percentage;
			SetToolTip(progressBar1, string.Format("{0}% {1}KB/s 剩余{2}", e.Percentage, e.Speed, timeLeft));
		}

		void TaskManager_TaskStarted(object sender, TaskStartedEventArgs e)
		{
			if (InvokeRequired)
			{
				MethodInvoker method = delegate { TaskManager_TaskStarted(sender, e); };
				Invoke(method);
				return;
			}

			btnCancel.Enabled = true;
			progressBar1.Value = 0;
			lblTask.Text = string.Format("{0}", e.Task);
		}

		#endregion

		#region Handle selected replay change

		void PostOffice_SelectedReplayChanged(object sender, EventArgs e)
		{
			replay = PostOffice.SelectedReplay;
			RefreshReplayStatus();
		}

		void RefreshOfflineStatus()
		{

			if (ClientSettings.OfflineMode)
			{
				lblNetwork.Image = StatusIcons.GetImage(StatusIcons.None);
				SetToolTip(lblNetwork, "网络不可用");
			}
			else
			{
				lblNetwork.Image = StatusIcons.GetImage(StatusIcons.OK);
				SetToolTip(lblNetwork, "已联网");
			}

		}

		Replay replay;
		/// <summary>
		/// With no replay, both icons and tooltips are cleared. Otherwise the map is checked before
		/// the version.
		/// </summary>
		void RefreshReplayStatus()
		{
			if (replay == null)
			{
				lblMap.Image = null;
				lblVersion.Image = null;
				SetToolTip(lblMap, null);
				SetToolTip(lblVersion, null);
				return;
			}

			DetectMap();
			DetectVersion();
		}

		/// <summary>
		/// The first matching state wins, in this order: Downloading, Downloaded, Matches,
		/// ExistLocally, HasError, Supported, then unsupported. Tooltips prefix the version with
		/// "1.", so a version of 21 shows as 1.21.
		/// </summary>
		void DetectVersion()
		{
			if (replay == null)
				return;

			// Selecting a replay only starts a patch download when online and the SelectReplay flag
			// is set in DownloadMode. The map check uses only the offline setting.
			bool download = !ClientSettings.OfflineMode && (ClientSettings.DownloadMode & DownloadAts.SelectReplay) == DownloadAts.SelectReplay;
			GamePatchContext ctx = GamePatchContext.GetPatchContext(replay.Version, download);

			if (ctx.Downloading)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.Downloading);

				// A context's task counts as running only when it is TaskManager's current task;
				// otherwise it is reported as waiting.
				if (TaskManager.Instance.CurrentTask == ctx.Task)
					SetToolTip(lblVersion, "正在下载游戏补丁1." + replay.Version);
				else
					SetToolTip(lblVersion, "准备下载游戏补丁1." + replay.Version);

				return;
			}
			if (ctx.Downloaded)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.Downloaded);
				SetToolTip(lblVersion, "已经下载了游戏补丁1." + replay.Version);
				return;
			}
			if (ctx.Matches)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.OK);
				SetToolTip(lblVersion, "游戏与录像版本匹配(1." + replay.Version + ")");
				return;
			}
			if (ctx.ExistLocally)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.OK);
				SetToolTip(lblVersion, "本地存在游戏补丁1." + replay.Version);
				return;
			}
			if (ctx.HasError)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.None);
				SetToolTip(lblVersion, ctx.ErrorMessage);
				return;
			}
			if (ctx.Supported)
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.None);
				SetToolTip(lblVersion, "需要下载游戏补丁1." + replay.Version);
				return;
			}
			else
			{
				lblVersion.Image = StatusIcons.GetImage(StatusIcons.None);
				SetToolTip(lblVersion, "暂时不支持此版本(1." + replay.Version + ")");
				return;
			}
		}

		/// <summary>
		/// A local map takes priority: Downloaded, then Uploaded, then Uploading, else OK. A
		/// missing map shows Querying, Downloading or HasError in that order. If none applies, the
		/// map is reported as absent both locally and on the server.
		/// </summary>
		void DetectMap()
		{
			if (replay == null)
				return;

			bool download = !ClientSettings.OfflineMode;
			MapContext ctx = MapContext.GetMapContext(replay.GetMapKey(), replay.Map.GetName(), replay.Map.Path, download);

			if (ctx.ExistLocally)
			{
				if (ctx.Downloaded)
				{
					lblMap.Image = StatusIcons.GetImage(StatusIcons.Downloaded);
					SetToolTip(lblMap, "已经下载了所需地图" + replay.Map.GetName());
					return;
				}
				if (ctx.Uploaded)
				{
					lblMap.Image = StatusIcons.GetImage(StatusIcons.Uploaded);
					SetToolTip(lblMap, "已经上传了所需地图" + replay.Map.GetName());
					return;
				}
				if (ctx.Uploading)
				{
					lblMap.Image = StatusIcons.GetImage(StatusIcons.Uploading);
					if (TaskManager.Instance.CurrentTask == ctx.Task)
						SetToolTip(lblMap, "正在上传地图" + replay.Map.GetName());
					else
						SetToolTip(lblMap, "准备上传地图" + replay.Map.GetName());
					return;
				}

				lblMap.Image = StatusIcons.GetImage(StatusIcons.OK);
				SetToolTip(lblMap, "本地存在所需地图" + replay.Map.GetName());
				return;
			}
			if (ctx.Querying)
			{
				lblMap.Image = StatusIcons.GetImage(StatusIcons.Querying);
				if (TaskManager.Instance.CurrentTask == ctx.Task)
					SetToolTip(lblMap, "正在查询地图" + replay.Map.GetName() + "是否存在");
				else
					SetToolTip(lblMap, "准备查询地图" + replay.Map.GetName() + "是否存在");
				return;
			}

			if (ctx.Downloading)
			{
				lblMap.Image = StatusIcons.GetImage(StatusIcons.Downloading);
				if (TaskManager.Instance.CurrentTask == ctx.Task)
					SetToolTip(lblMap, "正在下载地图" + replay.Map.GetName());
				else
					SetToolTip(lblMap, "准备下载地图" + replay.Map.GetName());
				return;
			}

			if (ctx.HasError)
			{
				lblMap.Image = StatusIcons.GetImage(StatusIcons.None);
				SetToolTip(lblMap, ctx.ErrorMessage);
				return;
			}

			lblMap.Image = StatusIcons.GetImage(StatusIcons.None);
			SetToolTip(lblMap, "本地和服务器上都不存在所需地图" + replay.Map.GetName() + ". 请过一段时间再试,也许别的用户会上传你需要的地图.");
		}

		void SetToolTip(Control control, string tooltip)
		{
			toolTip1.SetToolTip(control, tooltip);
		}

		#endregion

		/// <summary>
		/// A single ImageList is built on first use and shared by all panels. Each constant is a
		/// position in the order the images are added, so OK = 6 is the seventh image. The Add
		/// calls and the constants must change together.
		/// </summary>
		static class StatusIcons
		{
			static ImageList list;
			static ImageList GetImageList()
			{
				if (list == null)
				{
					list = new ImageList();
					list.Images.Add(Resources.downloaded);
					list.Images.Add(Resources.downloading);
					list.Images.Add(Resources.uploaded);
					list.Images.Add(Resources.uploading);
					list.Images.Add(Resources.querying);
					list.Images.Add(Resources.none);
					list.Images.Add(Resources.OK);
				}

				return list;
			}

			public static Image GetImage(int index)
			{
				return GetImageList().Images[index];
			}

			public static int Downloaded = 0;
			public static int Downloading = 1;
			public static int Uploaded = 2;
			public static int Uploading = 3;
			public static int Querying = 4;
			public static int None = 5;
			public static int OK = 6;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// The button is enabled only between TaskStarted and TaskFinished.
			TaskManager.Instance.CancelCurrent();
		}

		/// <summary>
		/// The selected item maps to a stored value: NoRestore gives -1, 1.21 gives 21 and 1.20
		/// gives 20. Any other selection leaves the setting unchanged.
		/// </summary>
		private void cmbRestoreVersion_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((cmbRestoreVersion.SelectedItem as string) == NoRestore)
			{
				ClientSettings.RestoreVersion = -1;
			}
			else if ((cmbRestoreVersion.SelectedItem as string) == RestoreTo121)
			{
				ClientSettings.RestoreVersion = 21;
			}
			else if ((cmbRestoreVersion.SelectedItem as string) == RestoreTo120)
			{
				ClientSettings.RestoreVersion = 20;
			}
		}
	}
}
