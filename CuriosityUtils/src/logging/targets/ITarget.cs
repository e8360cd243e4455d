/*
 * Contract for a log destination: write one line and expose a layout string.
 */
namespace com.ixteRio.utils.logging.targets
{
    public interface ITarget
    {
        void writeln(string aMsg);
        string layout { get;}
    }

}
