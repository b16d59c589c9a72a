/*
 * One viewer joining or leaving; deserialization fails if either field is absent.
 */
using System.Runtime.Serialization;

namespace caffeine
{
	[DataContract]
	public class ViewerEvent
	{
		[DataMember(Name = "is_viewing", IsRequired = true)]
		public bool IsViewing { get; set; }

		[DataMember(Name = "caid", IsRequired = true)]
		public string CAID { get; set; }
	}
}
