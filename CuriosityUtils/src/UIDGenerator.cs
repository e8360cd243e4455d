using System;

namespace com.ixteRio.utils
{
    public class UIDGenerator
    {
    	public UIDGenerator()
    	{
    	}
    	
    	private static long lastTick = -1;
    	private static long lastsubTick = 0;
    	
    	/// <summary>
    	/// Ids are tick counts of local time; repeats within one tick get a suffix, e.g.
    	/// "638400000000000000_1", then "_2".
    	/// </summary>
    	public static string getUid()
    	{
    		String result = "";
    		
    		// The static lastTick and lastsubTick are shared, so the compare-and-update must run
    		// under one lock.
    		lock(typeof(UIDGenerator))
    		{
    			long dt = DateTime.Now.Ticks;
    			result = Convert.ToString(dt);
    			
    			// Making sure the id is unique:
    			// sometimes the call is made too fast and obtain the same result for ticks value
    			if(dt == lastTick)
    				result += "_" + (++lastsubTick);
    			else
    			{
    				lastsubTick = 0;
    				lastTick = dt;
    			}
    		}
    		
    		return result;
    	}
    }
}
