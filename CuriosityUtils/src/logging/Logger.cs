/*
 * Named front end that tags each message with its calling class, method and line, then hands it to
 * LogManager, where the matching rule filters it by level.
 */
using System;

namespace com.ixteRio.utils.logging
{
	public class Logger
  {
		private string itsName;
		private LogManager theManager;

	  public Logger(String itsName, LogManager theManager)
	  {
		  this.itsName = itsName;
		  this.theManager = theManager;
	  }

	  private void log(String aMsg, LogLevels itsLevel)
	  {
			// Frame 0 is this method and frame 1 the level method, so frame 2 is the caller. When
			// the call comes through LoggerUtil.printError, that frame is printError itself. The
			// line number is 0 without debug symbols.
			System.Diagnostics.StackFrame f = new System.Diagnostics.StackTrace(true).GetFrames()[2];
			System.Reflection.MethodBase thisMethod = f.GetMethod();

			theManager.log(
				new LogMessage(
					aMsg, itsLevel,
					thisMethod.DeclaringType.FullName,
					thisMethod.Name,
					f.GetFileLineNumber()),
				itsName);
	  }

	  public virtual void Trace(string aMsg)
	  {
		  log(aMsg, LogLevels.Trace);
	  }
	
	  public virtual void Debug(string aMsg)
	  {
		  log(aMsg, LogLevels.Debug);
	  }
	
	  public virtual void Info(string aMsg)
	  {
		  log(aMsg, LogLevels.Info);
	  }
	
	  public virtual void Warn(string aMsg)
	  {
		  log(aMsg, LogLevels.Warn);
	  }
	
	  public virtual void Error(string aMsg)
	  {
		  log(aMsg, LogLevels.Error);
	  }
	
	  public virtual void Fatal(string aMsg)
	  {
		  log(aMsg, LogLevels.Fatal);
	  }

	  public virtual bool DebugIsEnabled()
	  {
		  return IsEnabled(LogLevels.Debug);
	  }

		public virtual bool IsEnabled(LogLevels level)
		{
			return theManager.IsEnabled(level, itsName);
		}
	}
}
