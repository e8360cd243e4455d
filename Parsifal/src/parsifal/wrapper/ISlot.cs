using com.ixteRio.utils.xpath;

namespace com.ixteRio.parsifal.wrapper {

  /// <summary>
  /// A value of a record: its path is relative to the wrapper's pivot.
  /// </summary>
  public interface ISlot {
    string name { get; }
    IXPath xpath { get; }
  }
}
