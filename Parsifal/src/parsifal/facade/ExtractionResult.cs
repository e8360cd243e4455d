using System.Collections.Generic;

using com.ixteRio.parsifal.wrapper;

namespace com.ixteRio.parsifal.facade {

  /// <summary>
  /// A wrapper applied to a snapshot: one row of slot values (templates) a record, and the
  /// number of values found (relevanceIndex).
  /// </summary>
  public class ExtractionResult {

    public Snapshot snapshot;
    public IWrapper wrapper;
    public List<string[]> templates;
    public int relevanceIndex;

    public ExtractionResult (Snapshot aSnapshot, IWrapper aWrapper, List<string[]> someTemplates, int aRelevanceIndex) {
      snapshot = aSnapshot;
      wrapper = aWrapper;
      templates = someTemplates;
      relevanceIndex = aRelevanceIndex;
    }
  }
}
