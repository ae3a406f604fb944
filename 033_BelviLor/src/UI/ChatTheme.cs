/*
 * Central palette of CSS hex color strings: base colors plus pale surface tints.
 */
namespace BelviLor.UI
{
    /// <summary>
    /// Being const, these values are copied into each assembly that uses them, so a change needs
    /// those assemblies rebuilt.
    /// </summary>
    public static class ChatTheme
    {
        public const string ColorPrimary = "#D64000";
        public const string ColorSuccess = "#387C2B";
        public const string ColorError = "#DC0A0A";
        public const string ColorWarning = "#FEA601";
        public const string ColorAccentBlue = "#5B7FA3";
        public const string ColorTextPrimary = "#1F1F1F";
        /// <summary>
        /// Three-digit shorthand hex, which CSS expands by doubling each digit, so #666 equals
        /// #666666.
        /// </summary>
        public const string ColorTextSecondary = "#666";
        public const string ColorTextMuted = "#333";
        public const string ColorBorder = "#F2F2F2";
        public const string ColorBorderLight = "#E0E0E0";
        public const string ColorBgWhite = "#FFF";
        public const string ColorBgSubtle = "#F9FAFC";

        public const string SurfacePrimarySubtle = "#FFF6F2";
        public const string SurfaceSuccessSubtle = "#EEF8EC";
        public const string SurfaceErrorSubtle = "#FEE7E7";
        public const string SurfaceWarningSubtle = "#FFF6E6";
    }
}
