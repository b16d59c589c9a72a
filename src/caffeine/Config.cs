namespace caffeine
{
    /// <summary>
    /// Configuration values.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// When true, the overlay is written to OverlayFileName.
        /// </summary>
        public static bool WriteOverlayToDisk = false;
        public static string OverlayFileName = @"C:\tmp\Overlay.png";
    } // class
} // namespace
