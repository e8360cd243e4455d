/*
 * Adapts the abstract Logger base to NLog. Each instance looks up an NLog logger by the name it
 * was given and forwards every per-level message call, unchanged, to the matching NLog method. The
 * one enabled check overridden here asks NLog whether Debug is on.
 */
using System;
using System.Runtime.CompilerServices;

namespace com.ixteRio.utils.logging
{
    public class NLogger : Logger
    {
        /// <summary>
        /// Looked up once in the constructor and reused for every call.
        /// </summary>
        private NLog.Logger theNLogger;

        public NLogger(String theLoggerName, LogManager theManager) :
            base(theLoggerName, theManager)
        {
            // The base class and NLog receive the same name, so both sides identify this logger by
            // that name.
            theNLogger = NLog.LogManager.GetLogger(theLoggerName);
        }
        public override bool DebugIsEnabled()
        {
            return theNLogger.IsEnabled(NLog.LogLevel.Debug);
        }

        public override void Trace(String aMsg)
        {
            theNLogger.Trace(aMsg);
        }

        public override void Debug(String aMsg)
        {
            theNLogger.Debug(aMsg);
        }

        public override void Info(String aMsg)
        {
            theNLogger.Info(aMsg);
        }

        public override void Warn(String aMsg)
        {
            theNLogger.Warn(aMsg);
        }

        public override void Error(String aMsg)
        {
            theNLogger.Error(aMsg);
        }

        public override void Fatal(String aMsg)
        {
            theNLogger.Fatal(aMsg);
        }

    }
}
