namespace Melneto.Honeywell.ServiceTool.Common
{
    /// <summary>
    /// Constant class.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Default language code.
        /// </summary>
        public const string DefaultLanguageCode = "en";

        /// <summary>
        /// Default max input text box length.
        /// </summary>
        public const int DefaultMaxInputLength = 250;

        /// <summary>
        /// Default max multiple line input text box length.
        /// </summary>
        public const int DefaultMaxMultiLineInputLength = 1500;
        
        /// <summary>
        /// Maximum mail attachment size in bytes is 20971520 = 20 * 1024 * 1024
        /// </summary>
        public const long MailAttachmentSizeLimit = 20 * 1024 * 1024;

        /// <summary>
        /// Combox data logging memory size in MB
        /// </summary>
        public const double ComboxDataLoggingMemorySizeInMegabytes = 4;
        /// <summary>
        /// These are static fields, not constants, so their values can be reassigned at run time.
        /// There is one App Center identifier per platform.
        /// </summary>
        public static string AppCenterId_iOS = "<APP_CENTER_ID_IOS>";
        public static string AppCenterId_Android = "<APP_CENTER_ID_ANDROID>";
    }
}
