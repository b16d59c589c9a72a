/*
 * Version record read through data contract names, where "build" fills Revision and "build_number"
 * fills Build. CompareTo orders by Major, then Minor, Revision and Build, and ToString prints them
 * in that order, for example 1.4.2.310.
 */
using System;
using System.Runtime.Serialization;

namespace caffeine
{
	[DataContract]
	public class Version : IComparable<Version>
	{
		[DataMember(Name = "major")]
		public int Major { get; set; }

		[DataMember(Name = "minor")]
		public int Minor { get; set; }

		[DataMember(Name = "build")]
		public int Revision { get; set; }

		[DataMember(Name = "build_number")]
		public int Build { get; set; }

		[DataMember(Name = "location")]
		public Uri Location { get; set; }

		public int CompareTo(Version other)
		{
			if (this.Major != other.Major)
				return this.Major - other.Major;

			if (this.Minor != other.Minor)
				return this.Minor - other.Minor;

			if (this.Revision != other.Revision)
				return this.Revision - other.Revision;

			if (this.Build != other.Build)
				return this.Build - other.Build;

			return 0;
		}

		public override string ToString()
		{
			return string.Format("{0}.{1}.{2}.{3}", this.Major, this.Minor, this.Revision, this.Build);
		}
	}
}
