namespace com.ixteRio.parsifal.wrapper {

  /// <summary>
  /// The pivot selects one node a record; pivot + slot path selects that slot's values.
  /// </summary>
  public interface IWrapper {
    string id { get; }
    string pivot { get; }
    ISlot[] slots { get; }
  }
}
