/*
 * Keeps the editor's cached course, category and template nodes, and the organization list, in
 * step with the content service. Update runs one call at a time through a one-slot semaphore and
 * is throttled to once every 30 seconds unless overridden. It fetches all three node types in one
 * request, passes each subset to its updater, and raises NodesUpdated on a later editor tick if
 * any cached list changed. Logging in, logging out and switching organization reset the timestamp,
 * so the next update is not throttled. Regaining editor focus does not update directly; it raises
 * NodeUpdateRequst for subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caffeine.Auth.Tools;
using Caffeine.Editor.Nodes;
using Caffeine.Runtime.Core.Models;
using Caffeine.Services;
using Caffeine.Services.Content.Requests;
using UnityEditor;
using UnityEngine;

namespace Caffeine.Editor.Utilities
{
	public static class NodesUpdater
	{
		private static readonly SemaphoreSlim _updateSemaphore = new(1, 1);
		/// <summary>
		/// OnEditorFocusChanged reads this flag to ignore focus changes while an update is running.
		/// </summary>
		public static bool updateInProgress = false;
		public static Action OrgsOnLoad = null;
		public static DateTime _lastUpdatedStamp;

		public static event Action NodeUpdateRequst;

		public static event Action NodesUpdated;

		[InitializeOnLoadMethod]
		public static void Init()
		{
			// Unsubscribing first means repeated initialization, such as after a domain reload,
			// still leaves a single handler.
			UnityEditorFocusChanged -= OnEditorFocusChanged;
			UnityEditorFocusChanged += OnEditorFocusChanged;
		}

		public static void LoggedOut()
		{
			_lastUpdatedStamp = DateTime.MinValue;
			Nodes.LoggedOut();
		}

		public static async Task LoggedIn()
		{
			_lastUpdatedStamp = DateTime.MinValue;
			await Update(true);
		}

		public static async Task OrgSwitched()
		{
			_lastUpdatedStamp = DateTime.MinValue;
			Nodes.OrganizationSwitched();
			await Update(true);
		}

		public static async Task Update(bool overrideTimeRestriction)
		{
			await _updateSemaphore.WaitAsync();
			// An inactive session returns before the try block, so the finally block and its scene
			// check do not run.
			if (!Session.Active)
			{
				_updateSemaphore.Release();
				return;
			}
			try
			{
				// Throttle example: 20 seconds after the last completed update this test fails and
				// nothing is fetched, unless overrideTimeRestriction is true.
				if ((DateTime.Now - _lastUpdatedStamp).TotalSeconds >= 30 || overrideTimeRestriction)
				{
					updateInProgress = true;
					try
					{
						List<Node> updatedNodes = await UpdateNodesAsync();
						if (updatedNodes != null)
						{
							// These snapshots are taken before the updaters run, so the
							// SequenceEqual checks below can tell whether any cached list changed.
							List<Node> previousCourseNodes = new(Nodes.CourseNodes);
							List<Node> previousCategoryNodes = new(Nodes.CategoryNodes);
							List<Node> previousTemplateNodes = new(Nodes.TemplateNodes);

							// DataType is lower-cased first, so "Course" and "COURSE" both match;
							// nodes without metadata or a DataType are dropped.
							List<Node> courseNodes = updatedNodes.Where(n => n.MetaData?.DataType?.ToLower() == "course").ToList();
							await CourseNodeUpdater.UpdateCourseNodesAsync(courseNodes);
							List<Node> categoryNodes = updatedNodes.Where(n => n.MetaData?.DataType?.ToLower() == "category").ToList();
							await CategoryNodeUpdater.UpdateCategoryNodesAsync(categoryNodes);
							List<Node> templateNodes = updatedNodes.Where(n => n.MetaData?.DataType?.ToLower() == "course_template").ToList();
							await TemplatesNodeUpdater.UpdateTemplateNodesAsync(templateNodes);

							bool courseNodesChanged = !previousCourseNodes.SequenceEqual(Nodes.CourseNodes);
							bool categoryNodesChanged = !previousCategoryNodes.SequenceEqual(Nodes.CategoryNodes);
							bool templateNodesChanged = !previousTemplateNodes.SequenceEqual(Nodes.TemplateNodes);
							if (courseNodesChanged || categoryNodesChanged || templateNodesChanged)
							{
								// Deferred with delayCall so subscribers run on a later editor
								// update, outside this await chain.
								EditorApplication.delayCall += () => NodesUpdated?.Invoke();
							}
						}
					}
					catch (Exception e)
					{
						Debug.Log("Failed To Update: " + e.Message);
					}

					// Runs even when fetching or applying nodes failed or returned null, because
					// that failure is caught above.
					await OrganizationUpdater.UpdateOrganizationsAsync();
					OrgsOnLoad?.Invoke();

					// The stamp is set only after a full pass. An exception from the organization
					// update skips it, so the next call is not throttled.
					_lastUpdatedStamp = DateTime.Now;
					updateInProgress = false;
				}
			}
			catch (Exception e)
			{
				Debug.Log("Update Request Failed: " + e.Message);
			}
			finally
			{
				updateInProgress = false;
				_updateSemaphore.Release();
				SceneCourseWatcher.CheckOpenedSceneForUpdates();
			}
		}

		public static async Task<List<Node>> UpdateNodesAsync()
		{
			// Returns null without sending a request when there is no session or organization ID.
			// It also returns null on an exception or an unsuccessful response, and Update treats
			// null as nothing to apply.
			if (!Session.Active || Session.JwtClaims?.OrganizationId == null) return null;

			try
			{
				var request = new NodeListRequest
				{
					Datatypes = NodeDatatype.Category | NodeDatatype.Course | NodeDatatype.CourseTemplate
				};

				var response = await request.PerformAsync();
				if (response.Success && response.Value != null)
					return response.Value;
			}
			catch (Exception e)
			{
				Debug.Log("Category Updates Failed - " + e.Message);
			}

			return null;
		}
		private static Action<bool> UnityEditorFocusChanged
		{
			get
			{
				// EditorApplication.focusChanged is non-public, so it is read and written by
				// reflection. If the field is absent, the getter returns null and the setter does
				// nothing, so focus changes never trigger requests.
				var field = typeof(EditorApplication).GetField("focusChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				if (field != null)
					return field.GetValue(null) as Action<bool>;
				return null;
			}
			set
			{
				var field = typeof(EditorApplication).GetField("focusChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				if (field != null)
					field.SetValue(null, value);
			}
		}

		private static void OnEditorFocusChanged(bool hasFocus)
		{
			if (!hasFocus || !Session.Active || updateInProgress) return;
			EditorApplication.delayCall += () => NodeUpdateRequst?.Invoke();
		}
	}
}
