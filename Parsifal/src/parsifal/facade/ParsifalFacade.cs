/*
 * Finds repeating record patterns on a fetched page and applies one of them later.
 * discoverWrappers fetches the URL into a Snapshot, tries each element's same-named element
 * children as records, and stores the snapshot and every kept wrapper in static tables by id.
 * extract and retrieveWrappers read those tables, so they need ids from an earlier discovery in
 * the same process. Both tables share the lock on snapshots, and nothing is ever removed from
 * them.
 */
using System.Collections.Generic;
using System.Linq;

using HtmlAgilityPack;

using com.ixteRio.parsifal.wrapper;
using com.ixteRio.parsifal.wrapper.impl;
using com.ixteRio.utils.xpath;
using com.ixteRio.utils.xpath.impl;

namespace com.ixteRio.parsifal.facade {

  /// <summary>
  /// Discovers the wrappers of a page and applies them; snapshots and wrappers are kept by id for
  /// later calls in the same process.
  /// </summary>
  public class ParsifalFacade {

    private static Dictionary<string, Snapshot> snapshots = new Dictionary<string, Snapshot>();
    private static Dictionary<string, Wrapper> wrappers = new Dictionary<string, Wrapper>();

    /// <summary>
    /// A candidate a parent and element name that repeats among its children; those with slots
    /// come most relevant first.
    /// </summary>
    public static DiscoveredWrappers discoverWrappers (string url) {
      Snapshot theSnapshot = new Snapshot(url);
      List<Wrapper> found = new List<Wrapper>();
      // Each element is a candidate parent. For example, a ul with three li children gives one
      // group li of three, while a lone child gives no group.
      foreach (HtmlNode parent in theSnapshot.document.DocumentNode.Descendants().Where(n => n.NodeType == HtmlNodeType.Element))
        foreach (IGrouping<string, HtmlNode> records in parent.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Element).GroupBy(c => c.Name))
          if (records.Count() > 1) {
            // The pivot is the parent's absolute path plus the bare child name, with no position,
            // so it selects every sibling of that name.
            Wrapper aWrapper = new Wrapper(pathOf(parent).append(new XPathNode(records.Key)).getXPath(), records);
            if (aWrapper.slots.Length > 0)
              found.Add(aWrapper);
          }
      // Ordered by relevance, the total of value paths found across the records.
      IWrapper[] best = found.OrderByDescending(w => w.relevance).ToArray();
      lock (snapshots) {
        snapshots[theSnapshot.id] = theSnapshot;
        foreach (Wrapper aWrapper in found)
          wrappers[aWrapper.id] = aWrapper;
      }
      return new DiscoveredWrappers(best, theSnapshot);
    }

    private static XPath pathOf (HtmlNode aNode) {
      // Recurses up to the document node. Each step gets a position only where same-named siblings
      // exist.
      return aNode.ParentNode.NodeType == HtmlNodeType.Document ?
        new XPath(new IXPathNode[] { Wrapper.step(aNode) }) : pathOf(aNode.ParentNode).append(Wrapper.step(aNode));
    }

    public static ExtractionResult extract (string wrapperId, string snapshotId) {
      Wrapper theWrapper;
      Snapshot theSnapshot;
      lock (snapshots) {
        // An unknown id makes the indexer throw KeyNotFoundException.
        theWrapper = wrappers[wrapperId];
        theSnapshot = snapshots[snapshotId];
      }
      // The wrapper runs outside the lock, on the stored document.
      List<string[]> rows = theWrapper.apply(theSnapshot.document);
      // Counts non-empty cells. For example, rows {"a",""} and {"b","c"} give 3.
      return new ExtractionResult(theSnapshot, theWrapper, rows, rows.Sum(r => r.Count(v => v.Length > 0)));
    }

    public static IWrapper retrieveWrappers (string wrapperId) {
      lock (snapshots)
        return wrappers[wrapperId];
    }
  }
}
