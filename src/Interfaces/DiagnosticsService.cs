using System;
using System.Collections.Generic;
using System.Linq;

namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// the heart of BackupAgent.Diagnostics this or the inherited object will be instantiated in the user's application
    /// </summary>
    public abstract class DiagnosticsService
    {
        /// <summary>
        /// enum that determines the logger instance, that should be used
        /// you should write new addins for each purpose
        /// </summary>
        public enum LoggerInstance
        {
            /// <summary>
            /// logging information for scheduler
            /// </summary>
            Scheduler = 0,

            /// <summary>
            /// main4NetLogger
            /// </summary>
            main4NetLogger = 1,

            /// <summary>
            /// Logging for Jobmonitor state reports
            /// </summary>
            ServiceState = 2
        }

        #region Fields

        /// <summary>
        /// holds the created DiagnosticsService instances, keyed by the name of their logger instance
        /// </summary>
        private static Dictionary<string, DiagnosticsService> diagnosticsServices = new Dictionary<string, DiagnosticsService>();
        #endregion

        #region Abstract Members
        
        /// <summary>
        /// subclasses, datastores and webservices etc. can register themselves to the DiagnosticService via
        /// collectorobj.RegisterDiagnosticsListner(myReceiver);
        /// </summary>
        /// <param name="diagnosticsListner">the listener, that will be registered in order to receive DiagnosticsInfos</param>
        /// <returns>registration success, so true in the end</returns>
        public abstract bool RegisterDiagnosticsListner(DiagnosticsListner diagnosticsListner);

        /// <summary>
        /// removes the specifed diagnosticsListner from the list of registered diagnosticsListners
        /// </summary>
        /// <param name="diagnosticsListner">the diagnosticsListner to be removed</param>
        /// <returns>queued in list for removing</returns>
        public abstract bool UnRegisterDiagnosticsListner(DiagnosticsListner diagnosticsListner);

        #region Abstract Log4Net Support

        /// <summary>
        /// this is the main method in this class
        /// call almost anywhere to log via
        /// Instance.ReportDiaganostigInformation(
        /// </summary>
        /// <param name="diagnosticsInfo">a DiagnosticsInfo containing the data, that will be logged</param>
        /// <returns>was success, so true</returns>
        public abstract bool ReportDiaganostigInformation(DiagnosticsInfo diagnosticsInfo);

        /// <summary>
        /// if you do not want to create an object and then call ReportDiaganostigInformation, you can use
        /// the overload as a short way to fire off a DiagnosticsInfo to log4net
        /// </summary>
        /// <param name="diagnosticlevel">override of the enum that holds the errorlog-level</param>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exstrainformation">additional information as a string</param>
        /// <param name="exceptions">exceptions as a string</param>
        /// <param name="stacktraces">stacktraces as string</param>
        /// <returns>was success, so true</returns>
        public abstract bool ReportDiaganostigInformation(DiagnosticLevel diagnosticlevel, Object[] parameter, String exstrainformation, String exceptions, String stacktraces);

        /// <summary>
        /// another shortcut, that only accepts a string instead of the exception string and the stacktrace string
        /// </summary>
        /// <param name="diagnosticlevel">override of the enum that holds the errorlog-level</param>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exstrainformation">additional information as a string</param>
        /// <returns>was success, so true</returns>
        public abstract bool ReportDiaganostigInformation(DiagnosticLevel diagnosticlevel, Object[] parameter, String exstrainformation);

        /// <summary>
        /// this one takes the exception string and the stacktrace string from a passed exception object
        /// </summary>
        /// <param name="diagnosticlevel">override of the enum that holds the errorlog-level</param>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exception">the thrown exception that will be logged</param>
        /// <returns>was success, so true</returns>
        public abstract bool ReportDiaganostigInformation(DiagnosticLevel diagnosticlevel, Object[] parameter, Exception exception);

        /// <summary>
        /// short log method logging an exception as a fatal error
        /// </summary>
        /// <param name="parameter">the array of parameters, 'object[] parameter' that were part of the method from which the log entry occured</param>
        /// <param name="exception">the exception to log</param>
        /// <returns>was success, so true</returns>
        public abstract bool Log(Object[] parameter, Exception exception);

        /// <summary>
        /// short log method logging a message to log4net at the specified level, that can also be set by changing the log4Net.config file
        /// </summary>
        /// <param name="level">enum specifying at which level debug, error, fatal, warn, info to log at</param>
        /// <param name="message">string to be logged</param>
        /// <returns>was success, so true</returns>
        public abstract bool Log(DiagnosticLevel level, String message);

        /// <summary>
        /// short log method for simply logging something as an info
        /// </summary>
        /// <param name="message">string to be logged</param>
        /// <returns>was success, so true</returns>
        public abstract bool Log(String message);

        #endregion

        #endregion

        #region Virtual Members

        /// <summary>
        /// implement this if you want to implemnet your own service
        /// </summary>
        public abstract void Exit();

        #endregion

        /// <summary>
        /// use this method, if you want to overwrite an old diagnostic instance for this logger, maybe you changed
        /// the activateDiagnostics parameter from false to true
        /// maybe you have changed the path to the config file etc.
        /// </summary>
        /// <param name="activateDiagnostics">true if diagnostic is carried out</param>
        public static void ForceCreateDiagnosticsService(bool activateDiagnostics)
        {
            // Replaces all three logger entries, discarding the instances that were cached before.
            ResetDiagnosticServices(LoggerInstance.main4NetLogger, activateDiagnostics);
            ResetDiagnosticServices(LoggerInstance.Scheduler, activateDiagnostics);
            ResetDiagnosticServices(LoggerInstance.ServiceState, activateDiagnostics);
        }

        /// <summary>
        /// Overwrites or adds the entry for one logger, holding the dictionary's lock.
        /// </summary>
        private static void ResetDiagnosticServices(LoggerInstance logger, bool activateDiagnostics)
        {
            string loggerInstanceString = logger.ToString();

            lock (diagnosticsServices)
            {
                if (diagnosticsServices.ContainsKey(loggerInstanceString))
                {
                    // Code still holding the old instance keeps its old activateDiagnostics setting.
                    diagnosticsServices[loggerInstanceString] = new Log4NetDiagnosticImpl(loggerInstanceString, activateDiagnostics);
                }
                else
                {
                    diagnosticsServices.Add(loggerInstanceString, new Log4NetDiagnosticImpl(loggerInstanceString, activateDiagnostics));
                }
            }
        }

        /// <summary>
        /// use allways this method to get a DiagnosticsService instance from your code
        /// create or get theDiagnosticsService instance, that fits your needs
        /// </summary>
        /// <param name="logger">the instance you would like to instantiate</param>
        /// <param name="activateDiagnostics">if the diagnostic should be performed</param>
        /// <returns>a DiagnosticsService, that is instantiated for your needs</returns>
        public static DiagnosticsService CreateDiagnosticsService(LoggerInstance logger, bool activateDiagnostics)
        {
            // The first call for a logger fixes activateDiagnostics; later calls with a different
            // flag get the cached instance unchanged.
            lock (diagnosticsServices)
            {
                if (!diagnosticsServices.ContainsKey(logger.ToString()))
                {
                    diagnosticsServices[logger.ToString()] = new Log4NetDiagnosticImpl(logger.ToString(), activateDiagnostics);
                }
                return diagnosticsServices[logger.ToString()];
            }
        }

        /// <summary>
        /// shortcut method that returns a DiagnosticsService instance with its default configuration
        /// the default logger for this method, is main4NetLogger
        /// </summary>
        /// <returns>a DiagnosticsService, that is instantiated for your needs</returns>
        public static DiagnosticsService GetDiagnosticsService()
        {
            // Passes false, so if this call creates the instance first, logging for main4NetLogger
            // stays off until ForceCreateDiagnosticsService is called.
            return CreateDiagnosticsService(LoggerInstance.main4NetLogger, false);
        }

        /// <summary>
        /// a shortcut version of the overloaded CreateDiagnosticsService to get the right
        /// DiagnosticsService instance for your needs, instantiate it, if it's your first call to this method
        /// </summary>
        /// <param name="logger">the instance you would like to instantiate</param>
        /// <returns>a DiagnosticsService, that is instantiated for your needs</returns>
        public static DiagnosticsService GetDiagnosticsService(LoggerInstance logger)
        {
            return CreateDiagnosticsService(logger, false);
        }

        /// <summary>
        /// a lazy loading singleton for emergency, but you should create and instance for logging that fits
        /// your purpose
        /// </summary>
        public static DiagnosticsService Instance
        {
            get
            {
                // Same cache entry as GetDiagnosticsService(), with the same false default on
                // first creation.
                return CreateDiagnosticsService(LoggerInstance.main4NetLogger, false);
            }
        }
    }
}
