/*
 * Runs analytics calls against one shared static watcher without blocking the caller. Each public
 * method starts a new thread, which takes a single static lock and forwards the call inside a
 * try/catch that discards every exception. Because the lock and watcher are static, all instances
 * share one session and calls never overlap. The lock does not promise first-come order, so a call
 * started right after Start may reach the watcher before Start does, and failures are never
 * reported.
 */
using System;
using System.Windows.Forms;

namespace BackupAgent.Diagnostics
{
    public class AnalyticsLogger
    {
        /// <summary>
        /// The member names become the category strings that TrackEvent sends, so renaming one
        /// changes the reported data.
        /// </summary>
        public enum AnalyticsEvents
        {
            Plugin,
            Tasks,
            BandwidthThrottling,
            DataUsage
        }

        private const string ApplicationId = "YOUR_DESKMETRICS_APPLICATION_ID";
        private const bool SendWhileDebugging = true;

        #region Private members

        private static readonly DeskMetrics.Watcher watcher = new DeskMetrics.Watcher();
        /// <summary>
        /// Static, so it serializes work across every AnalyticsLogger instance, not only within
        /// one.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Assigned only in StartThreaded, under the lock.
        /// </summary>
        private static System.Version version;

        #endregion

        public void SendDataAsync()
        {
            // New threads are foreground by default, so a pending send keeps the process alive
            // until the watcher call returns.
            System.Threading.Thread sendDataThread = new System.Threading.Thread(SendDataAsyncThreaded);
            sendDataThread.Start();
        }

        private void SendDataAsyncThreaded()
        {
            lock (lockObject)
            {
                try
                {
                    watcher.SendDataAsync();
                }
                catch
                {
                }
            }
        }

        public void Start()
        {
            System.Threading.Thread startThread = new System.Threading.Thread(StartThreaded);
            startThread.Start();
        }

        private void StartThreaded()
        {
            lock (lockObject)
            {
                try
                {
                    // If ProductVersion is not a parsable version string, this throws, the catch
                    // below swallows it, and the watcher is never started.
                    version = new Version(Application.ProductVersion);
                    string versionString = string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);

                    watcher.Start(ApplicationId, versionString);
                }
                catch
                {
                }
            }
        }

        public void Stop()
        {
            System.Threading.Thread stopThread = new System.Threading.Thread(StopThreaded);
            stopThread.Start();
        }

        private void StopThreaded()
        {
            lock (lockObject)
            {
                try
                {
                    watcher.Stop();
                }
                catch
                {
                }
            }
        }

        public void TrackCustomData(string CustomDataName, string CustomDataValue)
        {
            System.Threading.Thread trackCustomDataThread = new System.Threading.Thread(TrackCustomDataThreaded);
            // A parameterized thread start accepts a single object, so name and value travel in
            // this holder and are cast back inside the thread method.
            trackCustomDataThread.Start(new TrackCustomDataInput(CustomDataName, CustomDataValue));
        }

        private void TrackCustomDataThreaded(object customData)
        {
            lock (lockObject)
            {
                try
                {
                    // The cast cannot fail for calls from TrackCustomData, which always passes a
                    // TrackCustomDataInput.
                    TrackCustomDataInput trackCustomDataInput = (TrackCustomDataInput)customData;
                    watcher.TrackCustomData(trackCustomDataInput.CustomDataName, trackCustomDataInput.CustomDataValue);
                }
                catch
                {
                }
            }
        }

        private class TrackCustomDataInput
        {
            public TrackCustomDataInput(string customDataName, string customDataValue)
            {
                CustomDataName = customDataName;
                CustomDataValue = customDataValue;
            }

            public string CustomDataName { get; set; }
            public string CustomDataValue { get; set; }
        }

        public void TrackCustomDataR(string CustomDataName, string CustomDataValue)
        {
            System.Threading.Thread trackCustomDataThread = new System.Threading.Thread(TrackCustomDataRThreaded);
            // Same holder and threading path as TrackCustomData; only the watcher method called
            // differs.
            trackCustomDataThread.Start(new TrackCustomDataInput(CustomDataName, CustomDataValue));
        }

        private void TrackCustomDataRThreaded(object customData)
        {
            lock (lockObject)
            {
                try
                {

                    TrackCustomDataInput trackCustomDataInput = (TrackCustomDataInput)customData;
                    watcher.TrackCustomDataR(trackCustomDataInput.CustomDataName, trackCustomDataInput.CustomDataValue);
                }
                catch
                {
                }
            }
        }

        public void TrackEvent(AnalyticsEvents EventCategory, string EventName)
        {
            System.Threading.Thread trackEventThread = new System.Threading.Thread(TrackEventThreaded);
            trackEventThread.Start(new TrackEventInput(EventCategory, EventName));
        }

        private void TrackEventThreaded(object trackEvent)
        {
            lock (lockObject)
            {
                try
                {
                    TrackEventInput trackEventInput = (TrackEventInput)trackEvent;
                    // The category goes out as the enum member name, for example
                    // BandwidthThrottling becomes "BandwidthThrottling".
                    watcher.TrackEvent(trackEventInput.EventCategory.ToString(), trackEventInput.EventName);
                }
                catch
                {
                }
            }
        }

        private class TrackEventInput
        {
            public TrackEventInput(AnalyticsEvents eventCategory, string eventName)
            {
                EventCategory = eventCategory;
                EventName = eventName;
            }

            public AnalyticsEvents EventCategory { get; set; }
            public string EventName { get; set; }
        }
    }
}
