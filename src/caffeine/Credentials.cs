/*
 * Data contracts for the sign-in exchange: a request that bundles account details with an optional
 * passcode, and a response that carries credentials, a next step and a passcode method.
 */
using System.Runtime.Serialization;

namespace caffeine
{
	[DataContract]
	public class SignInRequest
	{
		[DataMember(Name = "account")]
		public UserDetails Account { get; set; }
		[DataMember(Name = "mfa")]
		public MfaDetails Mfa { get; set; }
	}

	[DataContract]
	public class Token
	{
		/// <summary>
		/// This type serializes a single field under refresh_token, the same JSON name Credentials
		/// uses for refreshToken.
		/// </summary>
		[DataMember(Name = "refresh_token")]
		public string token;
	}

	[DataContract]
	public class Credentials
	{
		/// <summary>
		/// These are public fields rather than properties; DataMember makes the contract serializer
		/// include them either way.
		/// </summary>
		[DataMember(Name = "access_token")]
		public string accessToken;
		[DataMember(Name = "refresh_token")]
		public string refreshToken;
		[DataMember(Name = "caid")]
		public string caid;
		[DataMember(Name = "credential")]
		public string Credential;
	}

	[DataContract]
	public class AuthResponse
	{
		/// <summary>
		/// These const fields have no DataMember, so they are never written or read as part of the
		/// contract.
		/// </summary>
		public const string kOTPRequired    = "mfa_otp_required";
		public const string kOTPMethodEmail = "EMAIL";

		[DataMember(Name = "credentials")]
		public Credentials Credentials { get; set; }

		[DataMember(Name = "mfa_otp_method")]
		public string OTPMethod { get; set; }

		[DataMember(Name = "next")]
		public string Next { get; set; }
	}
}
