/*
 * Turns either the current call stack or an exception's ToString text into a string, and logs
 * exceptions at Error level. The stack version skips this method's own frame.
 */
using System;
using com.ixteRio.utils.logging;

namespace com.ixteRio.utils
{
	public class LoggerUtil
	{
		public static string getStackTrace()
		{
			return new System.Diagnostics.StackTrace(1, true).ToString();
		}
		
		public static string getStackTrace(Exception anExc)
		{
			return anExc + "";
		}
        
		public static void printError(Exception anExc, Logger aLogger)
		{
			aLogger.Error(getStackTrace(anExc));
		}
	}
}
