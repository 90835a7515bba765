namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Supported capture modes.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown is -1; a zeroed value reads as File.
        /// </summary>
        Unknown = -1,
        File = 0,
        Stream = 1,
    }

    /// <summary>
    /// Supported Overlay States
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// No member is 0; a zeroed value matches none.
        /// </summary>
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4,
    }

    /// <summary>
    /// Supported video quality levels.
    /// </summary>
    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3,
    }
}
