/*
 * Data contracts that map the JSON "account" object into UserDetails and the "credentials" object
 * into Credentials.
 */
using System.Runtime.Serialization;

namespace caffeine
{
    [DataContract]
    public class AccountDetails
    {
        [DataMember(Name = "account")]
        public UserDetails account;
    }

    [DataContract]
    public class Tokens
    {
        [DataMember(Name = "credentials")]
        public Credentials Credentials;
    }
}
