/*
 * Tracks, for each map hash pair, whether the map exists locally and on the server, and runs
 * query, download or upload network tasks to bring the two in line. GetMapContext hands out one
 * shared instance per pair from a static dictionary, refreshes its settings, checks the local file
 * and DataProvider's caches, and starts at most one task when AutoStart allows it. Each task's
 * TaskFinished handler updates the flags, records errors and raises ContextChanged; a finished
 * query can chain into an upload or a download. Setup later writes the stored map under the War3
 * path when the local file doesn't match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Obmevia.War3Share.Client.BackgroundTasks;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3xParser;

namespace Obmevia.War3Share.Client.ShareContext
{
	using Map = Obmevia.War3Share.W3xParser.Map;
	public class MapContext
	{
		/// <summary>
		/// Nothing removes an entry, so every call with the same pair reuses one context along with
		/// its flags and any recorded error.
		/// </summary>
		private static readonly Dictionary<KeyValuePair<int, long>, MapContext> maps =
				new Dictionary<KeyValuePair<int, long>, MapContext>();

		private bool autoDownload;

		private bool downloaded;
		private bool downloading;
		private bool existLocally;

		private bool existsAtServer;

		private string errorMessage;

		private bool hasError;
		private KeyValuePair<int, long> hash;

		private bool matches;

		private string mapName;

		private string path;

		private bool querying;
		private NetworkTask task;

		private bool uploaded;
		private bool uploading;

		private EventHandler contextChanged;

		public bool ExistLocally
		{
			get { return existLocally; }
		}

		public bool ExistsAtServer
		{
			get { return existsAtServer; }
		}

		public bool Querying
		{
			get { return querying; }
		}

		public bool Downloading
		{
			get { return downloading; }
		}

		public bool Uploading
		{
			get { return uploading; }
		}

		public bool Downloaded
		{
			get { return downloaded; }
		}

		public bool Uploaded
		{
			get { return uploaded; }
		}

		public bool HasError
		{
			get { return hasError; }
		}

		public string ErrorMessage
		{
			get { return errorMessage; }
		}

		public NetworkTask Task
		{
			get { return task; }
		}

		/// <summary>
		/// Nothing in this class clears hasError, so after one failure a context never starts a
		/// task on its own again.
		/// </summary>
		private bool AutoStart
		{
			get
			{
				return autoDownload && (!querying && !uploading && !downloading && !hasError);
			}
		}

		/// <summary>
		/// The synchronized accessors lock on the instance while handlers are added or removed.
		/// </summary>
		public event EventHandler ContextChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { contextChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { contextChanged -= value; }
		}

		/// <summary>
		/// A reused context takes the path, name and auto-download flag from the latest call.
		/// Example: local file matches and the server cache knows the hash, so nothing starts.
		/// Missed cache plus a local copy starts an upload. A hash in neither cache starts a query.
		/// </summary>
		public static MapContext GetMapContext(KeyValuePair<int, long> hash, string mapName, string path, bool autoDownload)
		{
			MapContext result;
			if (maps.ContainsKey(hash))
				result = maps[hash];
			else
				result = new MapContext();
			result.path = path;
			result.mapName = mapName;
			result.autoDownload = autoDownload;
			result.hash = hash;
			// MapMatches also stores the parsed map in DataProvider when it is missing.
			// existLocally is only ever set to true here.
			result.matches = result.MapMatches();
			if (result.matches)
			{
				result.existLocally = true;
			}
			else
			{
				if (DataProvider.Instance.MapExists(hash.Key, hash.Value))
					result.existLocally = true;
			}

			if (DataProvider.Instance.IsMapInCache(hash.Key, hash.Value))
			{
				result.existsAtServer = true;
				if (!result.existLocally && result.AutoStart)
				{
					DownloadMap(hash, result, mapName);
				}
			}
			else if (DataProvider.Instance.IsMapInMissedCache(hash.Key, hash.Value))
			{
				result.existsAtServer = false;
				if (result.existLocally && result.AutoStart)
				{
					UploadMap(hash, result, mapName);
				}
			}
			else
			{
				if (result.AutoStart)
				{
					QueryMap(hash, result, mapName);
				}
			}

			// The context is registered only on first sight, possibly after its task has already
			// been queued.
			if (!maps.ContainsKey(hash))
				maps.Add(hash, result);
			return result;
		}

		/// <summary>
		/// ContextChanged fires once when the task is queued and once when it finishes. Success
		/// needs a non-null result; the map is then stored, announced only if the store succeeds,
		/// and marked local.
		/// </summary>
		private static void DownloadMap(KeyValuePair<int, long> hash, MapContext context, string mapName)
		{
			context.task = new MapDownloadTask(mapName, hash);
			context.downloading = true;
			context.task.TaskFinished += delegate(object sender, TaskFinishedEventArgs e)
			{
				if (!e.Cancelled && e.Error == null && e.Result != null)
				{
					var map = (Map)e.Result;
					if (DataProvider.Instance.SaveMap(map))
					{
						PostOffice.NotifyMapSaved(map);
					}
					context.downloaded = true;
					context.existLocally = true;
				}
				else if (e.Cancelled)
				{
					context.hasError = true;
					context.errorMessage = "用户取消了地图下载.";
				}
				else if (e.Error != null)
				{
					context.hasError = true;
					context.errorMessage = e.Error.Message;
				}
				else
				{
					context.hasError = true;
					context.errorMessage = "地图下载出错";
				}
				context.downloading = false;
				context.OnContextChanged();
			};
			TaskManager.Instance.AddTask(context.task);
			context.OnContextChanged();
		}

		/// <summary>
		/// The upload counts as successful only when the result is the boolean true; the hash is
		/// then added to the server cache.
		/// </summary>
		private static void UploadMap(KeyValuePair<int, long> hash, MapContext context, string mapName)
		{
			Map map = DataProvider.Instance.GetMap(hash.Key, hash.Value);

			context.task = new MapUploadTask(mapName, map);
			context.uploading = true;
			context.task.TaskFinished += delegate(object sender, TaskFinishedEventArgs e)
			{
				var success = e.Result is bool && (bool)e.Result;
				if (!e.Cancelled && e.Error == null && success != false)
				{
					context.uploaded = true;
					context.existsAtServer = true;
					DataProvider.Instance.AddMapCache(hash.Key, hash.Value);
				}
				else if (e.Cancelled)
				{
					context.hasError = true;
					context.errorMessage = "用户取消了上传.";
				}
				else if (e.Error != null)
				{
					context.hasError = true;
					context.errorMessage = e.Error.Message;
				}
				else
				{
					context.hasError = true;
					context.errorMessage = "上传失败.";
				}
				context.uploading = false;
				context.OnContextChanged();
			};
			TaskManager.Instance.AddTask(context.task);
			context.OnContextChanged();
		}

		/// <summary>
		/// The answer goes into the found or missed cache, so later GetMapContext calls skip the
		/// query. A local-only map then uploads and a server-only map downloads; with both or
		/// neither, nothing follows. querying stays true until the chained task has been queued.
		/// </summary>
		private static void QueryMap(KeyValuePair<int, long> hash, MapContext context, string mapName)
		{
			context.task = new MapExistsTask(mapName, hash);
			context.querying = true;
			context.task.TaskFinished += delegate(object sender, TaskFinishedEventArgs e)
			{
				if (!e.Cancelled && e.Error == null)
				{
					context.existsAtServer = (bool)e.Result;
					if (context.existsAtServer)
					{
						DataProvider.Instance.AddMapCache(context.hash.Key, context.hash.Value);
					}
					else
					{
						DataProvider.Instance.AddMissedMapCache(context.hash.Key, context.hash.Value);
					}
					if (context.existLocally && !context.existsAtServer)
					{
						UploadMap(hash, context, mapName);
					}
					else if (context.existsAtServer && !context.existLocally)
					{
						DownloadMap(hash, context, mapName);
					}
				}
				else if (e.Cancelled)
				{
					context.hasError = true;
					context.errorMessage = "用户取消了操作.";
				}
				else if (e.Error != null)
				{
					context.hasError = true;
					context.errorMessage = e.Error.Message;
				}
				else
				{
					context.hasError = false;
					context.errorMessage = "操作失败.";
				}
				context.querying = false;
				context.OnContextChanged();
			};
			TaskManager.Instance.AddTask(context.task);
			context.OnContextChanged();
		}

		/// <summary>
		/// Copies the delegate to a local first, so the invocation uses a single snapshot of the
		/// handler list.
		/// </summary>
		private void OnContextChanged()
		{
			if (contextChanged != null)
			{
				EventHandler temp = contextChanged;
				if (temp != null) temp(this, new EventArgs());
			}
		}

		/// <summary>
		/// Returns true when the local file already matches or was written from the stored map.
		/// With no stored map it may start a download, and returns false.
		/// </summary>
		public bool Setup()
		{
			if (MapMatches())
			{
				matches = true;
				return true;
			}
			Map map = DataProvider.Instance.GetMap(hash.Key, hash.Value);
			if (map == null && autoDownload && AutoStart)
			{
				DownloadMap(hash, this, mapName);
				return false;
			}
			if (map != null)
			{
				// path is relative to War3Path. Missing directories are created, and
				// FileMode.Create overwrites any existing file.
				string fileName = Path.Combine(ClientSettings.War3Path, path);
				string dir = Path.GetDirectoryName(fileName);
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
				Logger.Instance.Info("release map {0} to {1}", map.Name, fileName);
				using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				using (var writer = new BinaryWriter(fs))
				{
					writer.Write(map.GetData());
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Parses the file at path and compares the hash computed with hash.Key against hash.Value.
		/// A mismatch, a missing file or a null parse gives false.
		/// </summary>
		private bool MapMatches()
		{
			string fileName = Path.Combine(ClientSettings.War3Path, path);
			if (File.Exists(fileName))
			{
				Map map = Map.Parse(fileName);
				if (map != null)
				{
					if (map.GetHash(hash.Key) != hash.Value)
						return false;
					if (DataProvider.Instance.MapExists(hash.Key, hash.Value) == false)
						DataProvider.Instance.SaveMap(map);
					return true;
				}
			}
			return false;
		}
	}
}
