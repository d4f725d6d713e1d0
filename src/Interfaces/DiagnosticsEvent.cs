using System;
using System.Linq;

namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// DiagnosticsEvent class to create a common log information object
    /// you might substitute this class from the Diagnostics Service.
    /// </summary>
    public abstract class DiagnosticsEvent
    {
        #region Publics
        
        /// <summary>
        /// Level of this loginformation
        /// </summary>
        /// <returns></returns>
        public abstract string GetLevel();

        /// <summary>
        /// get the on of the enum (not a string, but the enum number)
        /// </summary>
        /// <returns></returns>
        public abstract int GetInfoLevel();


        /// <summary>
        /// Name of the Class where the logevent accoured
        /// </summary>
        /// <returns></returns>
        public abstract String GetClassName();

        /// <summary>
        /// Name of the function where the logevent accoured
        /// </summary>
        /// <returns></returns>
        public abstract String GetFunctionName();

        /// <summary>
        /// Parameterlist of the function
        /// </summary>
        /// <returns></returns>
        public abstract String GetParameters();

        /// <summary>
        /// Get Additional Exceptioninformation
        /// </summary>
        /// <returns></returns>
        public abstract String GetInformation();

        /// <summary>
        /// Exceptioninformation(s)
        /// </summary>
        /// <returns></returns>
        public abstract String GetException();

        /// <summary>
        /// Stacktrace of the exception
        /// </summary>
        /// <returns></returns>
        public abstract String GetStacktrace();

        /// <summary>
        /// Time of Creation this logmessage
        /// </summary>
        /// <returns></returns>
        public abstract DateTime GetCreationDateTime();

        /// <summary>
        /// Complete Diagnostik errormessage
        /// </summary>
        /// <returns></returns>
        public abstract String GetDiagnostigMessage();

        #endregion
    }
}
