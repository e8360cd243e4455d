/*
 * One logger rule from the configuration: a name, a level bound and the comma-separated targets
 * its messages are formatted for.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using com.ixteRio.utils.logging.targets;
/**
 * This class correspondos to a &lt;logger&gt; entry in the log configuration.
 * 
 */

namespace com.ixteRio.utils.logging
{
	
	[XmlType("logger")]
	public class SharedLogger
	{
		[XmlAttribute] public String name;
		[XmlAttribute] public String appendTo;
		[XmlAttribute] public LogLevels minlevel = LogLevels.Info;
		[XmlIgnore]    List<ITarget> targets;
		
		public void setTargets(Dictionary<String, ITarget> targetIndex)
		{
			targets = new List<ITarget>();
			// appendTo must be non-null, and names are not trimmed, so "console, file" looks up "
			// file" and reports it as undefined.
			foreach(String aName in appendTo.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
			{
				ITarget theTarget;
				if(!targetIndex.TryGetValue(aName, out theTarget))
				{
					Console.WriteLine("Logger '" + this.name + "': target '" + aName + "' is not defined.");
					continue;
				}
				targets.Add(theTarget);
			}
			if(targets.Count == 0)
				Console.WriteLine("Warn: no targets defined for logger '" + name + "'");
		}
		
		private String format(LogMessage msg, String layout)
		{
			String tmp = layout;
			// Replacements run on the growing string, so a message that itself contains a later
			// token such as ${longdate} gets it expanded. Example: with the built-in layout, an
			// Error message "x" prints "[Error] x".
			tmp = tmp.Replace("${level}", msg.level + "");
			tmp = tmp.Replace("${message}", msg.text);
			tmp = tmp.Replace("${callsite:ClassName=True}", msg.className);
			tmp = tmp.Replace("${callsite:MethodName=True}", msg.methodName);
			tmp = tmp.Replace("${callsite:LineNumber=True}", "" + msg.lineNumber);
			tmp = tmp.Replace("${longdate}", msg.date.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			return tmp;
		}
		
		public void log(LogMessage aMsg)
		{
			// A message passes when its level is at most minlevel by the enum's underlying values;
			// IsEnabled applies the same test.
			if(aMsg.level <= minlevel)
			{
				
				foreach(ITarget aTarget in targets)
					aTarget.writeln(format(aMsg, aTarget.layout));
			}
		}
		
		public bool IsEnabled(LogLevels level)
		{
			return minlevel >= level;
		}
	}
}
