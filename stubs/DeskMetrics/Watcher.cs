// Stand-in for the DeskMetrics analytics client (an outside library that sends to the DeskMetrics
// portal; neither can be had here). It holds only the members that AnalyticsLogger calls and, in
// place of the portal, writes each delivered entry as one line to standard output.
using System;
using System.Collections.Generic;

namespace DeskMetrics
{
    public class Watcher
    {
        private readonly List<string> queue = new List<string>();
        private string applicationId;
        private string version;
        private bool started;

        /// <summary>
        /// starts tracking for the application; entries are kept from here until Stop
        /// </summary>
        public void Start(string applicationId, string version)
        {
            this.applicationId = applicationId;
            this.version = version;
            started = true;
            Deliver("Start");
        }

        public void Stop()
        {
            if (started)
            {
                Deliver("Stop");
                started = false;
            }
        }

        /// <summary>
        /// queues an event until SendDataAsync
        /// </summary>
        public void TrackEvent(string eventCategory, string eventName)
        {
            Queue(string.Format("Event {0}: {1}", eventCategory, eventName));
        }

        /// <summary>
        /// queues custom data until SendDataAsync
        /// </summary>
        public void TrackCustomData(string customDataName, string customDataValue)
        {
            Queue(string.Format("CustomData {0}={1}", customDataName, customDataValue));
        }

        /// <summary>
        /// delivers custom data at once
        /// </summary>
        public void TrackCustomDataR(string customDataName, string customDataValue)
        {
            if (started)
            {
                Deliver(string.Format("CustomDataR {0}={1}", customDataName, customDataValue));
            }
        }

        /// <summary>
        /// delivers the queued entries and empties the queue
        /// </summary>
        public void SendDataAsync()
        {
            foreach (string entry in queue)
            {
                Deliver(entry);
            }
            queue.Clear();
        }

        private void Queue(string entry)
        {
            if (started)
            {
                queue.Add(entry);
            }
        }

        private void Deliver(string entry)
        {
            Console.WriteLine("DeskMetrics [{0} {1}] {2}", applicationId, version, entry);
        }
    }
}
