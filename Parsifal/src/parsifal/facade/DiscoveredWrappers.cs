using com.ixteRio.parsifal.wrapper;

namespace com.ixteRio.parsifal.facade {

  /// <summary>
  /// The wrappers found on a snapshot, best first.
  /// </summary>
  public class DiscoveredWrappers {

    public IWrapper[] wrappers;
    public Snapshot snapshot;

    public DiscoveredWrappers (IWrapper[] someWrappers, Snapshot aSnapshot) {
      wrappers = someWrappers;
      snapshot = aSnapshot;
    }
  }
}
