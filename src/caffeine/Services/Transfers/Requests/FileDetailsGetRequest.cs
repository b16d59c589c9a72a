/*
 * Builds a GET to the transfers service for the details of the file named by Key, which sits
 * between "/file/" and "/details".
 */
using Caffeine.Auth.Models;
using Caffeine.Runtime.Transfers;

namespace Caffeine.Services.Transfers.Requests
{
    public class FileDetailsGetRequest : Request<None, FileDetails>
    {
        #region Data Variables

        public string Key { get; set; }

        #endregion

        #region Request Elements

        public override RequestType Method => RequestType.Get;

        public override ServiceType Service => ServiceType.Transfers;

        public override string Route => $"/file/{Key}/details";

        #endregion
    }
}
