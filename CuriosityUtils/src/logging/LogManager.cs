/*
 * On the first GetLogger call, builds a single manager that maps logger names to SharedLogger
 * rules and target names to ITarget objects. reset always registers a built-in console target and
 * a catch-all "*" logger that writes to it. It then layers the configuration on top. Each Logger
 * hands its messages to log, which routes them to the rule with exactly the same name or else to
 * the default rule.
 */
using System;
using System.Collections.Generic;

using com.ixteRio.utils.logging.targets;

namespace com.ixteRio.utils.logging
{
	
	public class LogManager
	{
		private LogManager()
		{
			reset();
		}
		
		Dictionary<String, ITarget>    targetsIndex;
		Dictionary<String, SharedLogger>    loggersIndex;
		
		LogConfiguration theConfig = null;
		
		SharedLogger defaultLogger;
		
		private void reset()
		{
			theConfig = LogConfiguration.load();
			
			// Loads targets:
			targetsIndex = new Dictionary<string, ITarget>();
			TargetInfo theTarget = new TargetInfo();
			theTarget.layout = "[${level}] ${message}";
			theTarget.name   = "console";
			theTarget.type   = TargetFactory.CONSOLE_TYPE_NAME;
			// A configured target named "console" overwrites this entry, since a later assignment
			// to the same key wins.
			targetsIndex[theTarget.name] = new ConsoleTarget(theTarget);
			if(theConfig != null)
			{
				foreach(TargetInfo info in theConfig.targets)
				{
					try
					{
						// A target whose creation throws, for example because of an unknown type,
						// is reported and skipped.
						targetsIndex[info.name] = TargetFactory.createTarget(info);
					}
					catch(Exception exc)
					{
						Console.WriteLine("Cannot create target '" + info.name + "'. Root cause: " + exc);
					}
				}
			}
			
			// Prepares de shared loggers
			defaultLogger = new SharedLogger();
			defaultLogger.name     = "*";
			defaultLogger.appendTo = theTarget.name;
			defaultLogger.setTargets(targetsIndex);
			loggersIndex = new Dictionary<string, SharedLogger>();
			if(theConfig != null)
			{
				foreach(SharedLogger aLogger in theConfig.rules)
				{
					aLogger.setTargets(targetsIndex);
					// A configured "*" rule replaces the built-in default, which then receives
					// every name that has no rule of its own.
					if("*".Equals(aLogger.name))
						defaultLogger = aLogger;
					loggersIndex[aLogger.name] = aLogger;
				}
			}
		}
		
		private static LogManager theManager = null;
		
		private static LogManager getInstance()
		{
			lock(typeof(LogManager))
			{
				// initializes the log system.
		    	if(theManager == null)
		        {
			 		theManager = new LogManager();
		        }
	  		}
			return theManager;
		}
		
		private static bool useNlog = false;
		
		public static Logger GetLogger(string theLoggerName)
		{
			// useNlog is false here, so every caller gets a plain Logger.
			if(useNlog)
				return new NLogger(theLoggerName, getInstance());
			else
				return new Logger(theLoggerName, getInstance());
		}
		
		private SharedLogger GetSharedLogger(string theLoggerName)
		{
			SharedLogger aLogger;
			if(!loggersIndex.TryGetValue(theLoggerName, out aLogger))
				aLogger = defaultLogger;
			return aLogger;
		}
		
		public void log(LogMessage aMsg, string itsLoggerName)
		{
			GetSharedLogger(itsLoggerName).log(aMsg);
		}
		
		public bool IsEnabled(LogLevels level, string loggerName)
		{
			return GetSharedLogger(loggerName).IsEnabled(level);
		}
	}
}
