/*
 * Static hub through which the windows share the current selection and send each other
 * notifications without holding references to one another. The selection lives in four properties
 * whose setters store the value and then raise the matching change event. The other events carry
 * requests or news and are raised by the Notify methods. Every event keeps its handlers in one
 * EventSet under its own EventKey. All are raised with a null sender except MapSaved, whose sender
 * is the map. Selection handlers get EventArgs.Empty and read the new state from the static
 * properties.
 */
using System;
using System.Collections.Generic;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 窗口之间的消息中心: 当前的选择和各种通知.
    /// </summary>
    internal static class PostOffice
    {
        /// <summary>
        /// Private, so only this class can raise any of the events; subscribers reach it only
        /// through the add and remove accessors below.
        /// </summary>
        private static readonly EventSet events = new EventSet();

        /// <summary>
        /// One key per event. A new event needs a key here, an add/remove pair using it, and a
        /// setter or Notify method raising it with that same key; a mismatched key would deliver to
        /// another event's subscribers.
        /// </summary>
        private static readonly EventKey selectedReplayChangedKey = new EventKey();
        private static readonly EventKey selectedReplayInfosChangedKey = new EventKey();
        private static readonly EventKey selectedPlayersChangedKey = new EventKey();
        private static readonly EventKey currentDirectoryChangedKey = new EventKey();
        private static readonly EventKey replaySavedKey = new EventKey();
        private static readonly EventKey savedReplayDeletedKey = new EventKey();
        private static readonly EventKey replayInfoUpdatedKey = new EventKey();
        private static readonly EventKey replayInfoRemovedKey = new EventKey();
        private static readonly EventKey replayWatchedKey = new EventKey();
        private static readonly EventKey mapSavedKey = new EventKey();
        private static readonly EventKey openFileRequestedKey = new EventKey();
        private static readonly EventKey goToDirectoryKey = new EventKey();
        private static readonly EventKey watchReplayRequestedKey = new EventKey();
        private static readonly EventKey watchNextReplayRequesedKey = new EventKey();
        private static readonly EventKey replayNotingRequestedKey = new EventKey();
        private static readonly EventKey saveReplaysRequestedKey = new EventKey();
        private static readonly EventKey downloadMapsAndPatchesRequestedKey = new EventKey();

        /// <summary>
        /// May be null; set it through SelectedReplay so the change events fire.
        /// </summary>
        private static Replay selectedReplay;
        /// <summary>
        /// Starts empty rather than null, so SelectedReplayInfos never returns null even before the
        /// first set.
        /// </summary>
        private static List<ReplayInfo> selectedReplayInfos = new List<ReplayInfo>();
        /// <summary>
        /// Empty until a replay is chosen, then replaced by the SelectedReplay setter with that
        /// replay's GamePlayers.
        /// </summary>
        private static List<Player> selectedPlayers = new List<Player>();
        /// <summary>
        /// Null until first set; unlike the lists, the setter keeps null as given.
        /// </summary>
        private static string currentDirectory;

        /// <summary>
        /// 当前选中的录像, 可以为null
        /// </summary>
        public static Replay SelectedReplay
        {
            get { return selectedReplay; }
            set
            {
                // Both fields change before either event is raised, so SelectedReplayChanged
                // handlers already see the new replay's players.
                selectedReplay = value;
                // A new replay starts with its game players selected.
                selectedPlayers = value == null ? new List<Player>() : value.GamePlayers;
                // Raised on every set, even when the same replay is assigned again.
                // SelectedPlayersChanged follows even for null, so views of the players clear as
                // well.
                events.Raise(selectedReplayChangedKey, null, EventArgs.Empty);
                events.Raise(selectedPlayersChangedKey, null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 列表中选中的录像, 从不为null
        /// </summary>
        public static List<ReplayInfo> SelectedReplayInfos
        {
            get { return selectedReplayInfos; }
            set
            {
                // A null argument becomes an empty list, so readers can iterate without checking;
                // the event fires on every set, changed or not.
                selectedReplayInfos = value ?? new List<ReplayInfo>();
                events.Raise(selectedReplayInfosChangedKey, null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 选中录像中选中的玩家, 从不为null
        /// </summary>
        public static List<Player> SelectedPlayers
        {
            get { return selectedPlayers; }
            set
            {
                // Same null rule as SelectedReplayInfos; setting the players alone does not raise
                // SelectedReplayChanged.
                selectedPlayers = value ?? new List<Player>();
                events.Raise(selectedPlayersChangedKey, null, EventArgs.Empty);
            }
        }

        public static string CurrentDirectory
        {
            get { return currentDirectory; }
            set
            {
                // Any value, null included, is stored and announced as given.
                currentDirectory = value;
                events.Raise(currentDirectoryChangedKey, null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Custom accessors put the handler into the shared EventSet instead of a delegate field
        /// per event. Because the class is static, a subscribing form stays referenced until it
        /// removes its handler with the same delegate.
        /// </summary>
        public static event EventHandler SelectedReplayChanged
        {
            add { events.Add(selectedReplayChangedKey, value); }
            remove { events.Remove(selectedReplayChangedKey, value); }
        }

        public static event EventHandler SelectedReplayInfosChanged
        {
            add { events.Add(selectedReplayInfosChangedKey, value); }
            remove { events.Remove(selectedReplayInfosChangedKey, value); }
        }

        public static event EventHandler SelectedPlayersChanged
        {
            add { events.Add(selectedPlayersChangedKey, value); }
            remove { events.Remove(selectedPlayersChangedKey, value); }
        }

        public static event EventHandler CurrentDirectoryChanged
        {
            add { events.Add(currentDirectoryChangedKey, value); }
            remove { events.Remove(currentDirectoryChangedKey, value); }
        }

        public static event EventHandler<ReplayEventArgs> ReplaySaved
        {
            add { events.Add(replaySavedKey, value); }
            remove { events.Remove(replaySavedKey, value); }
        }

        public static event EventHandler<SavedReplayDeletedEventArgs> SavedReplayDeleted
        {
            add { events.Add(savedReplayDeletedKey, value); }
            remove { events.Remove(savedReplayDeletedKey, value); }
        }

        public static event EventHandler<ReplayInfosEventArgs> ReplayInfoUpdated
        {
            add { events.Add(replayInfoUpdatedKey, value); }
            remove { events.Remove(replayInfoUpdatedKey, value); }
        }

        public static event EventHandler<ReplayInfosEventArgs> ReplayInfoRemoved
        {
            add { events.Add(replayInfoRemovedKey, value); }
            remove { events.Remove(replayInfoRemovedKey, value); }
        }

        public static event EventHandler<ReplayEventArgs> ReplayWatched
        {
            add { events.Add(replayWatchedKey, value); }
            remove { events.Remove(replayWatchedKey, value); }
        }

        /// <summary>
        /// The sender is the saved map.
        /// </summary>
        public static event EventHandler MapSaved
        {
            add { events.Add(mapSavedKey, value); }
            remove { events.Remove(mapSavedKey, value); }
        }

        public static event EventHandler<OpenFileEventArgs> OpenFileRequested
        {
            add { events.Add(openFileRequestedKey, value); }
            remove { events.Remove(openFileRequestedKey, value); }
        }

        public static event EventHandler<GoToDirectoryEventArgs> GoToDirectory
        {
            add { events.Add(goToDirectoryKey, value); }
            remove { events.Remove(goToDirectoryKey, value); }
        }

        public static event EventHandler WatchReplayRequested
        {
            add { events.Add(watchReplayRequestedKey, value); }
            remove { events.Remove(watchReplayRequestedKey, value); }
        }

        public static event EventHandler WatchNextReplayRequesed
        {
            add { events.Add(watchNextReplayRequesedKey, value); }
            remove { events.Remove(watchNextReplayRequesedKey, value); }
        }

        public static event EventHandler<ReplayEventArgs> ReplayNotingRequested
        {
            add { events.Add(replayNotingRequestedKey, value); }
            remove { events.Remove(replayNotingRequestedKey, value); }
        }

        public static event EventHandler SaveReplaysRequested
        {
            add { events.Add(saveReplaysRequestedKey, value); }
            remove { events.Remove(saveReplaysRequestedKey, value); }
        }

        public static event EventHandler DownloadMapsAndPatchesRequested
        {
            add { events.Add(downloadMapsAndPatchesRequestedKey, value); }
            remove { events.Remove(downloadMapsAndPatchesRequestedKey, value); }
        }

        /// <summary>
        /// Same effect as assigning SelectedReplay, including the reset of SelectedPlayers and both
        /// events.
        /// </summary>
        public static void NotifySelectedReplayChanged(Replay replay)
        {
            SelectedReplay = replay;
        }

        public static void NotifyReplaySaved(Replay replay)
        {
            events.Raise(replaySavedKey, null, new ReplayEventArgs(replay));
        }

        /// <summary>
        /// Carries only the hash of the deleted saved replay.
        /// </summary>
        public static void NotifySavedReplayDeleted(long hash)
        {
            events.Raise(savedReplayDeletedKey, null, new SavedReplayDeletedEventArgs(hash));
        }

        /// <summary>
        /// The whole list goes into one event, so a batch update reaches each subscriber once.
        /// </summary>
        public static void NotifyReplayInfoUpdated(List<ReplayInfo> infos)
        {
            events.Raise(replayInfoUpdatedKey, null, new ReplayInfosEventArgs(infos));
        }

        public static void NotifyReplayInfoRemoved(ReplayInfo info)
        {
            // A single removed info is wrapped in a one-element list, so removal and update share
            // ReplayInfosEventArgs and handlers can treat both alike.
            events.Raise(replayInfoRemovedKey, null, new ReplayInfosEventArgs(new List<ReplayInfo>(new ReplayInfo[] { info })));
        }

        public static void NotifyReplayWatched(Replay replay)
        {
            events.Raise(replayWatchedKey, null, new ReplayEventArgs(replay));
        }

        public static void NotifyMapSaved(W3xParser.Map map)
        {
            // The map travels as the sender with empty arguments, so MapSaved handlers must cast
            // the sender to W3xParser.Map to use it.
            events.Raise(mapSavedKey, map, EventArgs.Empty);
        }

        public static void NotifyOpenFileRequested(string fileName)
        {
            events.Raise(openFileRequestedKey, null, new OpenFileEventArgs(fileName));
        }

        public static void NotifyGoToDirectory(string dir)
        {
            events.Raise(goToDirectoryKey, null, new GoToDirectoryEventArgs(dir));
        }

        public static void NotifyRequestWatchReplay()
        {
            // Carries no arguments; anything a handler needs must come from elsewhere, such as the
            // selection properties.
            events.Raise(watchReplayRequestedKey, null, EventArgs.Empty);
        }

        public static void NotifyRequestWatchNext()
        {
            events.Raise(watchNextReplayRequesedKey, null, EventArgs.Empty);
        }

        public static void NotifyRequestReplayNoting(Replay replay)
        {
            // Unlike the watch requests, the replay to note is passed in the arguments.
            events.Raise(replayNotingRequestedKey, null, new ReplayEventArgs(replay));
        }

        public static void NotifyRequestSaveReplays()
        {
            events.Raise(saveReplaysRequestedKey, null, EventArgs.Empty);
        }

        public static void NotifyRequestDownloadMapsAndPatches()
        {
            events.Raise(downloadMapsAndPatchesRequestedKey, null, EventArgs.Empty);
        }
    }
}
