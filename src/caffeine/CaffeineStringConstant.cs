/*
 * Provides a closed set of named strings that can be used wherever a plain string is expected. The
 * constructor is private, so the static readonly fields are the only instances. Each one wraps one
 * literal and converts implicitly to it through ToString, and FormatWithPID derives a per-process
 * name from it.
 */
namespace caffeine
{
    class CaffeineStringConstant
    {
        /// <summary>
        /// The wrapped literal, set once by the constructor and returned unchanged by ToString.
        /// </summary>
        private string _value;
        private CaffeineStringConstant(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Allows a constant to be passed directly to any string parameter; the conversion goes
        /// through ToString.
        /// </summary>
        public static implicit operator string(CaffeineStringConstant c)
        {
            return c.ToString();
        }
        /// <summary>
        /// Joins the value and the process ID with an underscore; for example,
        /// kCaffeineEvtHeartbeat.FormatWithPID(1234) gives "CaffeineEvtHeartbeat_1234".
        /// </summary>
        public string FormatWithPID(int pid)
        {
            return string.Format("{0}_{1}", this, pid);
        }
        public override string ToString()
        {
            return _value;
        }

        public static readonly CaffeineStringConstant kCaffeineEvtCheckConfiguration = new CaffeineStringConstant("CaffeineEvtCheckConfiguration");
        public static readonly CaffeineStringConstant kCaffeineEvtEnableAutoReaction = new CaffeineStringConstant("CaffeineEvtEnableAutoReaction");
        public static readonly CaffeineStringConstant kCaffeineEvtDisableAutoReaction = new CaffeineStringConstant("CaffeineEvtDisableAutoReaction");
        public static readonly CaffeineStringConstant kCaffeineEvtStartStreaming = new CaffeineStringConstant("CaffeineEvtStartStreaming");
        public static readonly CaffeineStringConstant kCaffeineEvtStopStreaming = new CaffeineStringConstant("CaffeineEvtStopStreaming");
        public static readonly CaffeineStringConstant kCaffeineEvtUnsupportedAspectRatio = new CaffeineStringConstant("CaffeineEvtUnsupportedAspectRatio");
        public static readonly CaffeineStringConstant kCaffeineEvtSettings = new CaffeineStringConstant("CaffeineEvtSettings");
        public static readonly CaffeineStringConstant kCaffeineEvtTweetNow = new CaffeineStringConstant("CaffeineEvtTweetNow");
        public static readonly CaffeineStringConstant kCaffeineEvtConfigurationOK = new CaffeineStringConstant("CaffeineEvtConfigurationOK");
        public static readonly CaffeineStringConstant kCaffeineEvtHeartbeat = new CaffeineStringConstant("CaffeineEvtHeartbeat");
        /// <summary>
        /// Unlike the other fields, this text has no "Evt" in it, so any text match must use
        /// "CaffeineAPIHookInstalled" exactly.
        /// </summary>
        public static readonly CaffeineStringConstant kCaffeineEvtAPIHookInstalled = new CaffeineStringConstant("CaffeineAPIHookInstalled");
        public static readonly CaffeineStringConstant kCaffeineEvtToggleOverlay = new CaffeineStringConstant("CaffeineEvtToggleOverlay");
    }
}
