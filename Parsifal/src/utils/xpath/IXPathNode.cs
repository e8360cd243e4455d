namespace com.ixteRio.utils.xpath {

  /// <summary>
  /// One step of a path: a name and a 1-based position among same-named siblings, 0 for any
  /// position (a pattern).
  /// </summary>
  public interface IXPathNode {
    string name { get; }
    bool isPattern { get; }
    int index { get; }
  }
}
