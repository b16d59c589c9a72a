/*
 * Posts two JSON stats strings as a multipart form to the configured BroadcastMetrics URL, using
 * an authorized HTTP client. The parts are named primary and secondary, and failures are only
 * logged.
 */
using System;
using System.Net.Http;
using System.Text;

namespace caffeine
{
	class BroadcastMetrics
	{
		/// <summary>
		/// Callers cannot await this async void method or observe its result. Every exception from
		/// building content, reading configuration or the network ends in a log line.
		/// </summary>
		public static async void SendAsync(string primaryStats, string secondaryStats, string stageId)
		{
			try
			{
				using (var multipart = new MultipartFormDataContent())
				{
					var primaryStatsContent = new StringContent(primaryStats, Encoding.UTF8, "application/json");
					var secondaryStatsContent = new StringContent(secondaryStats, Encoding.UTF8, "application/json");
					multipart.Add(primaryStatsContent, "primary");
					multipart.Add(secondaryStatsContent, "secondary");

					var url = AppConfig.SharedInstance.URLForKey("BroadcastMetrics");

					var httpClient = HttpUtilities.GetAuthorizedHttpClient();

					var response = await httpClient.PostAsync(url, multipart);
					// A non-success status does not throw; the method logs the status code and
					// returns.
					if (response.IsSuccessStatusCode == false)
					{
						Log.Error(string.Format(
							"Failed to send broadcast metrics. {0}", response.StatusCode));
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Failed to post broadcast metrics. {0}", ex));
			}
		}
	}
}
