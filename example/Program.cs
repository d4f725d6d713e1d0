/*
 * Runs the diagnostics service and the analytics logger once, end to end: one active service
 * writes plain, parameterised and exception entries, then analytics starts, tracks an event and
 * custom data, sends and stops.
 */
using System;
using System.Threading;
using BackupAgent.Diagnostics;
using BackupAgent.Diagnostics.Interfaces;

namespace Example
{
    public class Program
    {
        public static void Main()
        {
            // Passing true makes the service handed out next an active one, so the Log calls below
            // write instead of returning false.
            DiagnosticsService.ForceCreateDiagnosticsService(true);
            DiagnosticsService log = DiagnosticsService.GetDiagnosticsService();

            log.Log(DiagnosticLevel.Events, "service started");
            log.Log(DiagnosticLevel.High, "disk almost full");
            log.ReportDiaganostigInformation(DiagnosticLevel.Medium, new object[] { "C:\\data", 3, true }, "backup planned");
            try
            {
                throw new InvalidOperationException("backup target missing");
            }
            catch (Exception e)
            {
                log.Log(new object[] { "C:\\data" }, e);
                log.ReportDiaganostigInformation(DiagnosticLevel.High_Paranoid, new object[0], e);
            }

            AnalyticsLogger analytics = new AnalyticsLogger();
            analytics.Start();
            // Watcher keeps tracked entries only after Start has reached it, and sends only what
            // is queued by then, so each pause lets the previous step land first.
            Thread.Sleep(500);
            analytics.TrackEvent(AnalyticsLogger.AnalyticsEvents.Tasks, "backup finished");
            analytics.TrackCustomData("files", "42");
            Thread.Sleep(500);
            analytics.SendDataAsync();
            Thread.Sleep(500);
            analytics.Stop();
            Thread.Sleep(500);
        }
    }
}
