/*
 * Writes each formatted line to the console under a lock shared by all instances, so lines written
 * through these targets do not interleave.
 */
using System;

namespace com.ixteRio.utils.logging.targets
{
	
	public class ConsoleTarget: ITarget
	{
		string itsLayout;
		
		public ConsoleTarget(TargetInfo itsInfo)
		{
			itsLayout = itsInfo.layout;
		}
		
		public void writeln(string aMsg)
		{
			lock(typeof(ConsoleTarget))
			{
				Console.WriteLine(aMsg);
			}
		}
		
		public string layout
		{
			get
			{
				return itsLayout;
			}
		}
	}
}
