//-----------------------------------------------------------------------
// DeskMetrics logging solution
//-----------------------------------------------------------------------

namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// Internal, and AnalyticsLogger does not implement it: its TrackEvent takes an AnalyticsEvents
    /// value and it has no TrackEventR, TrackLog or TrackLogR.
    /// </summary>
    internal interface IAnalyticsLogger
    {
        /// <summary>
        /// Sends the data to the DeskMetrics portal
        /// </summary>
        void SendDataAsync();

        /// <summary>
        /// Start the tracking once you have set the application Id
        /// </summary>
        void Start();

        /// <summary>
        /// Stop the tracking manualy
        /// You call method at any time. Once called Start() will start tracking data again
        /// </summary>
        void Stop();

        /// <summary>
        /// Track custom strings
        /// </summary>
        /// <param name="CustomDataName">The name of the variable you want to Track</param>
        /// <param name="CustomDataValue">The value of the variable you want to Track</param>
        void TrackCustomData(string CustomDataName, string CustomDataValue);

        /// <summary>
        /// Track custom strings using remote calls to the server
        /// </summary>
        /// <param name="CustomDataName">The name of the variable you want to Track</param>
        /// <param name="CustomDataValue">The value of the variable you want to Track</param>
        void TrackCustomDataR(string CustomDataName, string CustomDataValue);

        /// <summary>
        /// Track custom events
        /// </summary>
        /// <param name="EventCategory">The event category. Usefull when filtering</param>
        /// <param name="EventName">The event name or ID</param>
        void TrackEvent(string EventCategory, string EventName);

        /// <summary>
        /// Track custom events using remote calls to the server
        /// </summary>
        /// <param name="EventCategory">The event category. Usefull when filtering</param>
        /// <param name="EventName">The event name or ID</param>
        void TrackEventR(string EventCategory, string EventName);

        /// <summary>
        /// Track custom log messages
        /// </summary>
        /// <param name="Message">The messages to be tracked</param>
        void TrackLog(string Message);

        /// <summary>
        /// Track custom log messages using remote calls to the server
        /// </summary>
        /// <param name="Message">The messages to be tracked</param>
        void TrackLogR(string Message);
    }
}
