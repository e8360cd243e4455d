/*
 * Chooses a target class from the type attribute after trimming and lower-casing it, so " File "
 * selects the file target. Any other type throws, and LogManager then skips that target.
 */
using System;

namespace com.ixteRio.utils.logging.targets
{
	
	public class TargetFactory
	{
		public static readonly string CONSOLE_TYPE_NAME = "console";
		public static readonly string FILE_TYPE_NAME    = "file";
		
		public static ITarget createTarget(TargetInfo aTargetInfo)
		{
			string typeName = aTargetInfo.type.Trim().ToLower();
			
			if(CONSOLE_TYPE_NAME.Equals(typeName))
			{
				return new ConsoleTarget(aTargetInfo);
			}
			else if(FILE_TYPE_NAME.Equals(typeName))
			{
				return new FileTarget(aTargetInfo);
			}
			else
				throw new Exception("Target '" + aTargetInfo.type + "' not supported.");
		}
	}
}
