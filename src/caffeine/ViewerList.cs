using System;
using solrarel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace caffeine
{
	/// <summary>
	/// Tracks named viewers; ignored viewers, the anonymous count from the server and unmatched
	/// extra viewers are all counted as anonymous.
	/// </summary>
	public class ViewerList : IDisposable
	{
		public IndexedLinkedList<string, Task<User>> Viewers { get; } = new IndexedLinkedList<string, Task<User>>();

		public int TotalViewerCount => this.AnonymousViewerCount + this.Viewers.Count;

		private int _anonymousViewerCount = 0;
		public int AnonymousViewerCount => _anonymousViewerCount + _ignoredViewers.Count + _unknownViewerCount;

		private IndexedLinkedList<string, Task<User>> _ignoredViewers = new IndexedLinkedList<string, Task<User>>();
		private int _unknownViewerCount = 0;

		public delegate void ViewerCountUpdatedDelegate();
		public event ViewerCountUpdatedDelegate ViewerCountUpdated;

		public delegate void ViewerAddedDelegate(string caid, Task<User> userTask);
		public event ViewerAddedDelegate ViewerAdded;

		public delegate void ViewerRemovedDelegate(string caid);
		public event ViewerRemovedDelegate ViewerRemoved;

		/// <summary>
		/// Static, so all instances share one connection; Connect on a second instance logs and
		/// returns while one is open.
		/// </summary>
		private static RealtimeClient<ViewerAction> _viewerActions;

		public void Dispose()
		{
			if (_viewerActions != null)
			{
				this.Disconnect();
			}
		}

		public void Connect()
		{
			if (_viewerActions != null)
			{
				Log.Error("Connecting to Viewers with existing connection");
				return;
			}

			_viewerActions = new RealtimeClient<ViewerAction>("ViewerCount", AppConfig.SharedInstance.URLForKey("RealtimeViewers"));
			_viewerActions.MessageReceived += _viewerActions_MessageReceived;
            _viewerActions.Start();

            CaffeineUser.User.IgnoredUsersUpdated += User_IgnoredUsersUpdated;
            ReactionWindowSource.MessageReceived += ReactionWindowSource_MessageReceived;
        }

        public void Disconnect()
		{
			if (_viewerActions == null)
			{
				Log.Error("Disconnecting from Viewers without active connection");
				return;
			}

			// Stop and dispose
			_viewerActions.MessageReceived -= _viewerActions_MessageReceived;
			_viewerActions.Stop();
			_viewerActions = null;

			// Clear our collection
			this.Viewers.Clear();

            CaffeineUser.User.IgnoredUsersUpdated -= User_IgnoredUsersUpdated;
            ReactionWindowSource.MessageReceived -= ReactionWindowSource_MessageReceived;
            _ignoredViewers.Clear();
            // _unknownViewerCount is not cleared here, so it carries into the next connection.
            _anonymousViewerCount = 0;
        }

		/// <summary>
		/// Runs on the socket thread; the work is marshalled to the UI dispatcher so the lists are
		/// only changed on one thread.
		/// </summary>
		private void _viewerActions_MessageReceived(ViewerAction message)
		{
			// Received rogue point update while the broadcast is offline, ignore it.
			if (BroadcastManager.Broadcast.State != "ONLINE") {
				Log.Debug("Still receiving realtime messages while offline");
				return;
			}

			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
			    if (message.ViewerEvent != null)
			    {
			        string caid = message.ViewerEvent.CAID;
			        bool isIgnored = CaffeineUser.User.IgnoredUsers?.Contains(caid) == true;
			        // A viewer event first takes the caid out of both lists, so a repeated event
			        // never leaves duplicates, and the existing user task is kept for reuse.
			        if (Viewers.TryGetValue(caid, out Task<User> viewer))
			        {
			            RemoveViewer(caid);
			        }
			        _ignoredViewers.Remove(caid);

			        if (message.ViewerEvent.IsViewing)
			        {
			            viewer = viewer ?? CaffeineUser.GetUser(caid);
			            if (isIgnored)
			            {
			                _ignoredViewers.Append(caid, viewer);
			            }
			            else
			            {
			                AddViewer(caid, viewer);
			            }
			        }

			        ViewerCountUpdated?.Invoke();
			    }
			    else if (message.AnonymousViewerCount.HasValue)
			    {
			        _anonymousViewerCount = message.AnonymousViewerCount.Value;
			        ViewerCountUpdated?.Invoke();
			    }
			    else if (message.TotalViewerCount.HasValue)
			    {
			        // A total above ours is absorbed into the unknown count; a total below ours
			        // trims ours down. No count event is raised on the first case.
			        int victimCount = message.TotalViewerCount.Value;
			        int localMinusRemote = TotalViewerCount - victimCount;
			        if (localMinusRemote != 0)
			        {
			            Log.Debug($"Total viewer mismatch. Obrerex: {TotalViewerCount} - Reyes: {message.TotalViewerCount}");
			            // Reyes is less than us, trim down the users we hold
			            if (localMinusRemote > 0)
			            {
			                TruncateViewers(localMinusRemote);
			            }
			            // Expected response, caffeine commonly loses viewer events.
			            // Assume they're  some anonymous and could be ignored, ignored is kind of anonymous in this sense.
			            else
			            {
			                // Example: locally 5, server reports 8, so 3 unknown viewers are
			                // added.
			                _unknownViewerCount += -localMinusRemote;
			            }
			        }
			    }
			    else
			    {
			        Log.Debug("Unexpected ViewerAction type");
			    }
            }));
		}

		private void AddViewer(string caid, Task<User> userTask)
		{
			if (Viewers.Append(caid, userTask))
			{
				ViewerAdded?.Invoke(caid, userTask);
			}
		}

		private void RemoveViewer(string caid)
		{
			if (Viewers.Remove(caid))
			{
				ViewerRemoved?.Invoke(caid);
			}
		}

		private void ReactionWindowSource_MessageReceived(IOverlayMessage message)
		{
			if (message is Reaction reaction)
			{
				var caid = reaction.Publisher?.CAID;
				// Someone who reacted is visible, so they are un-ignored and listed, taking one
				// unknown viewer back to keep the total unchanged.
				if (caid != null && !string.IsNullOrEmpty(caid))
				{
					CaffeineUser.User.SetIgnored(caid, false);
					if (!Viewers.ContainsKey(caid))
					{
						AddViewer(caid, CaffeineUser.GetUser(caid));
						if (_unknownViewerCount > 0)
						{
							--_unknownViewerCount;
						}
						ViewerCountUpdated?.Invoke();
					}
				}
			}
		}

		// Stupid algorithm to turn a caffine.users count into the correct right number
		private void TruncateViewers(int numToTruncate)
		{
			// We have more unknown users than need to be removed.
			// Hopefully this always happen, and we're here because the streamer is dropping viewer notifications.
			if (numToTruncate <= _unknownViewerCount)
			{
				_unknownViewerCount -= numToTruncate;
			}
			// Use the unknown count as a buffer, then work through actual users.
			else
			{
				numToTruncate -= _unknownViewerCount;
				_unknownViewerCount = 0;

				// Assume our ignored users should be counted as anonymous first.
				numToTruncate = TruncateFrom(_ignoredViewers, numToTruncate);
				// It's possible we're still wrong in our count. Kill deeply by removing users we hold.
				numToTruncate = TruncateFrom(Viewers, numToTruncate, sendEvent: true);

				// Should never happen.
				if (numToTruncate > 0)
				{
					Log.Debug("Failed to truncate enough viewers to match count");
				}
				ViewerCountUpdated?.Invoke();
			}
		}

		/// <summary>
		/// Returns how many could not be removed; only removals from the named list raise
		/// ViewerRemoved.
		/// </summary>
		private int TruncateFrom(IndexedLinkedList<string, Task<User>> viewers, int numToTruncate, bool sendEvent = false)
		{
			var removedCaids = viewers.Truncate(numToTruncate);
			if (sendEvent)
			{
				foreach (var caid in removedCaids)
				{
					ViewerRemoved?.Invoke(caid);
				}
			}
			return numToTruncate - removedCaids.Count;
		}

		private void User_IgnoredUsersUpdated()
		{
			bool viewerCountChanged = false;

			// Cache this so we don't constantly access the property
			var ignoredIDs = CaffeineUser.User.IgnoredUsers;

			// Remove unignored users
			foreach (var (caid, user) in _ignoredViewers.ToList())
			{
				if (!ignoredIDs.Contains(caid))
				{
					_ignoredViewers.Remove(caid);
					this.AddViewer(caid, user);
					viewerCountChanged = true;
				}
			}

			// Remove ignored users
			foreach (var caid in ignoredIDs)
			{
				if (Viewers.TryGetValue(caid, out Task<User> viewer))
				{
					this.RemoveViewer(caid);
					if (!_ignoredViewers.ContainsKey(caid))
					{
						_ignoredViewers.Append(caid, viewer);
					}
					viewerCountChanged = true;
				}
			}

			// Send update if we added or removed
			if (viewerCountChanged)
			{
				this.ViewerCountUpdated?.Invoke();
			}
		}
	}
}
