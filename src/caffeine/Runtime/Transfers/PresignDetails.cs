namespace Caffeine.Runtime.Transfers
{
    /// <summary>
    /// A presigned address from the transfer service; the transfer itself goes straight to it.
    /// </summary>
    public class PresignDetails
    {
        public string url;
    }
}
