/*
 * Checks DiagnosticsService and AnalyticsLogger from outside. Log output is read back from a
 * log4net MemoryAppender and compared as "LEVEL logger: message" lines. Each logging test first
 * forces a fresh active service, which also starts a fresh capture. Listener delivery is tested
 * too. Analytics are checked by redirecting the console that Watcher writes to and polling until
 * each expected line appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BackupAgent.Diagnostics;
using BackupAgent.Diagnostics.Interfaces;
using log4net;
using log4net.Appender;
using Xunit;

// DiagnosticsService and AnalyticsLogger keep static state that each test sets up anew.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackupAgent.Diagnostics.Tests
{
    public class DiagnosticsTests
    {
        /// <summary>
        /// Expected caller names are built from this constant, so it must match the namespace and
        /// class name exactly, or every formatting assertion fails.
        /// </summary>
        private const string ThisClass = "BackupAgent.Diagnostics.Tests.DiagnosticsTests";

        /// <summary>
        /// what log4net received since the last active service configured it, as "LEVEL logger: message"
        /// </summary>
        private static string[] Entries()
        {
            // Single throws when the repository has no MemoryAppender or more than one, so the
            // logging configuration must attach exactly one.
            MemoryAppender memory = LogManager.GetRepository(typeof(DiagnosticsService).Assembly).GetAppenders().OfType<MemoryAppender>().Single();
            // For example, a Low entry on the Scheduler logger reads "INFO Scheduler: active".
            return memory.GetEvents().Select(e => e.Level + " " + e.LoggerName + ": " + e.RenderedMessage).ToArray();
        }

        private static DiagnosticsService ActiveService()
        {
            DiagnosticsService.ForceCreateDiagnosticsService(true);
            return DiagnosticsService.GetDiagnosticsService();
        }

        /// <summary>
        /// Keeps events in arrival order, so the listener test can require exactly one event and
        /// inspect it.
        /// </summary>
        private class RecordingListner : DiagnosticsListner
        {
            public List<DiagnosticsEvent> Received = new List<DiagnosticsEvent>();

            public void AddedDiagnosticsInfomation(DiagnosticsEvent diagnosticsEvent)
            {
                Received.Add(diagnosticsEvent);
            }
        }

        [Fact]
        public void ServicesAreCachedPerLoggerAndTheFirstCallFixesWhetherTheyLog()
        {
            // Services come out inactive here even though the next call passes true, because the
            // forced false governs creation.
            DiagnosticsService.ForceCreateDiagnosticsService(false);
            DiagnosticsService scheduler = DiagnosticsService.CreateDiagnosticsService(DiagnosticsService.LoggerInstance.Scheduler, true);
            Assert.IsType<Log4NetDiagnosticImpl>(scheduler);
            Assert.Same(scheduler, DiagnosticsService.GetDiagnosticsService(DiagnosticsService.LoggerInstance.Scheduler));
            // Instance and the parameterless lookup must return the same cached default service.
            Assert.Same(DiagnosticsService.Instance, DiagnosticsService.GetDiagnosticsService());
            Assert.False(scheduler.Log("inactive"));

            // Forcing again discards the cached services, so the Scheduler lookup yields a new,
            // active object.
            DiagnosticsService.ForceCreateDiagnosticsService(true);
            DiagnosticsService replaced = DiagnosticsService.GetDiagnosticsService(DiagnosticsService.LoggerInstance.Scheduler);
            Assert.NotSame(scheduler, replaced);
            Assert.True(replaced.Log(DiagnosticLevel.Low, "active"));
            Assert.True(DiagnosticsService.GetDiagnosticsService(DiagnosticsService.LoggerInstance.ServiceState).Log(DiagnosticLevel.Low, "state"));
            // The inactive call adds no entry, and each logger is named after its LoggerInstance
            // value.
            Assert.Equal(new[] { "INFO Scheduler: active", "INFO ServiceState: state" }, Entries());

            // threads that ask for a service first at the same time share one instance
            IDictionary cache = (IDictionary)typeof(DiagnosticsService).GetField("diagnosticsServices", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Each round empties the private cache so creation happens again; the barrier frees
            // all four threads together so they race on Instance, and 1000 rounds make a lost race
            // likely to show.
            for (int round = 0; round < 1000; round++)
            {
                cache.Clear();
                DiagnosticsService[] services = new DiagnosticsService[4];
                Barrier barrier = new Barrier(services.Length);
                // Each thread writes only its own slot, and the joins finish before the assertion
                // reads the array.
                Thread[] threads = Enumerable.Range(0, services.Length).Select(i => new Thread(() => { barrier.SignalAndWait(); services[i] = DiagnosticsService.Instance; })).ToArray();
                Array.ForEach(threads, thread => thread.Start());
                Array.ForEach(threads, thread => thread.Join());
                Assert.All(services, service => Assert.Same(services[0], service));
            }
        }

        [Fact]
        public void LogWritesAtTheMappedLevelAndAnInactiveServiceWritesNothing()
        {
            DiagnosticsService log = ActiveService();
            // Enum.GetValues yields values sorted by their numbers, which fixes the order of the
            // expected lines below.
            foreach (DiagnosticLevel level in Enum.GetValues(typeof(DiagnosticLevel)))
            {
                Assert.True(log.Log(level, level.ToString()));
            }
            // A Log call without a level is expected to be written at FATAL.
            Assert.True(log.Log("no level"));

            DiagnosticsService.ForceCreateDiagnosticsService(false);
            Assert.False(DiagnosticsService.Instance.Log(DiagnosticLevel.Paranoid, "inactive"));

            // Expected level mapping: BelowLow, Low, Low_Medium and Events go to INFO; Medium and
            // Medium_High to DEBUG; High to WARN; High_Paranoid to ERROR; Paranoid to FATAL.
            Assert.Equal(new[]
            {
                "INFO main4NetLogger: BelowLow", "INFO main4NetLogger: Low", "INFO main4NetLogger: Low_Medium",
                "DEBUG main4NetLogger: Medium", "DEBUG main4NetLogger: Medium_High", "WARN main4NetLogger: High",
                "ERROR main4NetLogger: High_Paranoid", "FATAL main4NetLogger: Paranoid", "INFO main4NetLogger: Events",
                "FATAL main4NetLogger: no level"
            }, Entries());
        }

        [Fact]
        public void ReportNamesTheCallingMethodAndAddsExceptionOnlyWithStackTrace()
        {
            DiagnosticsService log = ActiveService();
            // Expected form is "Level | Class::Method(params) - info". Each parameter is followed
            // by ", ", and underscores in level names become hyphens.
            log.ReportDiaganostigInformation(DiagnosticLevel.High, new object[] { "a", 3 }, "info");
            log.ReportDiaganostigInformation(DiagnosticLevel.Low_Medium, new object[0], "info", "failed", "at here");
            // With an empty stack trace, the exception text is expected to be dropped as well,
            // leaving only the info.
            log.ReportDiaganostigInformation(DiagnosticLevel.Low_Medium, new object[0], "info", "failed", "");

            // The caller is this test method, so the service must report whoever called it, not
            // one of its own methods.
            string caller = ThisClass + "::ReportNamesTheCallingMethodAndAddsExceptionOnlyWithStackTrace";
            Assert.Equal(new[]
            {
                "WARN main4NetLogger: High | " + caller + "(a, 3, ) - info",
                "INFO main4NetLogger: Low-Medium | " + caller + "() - info [exception: failed],[StackTrace: at here]",
                "INFO main4NetLogger: Low-Medium | " + caller + "() - info"
            }, Entries());
        }

        [Fact]
        public void LoggedExceptionsNameTheCallingMethod()
        {
            DiagnosticsService log = ActiveService();
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception e)
            {
                log.Log(new object[] { "x" }, e);
                log.ReportDiaganostigInformation(DiagnosticLevel.High_Paranoid, new object[0], e);
            }

            string[] entries = Entries();
            // StartsWith is used because the rest of each entry holds a stack trace that varies by
            // build. The exception's message serves as the entry's information.
            Assert.StartsWith("FATAL main4NetLogger: Paranoid | " + ThisClass + "::LoggedExceptionsNameTheCallingMethod(x, ) - boom [exception: System.InvalidOperationException: boom", entries[0]);
            Assert.StartsWith("ERROR main4NetLogger: High-Paranoid | " + ThisClass + "::LoggedExceptionsNameTheCallingMethod() - boom [exception: System.InvalidOperationException: boom", entries[1]);
            // Stack trace frames name the method with a dot, unlike the "::" in the caller part.
            // If the marker is missing, Substring throws and the test fails.
            Assert.All(entries, entry => Assert.Contains(ThisClass + ".LoggedExceptionsNameTheCallingMethod", entry.Substring(entry.IndexOf("],[StackTrace: "))));
        }

        [Fact]
        public void PrebuiltInfoIsReportedAtMediumOrAtTheGivenLevel()
        {
            Log4NetDiagnosticImpl log = (Log4NetDiagnosticImpl)ActiveService();
            // Program here is the empty class at the end of this file, so its full name is
            // predictable.
            DiagnosticsInfo info = new DiagnosticsInfo(DiagnosticLevel.High, typeof(Program), "Run", new object[] { true }, "prebuilt");
            Assert.True(log.ReportDiaganostigInformation(info));
            Assert.True(log.ReportDiaganostigInformation(DiagnosticLevel.High, info));

            // The one-argument overload is expected to write at DEBUG, the Medium mapping, while
            // keeping "High" as the text. The overload with a level writes at WARN.
            Assert.Equal(new[]
            {
                "DEBUG main4NetLogger: High | BackupAgent.Diagnostics.Tests.Program::Run(True, ) - prebuilt",
                "WARN main4NetLogger: High | BackupAgent.Diagnostics.Tests.Program::Run(True, ) - prebuilt"
            }, Entries());
        }

        [Fact]
        public void DiagnosticsInfoRendersLevelParametersAndMessage()
        {
            // Mixes parameter kinds to pin down how each one is rendered. The null information is
            // passed along with an empty exception and stack trace.
            DiagnosticsInfo info = new DiagnosticsInfo(DiagnosticLevel.Medium_High, typeof(Program), "Run", new object[] { "a", 3, false, 5L, new Uri("http://localhost/"), null }, null, "", "");

            Assert.Equal("Medium-High", info.Level);
            Assert.Equal(4, info.InfoLevel);
            // Strings, ints and bools print as text, a long as its XML serialization, a Uri as its
            // type name and null as NULL, each followed by ", ".
            Assert.Equal("a, 3, False, " + ToXml(5L) + ", System.Uri, NULL, ", info.Parameters);
            // The Time field varies, so the message is checked from both ends around it. The null
            // information renders as empty quotes.
            Assert.EndsWith("ClassName: 'BackupAgent.Diagnostics.Tests.Program' FunctionName: 'Run' Parameters: '" + info.Parameters + "' Information: '' ", info.DiagnostigMessage);
            Assert.StartsWith("Level: 'Medium-High' Time: '", info.DiagnostigMessage);
        }

        /// <summary>
        /// Builds the expected text for the long with the same XmlSerializer, so the test doesn't
        /// depend on the serializer's exact output.
        /// </summary>
        private static string ToXml(object value)
        {
            StringWriter output = new StringWriter();
            new System.Xml.Serialization.XmlSerializer(value.GetType()).Serialize(output, value);
            return output.ToString();
        }

        [Fact]
        public void RegisteredListnersReceiveEachEntryUntilUnregistered()
        {
            DiagnosticsService log = ActiveService();
            RecordingListner listner = new RecordingListner();
            Assert.True(log.RegisterDiagnosticsListner(listner));
            log.ReportDiaganostigInformation(DiagnosticLevel.Events, new object[0], "heard");
            Assert.True(log.UnRegisterDiagnosticsListner(listner));
            log.ReportDiaganostigInformation(DiagnosticLevel.Events, new object[0], "not heard");

            // Single fails if the listener got nothing or also heard the entry sent after
            // unregistering.
            DiagnosticsEvent received = Assert.Single(listner.Received);
            Assert.Equal("Events", received.GetLevel());
            Assert.Equal(ThisClass, received.GetClassName());
            Assert.Equal("RegisteredListnersReceiveEachEntryUntilUnregistered", received.GetFunctionName());
            Assert.Equal("heard", received.GetInformation());
        }

        [Fact]
        public void AnalyticsReachTheWatcherOnThreadsOfTheirOwn()
        {
            // Watcher writes each delivered entry to standard output, so the console is redirected
            // and restored in the finally, even when an assertion throws.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                AnalyticsLogger analytics = new AnalyticsLogger();
                analytics.Start();
                // Watcher drops tracked entries until Start has reached it, so tracking waits for
                // the Start line.
                WaitFor(output, "Start");
                analytics.TrackEvent(AnalyticsLogger.AnalyticsEvents.DataUsage, "upload");
                analytics.TrackCustomData("files", "42");
                analytics.TrackCustomDataR("speed", "fast");
                WaitFor(output, "speed=fast");
                // TrackCustomDataR delivers at once, but the other two are only queued. The pause
                // lets them reach the queue before SendDataAsync empties it.
                Thread.Sleep(200);
                analytics.SendDataAsync();
                WaitFor(output, "files=42");
                analytics.Stop();
                WaitFor(output, "Stop");
            }
            finally
            {
                Console.SetOut(console);
            }

            // The application id and version that AnalyticsLogger gives Watcher.Start, as Deliver
            // prints them.
            string prefix = "DeskMetrics [YOUR_DESKMETRICS_APPLICATION_ID 1.0.0] ";
            // Empty entries are removed, dropping the blank piece left after the final newline.
            // The lines are then sorted ordinally before comparison.
            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // the tracking threads may reach the watcher in any order
            Assert.Equal(new[] { "CustomData files=42", "CustomDataR speed=fast", "Event DataUsage: upload", "Start", "Stop" }.Select(line => prefix + line), lines.OrderBy(line => line, StringComparer.Ordinal));
        }

        /// <summary>
        /// Polls at most 100 times, 50 ms apart (about five seconds), and returns silently on
        /// timeout, leaving the final assertion to report what is missing.
        /// </summary>
        private static void WaitFor(StringWriter output, string text)
        {
            for (int i = 0; i < 100 && !output.ToString().Contains(text); i++)
            {
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// Gives the DiagnosticsInfo tests a type with a known full name to report.
    /// </summary>
    internal class Program
    {
    }
}
