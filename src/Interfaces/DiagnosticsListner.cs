namespace BackupAgent.Diagnostics.Interfaces
{
    /// <summary>
    /// Implemented by code that wants to receive log events; Log4NetDiagnosticImpl hands each
    /// logged DiagnosticsInfo to every registered listener.
    /// </summary>
    public interface DiagnosticsListner
    {
        #region Publics
        /// <summary>
        /// after registration of this listener to the log4net this callback-like method gets called
        /// </summary>
        /// <param name="diagnosticsEvent">the event that fired this method call</param>
        void AddedDiagnosticsInfomation(DiagnosticsEvent diagnosticsEvent);
        #endregion
    }
}
