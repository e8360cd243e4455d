namespace com.ixteRio.utils.xpath {

  /// <summary>
  /// A location path; ToString gives the same text as getXPath, and paths with the same text are
  /// Equal.
  /// </summary>
  public interface IXPath {
    string getXPath ();
  }
}
