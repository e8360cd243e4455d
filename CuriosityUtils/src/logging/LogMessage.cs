/*
 * Carries one log event from Logger to the targets. date is taken when the message is built, and
 * the constructor overwrites the -1 line number default.
 */
using System;

namespace com.ixteRio.utils.logging
{
	
	public class LogMessage
	{
		public String   text;
		public LogLevels level;
		public String		className;
		public String		methodName;
		public int    lineNumber = -1;
		public DateTime date;
		
		public LogMessage(string text, LogLevels level, string className, string methodName, int lineNumber)
		{
			this.text = text;
			this.level = level;
			this.className = className;
			this.methodName = methodName;
			this.lineNumber = lineNumber;
			date = DateTime.Now;
		}
	}
}
