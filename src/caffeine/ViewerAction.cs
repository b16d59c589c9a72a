/*
 * Realtime viewer message contract; counts are nullable so an absent field stays null, letting
 * receivers tell message kinds apart.
 */
using System.Runtime.Serialization;

namespace caffeine
{
	[DataContract]
	public class ViewerAction
	{
		[DataMember(Name = "total_user_count")]
		public int? TotalViewerCount { get; set; }

		[DataMember(Name = "anonymous_user_count")]
		public int? AnonymousViewerCount { get; set; }

		[DataMember(Name = "user_event")]
		public ViewerEvent ViewerEvent { get; set; }
	}
}
