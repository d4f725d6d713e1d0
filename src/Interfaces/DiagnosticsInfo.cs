using System;
using System.Xml.Serialization;
using System.IO;
using BackupAgent.Diagnostics.Interfaces;

namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// enum DiagnosticLevel
    /// </summary>
    public enum DiagnosticLevel
    {
        /// <summary>
        ///  low level  traces for intenvie debuging
        /// </summary>
        BelowLow = 0,

        /// <summary>
        ///  low level traces (general trace)
        /// </summary>
        Low = 1,

        /// <summary>
        ///  intervie Debuging
        /// </summary>
        Low_Medium = 2,

        /// <summary>
        /// medium level trace (general trace)
        /// </summary>
        Medium = 3,

        /// <summary>
        /// Highlevel debug 
        /// </summary>
        Medium_High = 4,

        /// <summary>
        /// ATTENTION 
        /// </summary>
        High = 5,

        /// <summary>
        /// ATTENTION 
        /// </summary>
        High_Paranoid = 6,

        /// <summary>
        /// EXCEPTION 
        /// </summary>
        Paranoid = 7,

        /// <summary>
        ///  Stop, Start Service
        /// </summary>
        Events = 8
    }
}

namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// DiagnosticsInfo class to create a common log information structure
    /// </summary>
    public class DiagnosticsInfo : DiagnosticsEvent
    {
        #region Private Members
        /// <summary>
        /// Time forErrormessage
        /// </summary>
        private DateTime creationDateTime = DateTime.Now;

        /// <summary>
        /// Stays null unless a constructor is given a type; ClassName then throws on ToString.
        /// </summary>
        private Type className;
        private String functionName;
        /// <summary>
        /// Parameters and DiagnostigMessage enumerate this array, so a null array throws there.
        /// </summary>
        private Object[] parameters;
        private String information;
        /// <summary>
        /// Left null by the five-argument constructor; RenderString uses that null to pick the
        /// format without exception and stack trace.
        /// </summary>
        private String exception;
        private String stacktrace;

        private DiagnosticLevel diagnosticLevel;
        #endregion

        /// <summary>
        /// Constructor for DiagnosticInfo structur
        /// </summary>
        /// <param name="diagnosticlevel"> enum diagnostiklevel</param>
        /// <param name="classname">Type of the calling class</param>
        /// <param name="functionname">name of the owner function</param>
        /// <param name="parameter">Parameterlist</param>
        /// <param name="exstrainformation">additional information of this traceevent</param>
        /// <param name="exceptions">exceptionmessage</param>
        /// <param name="stacktraces">stacktrace</param>
        public DiagnosticsInfo(DiagnosticLevel diagnosticlevel, Type classname, String functionname, Object[] parameter, String exstrainformation, String exceptions, String stacktraces)
        {
            this.diagnosticLevel = diagnosticlevel;
            this.className = classname;
            this.functionName = functionname;
            this.information = exstrainformation;
            this.parameters = parameter;
            this.exception = exceptions;
            this.stacktrace = stacktraces;
        }

        /// <summary>
        /// Constructor for DiagnosticInfo structur
        /// </summary>
        /// <param name="diagnosticlevel"> enum diagnostiklevel</param>
        /// <param name="classname">Classname where the exceptions occured</param>
        /// <param name="functionname">functionname where the exceptions occured</param>
        /// <param name="parameter">parameterlist of the function</param>
        /// <param name="exstrainformation">additional information</param>
        public DiagnosticsInfo(DiagnosticLevel diagnosticlevel, Type classname, String functionname, Object[] parameter, String exstrainformation)
        {
            this.diagnosticLevel = diagnosticlevel;
            this.className = classname;
            this.functionName = functionname;
            this.information = exstrainformation;
            this.parameters = parameter;
        }

        #region Public Members

        /// <summary>
        /// Level of this loginformation
        /// </summary>
        /// <returns></returns>
        public string Level
        {
            get
            {
                string returnString = "";
                // The names use hyphens where the enum uses underscores, so this text differs from
                // ToString() for the combined levels.
                switch (diagnosticLevel)
                {
                    case DiagnosticLevel.BelowLow:
                        returnString = "Below-Low"; // low level detailed traces (trace)
                        break;

                    case DiagnosticLevel.Low:
                        returnString = "Low"; // low level traces (trace, general trace)
                        break;

                    case DiagnosticLevel.Low_Medium:
                        returnString = "Low-Medium"; // intervie Debuging
                        break;

                    case DiagnosticLevel.Medium:
                        returnString = "Medium"; // medium level trace (trace, general trace)
                        break;

                    case DiagnosticLevel.Medium_High:
                        returnString = "Medium-High"; // Highlevel debug 
                        break;

                    case DiagnosticLevel.High:
                        returnString = "High"; // ATTENTION 
                        break;

                    case DiagnosticLevel.High_Paranoid:
                        returnString = "High-Paranoid"; // ATTENTION 
                        break;

                    case DiagnosticLevel.Paranoid:
                        returnString = "Paranoid"; // Paranoid trace (exception)
                        break;

                    case DiagnosticLevel.Events:
                        returnString = "Events"; //  Stop, Start Service
                        break;
                    // Reached only for values cast from integers outside 0 to 8.
                    default:
                        returnString = "Unknown";
                        break;
                }

                return returnString;
            }
        }

        /// <summary>
        /// Get the diagnostik leval
        /// </summary>
        /// <returns></returns>
        public int InfoLevel
        {
            get
            {
                // Numeric value of the enum, 0 for BelowLow up to 8 for Events.
                return (int)diagnosticLevel;
            }
        }

        /// <summary>
        /// Name of the Class where the logevent accoured
        /// </summary>
        /// <returns></returns>
        public String ClassName
        {
            get
            {
                return className.ToString();
            }
        }

        /// <summary>
        /// Name of the function where the logevent accoured
        /// </summary>
        /// <returns></returns>
        public String FunctionName
        {
            get
            {
                return functionName;
            }
        }

        /// <summary>
        /// Parameterlist of the function
        /// </summary>
        /// <returns></returns>
        public string Parameters
        {
            // Attribute keeps the debugger from stepping into this getter, including the
            // serialization attempt.
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                String parameter = "";
                // Each entry is followed by ", ", so the text always ends in a trailing separator;
                // for example { "a", 3, null } gives "a, 3, NULL, ".
                foreach (Object obj in parameters)
                {
                    if (obj != null)
                    {
                        // Exact type checks: subclasses and other primitives such as long fall
                        // through to XML serialization.
                        if (obj.GetType() == typeof(String))
                        {
                            parameter += obj + ", ";
                        }
                        else if (obj.GetType() == typeof(int))
                        {
                            parameter += obj.ToString() + ", ";
                        }
                        else if (obj.GetType() == typeof(bool))
                        {
                            parameter += obj.ToString() + ", ";
                        }
                        else
                        {
                            try
                            {
                                // try to get varibale values of the Type
                                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                                StringWriter output = new StringWriter();

                                serializer.Serialize(output, obj);

                                parameter += output.ToString() + ", ";
                            }
                            catch (Exception) // throw String not serializable or serialization error
                            {
                                parameter += obj.GetType() + ", ";
                            }
                        }
                    }
                    else
                    {
                        parameter += "NULL, ";
                    }
                }
                return parameter;
            }
        }

        /// <summary>
        /// Get Additional Exceptioninformation
        /// </summary>
        /// <returns></returns>
        public String Information
        {
            get
            {
                return information;
            }
        }

        /// <summary>
        /// Exceptioninformation(s)
        /// </summary>
        /// <returns></returns>
        public String Exception
        {
            get
            {
                return exception;
            }
        }

        /// <summary>
        /// Stacktrace of the exception
        /// </summary>
        /// <returns></returns>
        public String Stacktrace
        {
            get
            {
                return stacktrace;
            }
        }

        /// <summary>
        /// Time of Creation this logmessage
        /// </summary>
        public DateTime CreationDateTime
        {
            get
            {
                return creationDateTime;
            }
        }

        /// <summary>
        /// complete Diagnostik errormessage
        /// </summary>
        public string DiagnostigMessage
        {
            get
            {
                String message = "";

                message += "Level: '" + Level + "' ";
                message += "Time: '" + creationDateTime.ToUniversalTime() + "' ";
                message += "ClassName: '" + ClassName + "' ";
                message += "FunctionName: '" + FunctionName + "' ";
                // Throws if parameters is null; an empty array leaves the Parameters part out.
                if (parameters.Length > 0)
                {
                    message += "Parameters: '" + Parameters + "' ";
                }
                // Compares with "" only, so a null information, exception or stack trace still
                // adds a part with empty quotes.
                if (information != "")
                {
                    message += "Information: '" + Information + "' ";
                }
                if (exception != "")
                {
                    message += "Exception: '" + Exception + "' ";
                }
                if (stacktrace != "")
                {
                    message += "StackTrace: '" + Stacktrace + "' ";
                }

                return message;
            }
        }

        #endregion

        #region DiagnosticsEvent

        public override string GetLevel() { return Level; }

        public override int GetInfoLevel() { return InfoLevel; }

        public override String GetClassName() { return ClassName; }

        public override String GetFunctionName() { return FunctionName; }

        public override String GetParameters() { return Parameters; }

        public override String GetInformation() { return Information; }

        public override String GetException() { return Exception; }

        public override String GetStacktrace() { return Stacktrace; }

        public override DateTime GetCreationDateTime() { return CreationDateTime; }

        public override String GetDiagnostigMessage() { return DiagnostigMessage; }

        #endregion
    }
}
