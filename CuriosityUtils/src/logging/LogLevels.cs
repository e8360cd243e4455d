/*
 * Severity levels, numbered from Fatal at zero up to the most verbose, Trace.
 */
namespace com.ixteRio.utils.logging
{
    public enum LogLevels
    {
       Fatal = 0,
       Error = 1,
       Warn = 2,
       Info = 3,
       Debug = 4,
       Trace = 5
    }
}
