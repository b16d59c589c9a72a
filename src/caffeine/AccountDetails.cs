/*
 * Data contracts for sign-in input: a username and password pair and a one-time passcode, each
 * serialized under lowercase JSON names.
 */
using System.Runtime.Serialization;

namespace caffeine
{
	[DataContract]
	public class UserDetails
	{
		[DataMember(Name = "username")]
		public string Username { get; set; }

		[DataMember(Name = "password")]
		public string Password { get; set; }
	}

	[DataContract]
	public class MfaDetails
	{
		[DataMember(Name = "otp")]
		public string Otp { get; set; }
	}
}
