using System;
using System.Collections.Generic;
using System.Linq;
using BackupAgent.Diagnostics.Interfaces;
using log4net.Config;
using log4net;
using System.Diagnostics;

namespace BackupAgent.Diagnostics
{
    /// <summary>
    /// Erzeugt Logger auf Basis log4Net Hierarchie Pakateinteilungen haben ihren log-level von oben weitergereicth
    /// </summary>
    public class Log4NetDiagnosticImpl : DiagnosticsService
    {
        #region Fields
        private bool isDiagnosticActive;
        /// <summary>
        /// Default name for the parameterless constructor; that constructor leaves
        /// isDiagnosticActive false, so such an instance logs nothing.
        /// </summary>
        private string logName = "main4NetLogger";
        private List<DiagnosticsListner> diagnosticsListners = new List<DiagnosticsListner>();
        #endregion

        #region Constructors

        public Log4NetDiagnosticImpl()
        { 
        }

        public Log4NetDiagnosticImpl(string loggerName, bool activateDiagnostics)
        {
            this.logName = loggerName;
            isDiagnosticActive = activateDiagnostics;
            if (isDiagnosticActive)
            {
                // log4net is configured from the application config file only when diagnostics are
                // enabled; each enabled instance configures again.
                XmlConfigurator.Configure();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Singletonlogger Based on Parameter
        /// </summary>
        private ILog Logger
        {
            get
            {
                // LogManager returns the same logger for the same name, so fetching it on each
                // call costs only a lookup.
                return LogManager.GetLogger(logName);
            }
        }

        /// <summary>
        /// main logging method for internal call only
        /// </summary>
        /// <param name="level">loglevel</param>
        /// <param name="info">logentry</param>
        /// <returns>was success, true</returns>
        private bool Log(DiagnosticLevel level, DiagnosticsInfo info)
        {
            bool returnValue = false;

            // Skips RenderString entirely when inactive, which saves the parameter serialization.
            if (isDiagnosticActive)
            {
                // render the string output according to log4net settings
                returnValue = this.Log(level, RenderString(info));
                diagnosticsListners.ForEach(listner => listner.AddedDiagnosticsInfomation(info));
            }

            return returnValue;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// short log method logging an exception as a paranoid loglevel
        /// </summary>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exception">the exception to log</param>
        /// <returns>was success, so true</returns>
        public override bool Log(Object[] parameter, Exception exception)
        {
            return this.ReportDiaganostigInformation(DiagnosticLevel.Paranoid, parameter, exception);
        }

        /// <summary>
        /// short log method for simply logging something as an paranoid loglevel (highest), as long as you do not override the loglevel in your log4Net config file
        /// </summary>
        /// <param name="message">string to be logged</param>
        /// <returns>was success, so true</returns>
        public override bool Log(string message)
        {
            // With no level given the message goes out as Fatal.
            return this.Log(DiagnosticLevel.Paranoid, message);
        }


        /// <summary>
        /// short log method logging a message to log4net at the specified level, that can also be set by changing the log4Net.config file
        /// </summary>
        /// <param name="level">enum specifying at which level debug, error, fatal, warn, info to log at</param>
        /// <param name="message">string to be logged</param>
        /// <returns>was success, so true</returns>
        public override bool Log(DiagnosticLevel level, String message)
        {
            if (!isDiagnosticActive)
            {
                return false;
            }

            ILog currentLogger = this.Logger;

            // Mapping is not ordered by enum value: Low and Events go to Info while Medium and
            // Medium_High go to Debug, so a log4net threshold of Info shows the low levels but
            // hides the medium ones.
            switch (level)
            {
                case DiagnosticLevel.BelowLow:
                case DiagnosticLevel.Low:
                case DiagnosticLevel.Low_Medium:
                case DiagnosticLevel.Events:
                    currentLogger.Info(message);
                    break;

                case DiagnosticLevel.Medium:
                case DiagnosticLevel.Medium_High:
                    currentLogger.Debug(message);
                    break;
                case DiagnosticLevel.High:
                    currentLogger.Warn(message);
                    break;
                case DiagnosticLevel.High_Paranoid:
                    currentLogger.Error(message);
                    break;
                case DiagnosticLevel.Paranoid:
                    currentLogger.Fatal(message);
                    break;
            }

            // True for any active call, even for a level with no case, which writes nothing.
            return true;
        }

        /// <summary>
        /// create a single string, that can be logged
        /// </summary>
        /// <param name="diagnosticEvent">a diagnostics event to be logged</param>
        /// <returns>single string to pass through to log4net</returns>
        private string RenderString(DiagnosticsInfo diagnosticEvent)
        {
            string info = string.Empty;

            // Null means the five-argument DiagnosticsInfo constructor was used; empty strings
            // would still pick the exception format.
            if (diagnosticEvent.Exception == null && diagnosticEvent.Stacktrace == null)
            {
                info = string.Format("{0} | {1}::{2}({3}) - {4}", diagnosticEvent.Level, diagnosticEvent.ClassName, diagnosticEvent.FunctionName, diagnosticEvent.Parameters, diagnosticEvent.Information);
            }
            else
            {
                info = string.Format("{0} | {1}::{2}({3}) - {4} [exception: {5}],[StackTrace: {6}]", diagnosticEvent.Level, diagnosticEvent.ClassName, diagnosticEvent.FunctionName, diagnosticEvent.Parameters, diagnosticEvent.Information, diagnosticEvent.Exception, diagnosticEvent.Stacktrace);
            }

            return info;
        }
        #endregion

        #region Implementation of Service

        /// <summary>
        /// register a listner to the list of the Log4NetDiagnosticImpl
        /// </summary>
        /// <param name="diagnosticsListner">listener to register to this diagnostic service</param>
        /// <returns>registering successful, so true</returns>
        public override bool RegisterDiagnosticsListner(DiagnosticsListner diagnosticsListner)
        {
            diagnosticsListners.Add(diagnosticsListner);
            return true;
        }

        /// <summary>
        /// unregister a listner
        /// </summary>
        /// <param name="diagnosticsListner">listener to unregister</param>
        /// <returns>unregistering successful, so true</returns>
        public override bool UnRegisterDiagnosticsListner(DiagnosticsListner diagnosticsListner)
        {
            diagnosticsListners.Remove(diagnosticsListner);
            return true;
        }

        /// <summary>
        /// create a DiagnosticsInfo from the passed values and the class and method of the calling frame
        /// </summary>
        /// <param name="diagnosticLevel">override of the enum that holds the errorlog-level</param>
        /// <param name="parameters">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exstraInformation">additional information as a string</param>
        /// <param name="exceptions">exceptions as a string</param>
        /// <param name="stacktraces">stacktraces as string</param>
        /// <returns>the filled DiagnosticsInfo object</returns>
        private DiagnosticsInfo CreateInfoFromParameters(DiagnosticLevel diagnosticLevel, Object[] parameters, String exstraInformation, String exceptions, String stacktraces)
        {
            DiagnosticsInfo returnValue = null;

            // The first frame outside this class names the caller of the service, whichever
            // overload it called.
            StackFrame frame = new StackTrace(1, true).GetFrames().First(callerFrame => callerFrame.GetMethod().ReflectedType != typeof(Log4NetDiagnosticImpl));

            Type currentClass = frame.GetMethod().ReflectedType;
            string methodName = frame.GetMethod().Name;

            // The level is always within BelowLow to Events for defined enum values; Type.Equals
            // with a string is never true, so that check always passes.
            if (diagnosticLevel >= DiagnosticLevel.BelowLow && diagnosticLevel <= DiagnosticLevel.Events && !currentClass.Equals(System.String.Empty) && !methodName.Equals(System.String.Empty))
            {
                // Exception and stack trace are both needed; if either is null or empty both are
                // dropped and the entry renders without them.
                if (!String.IsNullOrEmpty(exceptions) && !String.IsNullOrEmpty(stacktraces))
                {
                    returnValue = new DiagnosticsInfo(diagnosticLevel, currentClass, methodName, parameters, exstraInformation, exceptions, stacktraces);
                }
                else
                {
                    returnValue = new DiagnosticsInfo(diagnosticLevel, currentClass, methodName, parameters, exstraInformation);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// the method that needs to be implemented to principally fall back to a default logging,
        /// that works without anything more than a DiagnosticsInfo constructor
        /// </summary>
        /// <param name="diagnosticsInfo">the object to be logged</param>
        /// <returns>logging was successful so true</returns>
        public override bool ReportDiaganostigInformation(DiagnosticsInfo diagnosticsInfo)
        {
            // Always logs at Medium, which maps to Debug, whatever level the info was created
            // with.
            return this.Log(DiagnosticLevel.Medium, diagnosticsInfo);
        }

        /// <summary>
        /// this is the implementation of the virtual log method with the correct loglevel as it is passed
        /// </summary>
        /// <param name="diagnosticLevel">loglevel to be logged</param>
        /// <param name="diagnosticsInfo">messageobject to be logged</param>
        /// <returns>logging successful, so true</returns>
        public bool ReportDiaganostigInformation(DiagnosticLevel diagnosticLevel, DiagnosticsInfo diagnosticsInfo)
        {
            // Returns true even when diagnostics are inactive and nothing was written.
            this.Log(diagnosticLevel, diagnosticsInfo);
            return true;
        }

        /// <summary>
        /// create a single string to log
        /// </summary>
        /// <param name="diagnosticLevel">override of the enum that holds the errorlog-level</param>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exstraInformation">additional information as a string</param>
        /// <param name="exceptions">exceptions as a string</param>
        /// <param name="stacktraces">stacktraces as string</param>
        /// <returns>logging successful, so true</returns>
        public override bool ReportDiaganostigInformation(DiagnosticLevel diagnosticLevel, Object[] parameter, String exstraInformation, String exceptions, String stacktraces)
        {
            return this.ReportDiaganostigInformation(diagnosticLevel, this.CreateInfoFromParameters(diagnosticLevel, parameter, exstraInformation, exceptions, stacktraces));
        }

        /// <summary>
        /// uses an overloaded method to log a single string and three objects, this overload only accepts one string
        /// </summary>
        /// <param name="diagnosticLevel">one of the exceptions of the enum, that specifies the specifid loglevel</param>
        /// <param name="parameters">parameters, that came along with the calling method</param>
        /// <param name="exstraInformation">additional information to be logged as string</param>
        /// <returns>logging successful, so true</returns>
        public override bool ReportDiaganostigInformation(DiagnosticLevel diagnosticLevel, Object[] parameters, String exstraInformation)
        {
            return this.ReportDiaganostigInformation(diagnosticLevel, this.CreateInfoFromParameters(diagnosticLevel, parameters, exstraInformation, String.Empty, String.Empty));
        }

        /// <summary>
        /// uses an overloaded method to log a single exception and an object array
        /// </summary>
        /// <param name="diagnosticlevel">one of the exceptions of the enum, that specifies the specifid loglevel</param>
        /// <param name="parameter">parameters, that came along with the calling method</param>
        /// <param name="exception">exception to be logged</param>
        /// <returns>logging successful, so true</returns>
        public override bool ReportDiaganostigInformation(DiagnosticLevel diagnosticlevel, Object[] parameter, System.Exception exception)
        {
            // Throws on a null exception; StackTrace is null for an exception that was never
            // thrown, which drops the exception text as well.
            return this.ReportDiaganostigInformation(diagnosticlevel, parameter, exception.Message, exception.ToString(), exception.StackTrace);
        }

        /// <summary>
        ///  implementation of the exit method
        /// </summary>
        public override void Exit()
        {
        }
        #endregion
    }
}
