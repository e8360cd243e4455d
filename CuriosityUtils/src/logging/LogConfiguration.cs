/*
 * Shape of the XML logging configuration: target definitions and logger rules. load reads
 * Curiosity.exe.nlog from the current working directory and returns null when that fails.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

using com.ixteRio.utils;
using com.ixteRio.utils.logging.targets;

namespace com.ixteRio.utils.logging
{
	[XmlType("nlog")]
  [Serializable]
	public class LogConfiguration
	{
		public List<TargetInfo> targets;
		public List<SharedLogger>     rules;
		
		public static LogConfiguration load()
		{
			LogConfiguration config = XmlUtilities.getInstance().deserialize(
				new FileInfo("Curiosity.exe.nlog"), typeof(LogConfiguration))
			  as LogConfiguration;
			
			if(config == null)
				Console.WriteLine("\n*** WARN: Cannot load log configuration (using defaults).\n");
				
			return config;
		}
	}
}
