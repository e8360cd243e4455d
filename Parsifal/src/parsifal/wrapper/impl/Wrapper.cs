using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

using HtmlAgilityPack;

using com.ixteRio.utils;
using com.ixteRio.utils.xpath;
using com.ixteRio.utils.xpath.impl;

namespace com.ixteRio.parsifal.wrapper.impl {

  /// <summary>
  /// Nodes that repeat as siblings under one parent, one record each, and the values found in
  /// them: the text of elements that hold text, and their href and src attributes.
  /// </summary>
  internal class Wrapper : IWrapper {

    private static readonly string[] LINK_ATTRIBUTES = { "href", "src" };

    private string itsId = UIDGenerator.getUid();
    private string itsPivot;
    private ISlot[] itsSlots;
    /// <summary>
    /// The values the slots cover in the records they were found in.
    /// </summary>
    private int itsRelevance;

    public Wrapper (string aPivot, IEnumerable<HtmlNode> someRecords) {
      itsPivot = aPivot;
      Dictionary<IXPath, int> counts = new Dictionary<IXPath, int>();
      List<IXPath> paths = new List<IXPath>();
      foreach (HtmlNode record in someRecords) {
        HashSet<IXPath> found = new HashSet<IXPath>();
        collect(record, new XPath(new IXPathNode[0]), found);
        foreach (IXPath path in found) {
          if (!counts.ContainsKey(path)) {
            counts[path] = 0;
            paths.Add(path);
          }
          counts[path]++;
        }
      }
      itsSlots = paths.Select(p => (ISlot)new Slot(p)).ToArray();
      itsRelevance = counts.Values.Sum();
    }

    private static void collect (HtmlNode aNode, XPath itsPath, HashSet<IXPath> found) {
      if (aNode.ChildNodes.Any(c => c.NodeType == HtmlNodeType.Text && HtmlEntity.DeEntitize(c.InnerText).Trim().Length > 0))
        found.Add(itsPath);
      foreach (string attribute in LINK_ATTRIBUTES)
        if (aNode.Attributes[attribute] != null)
          found.Add(itsPath.append(new XPathNode("@" + attribute)));
      foreach (HtmlNode child in aNode.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Element))
        collect(child, itsPath.append(step(child)), found);
    }

    /// <summary>
    /// A pattern step where the element has no sibling of its name, else its 1-based position.
    /// </summary>
    public static XPathNode step (HtmlNode aNode) {
      List<HtmlNode> sameNamed = aNode.ParentNode.ChildNodes.Where(c => c.NodeType == HtmlNodeType.Element && c.Name == aNode.Name).ToList();
      return sameNamed.Count > 1 ? new XPathNode(aNode.Name, sameNamed.IndexOf(aNode) + 1) : new XPathNode(aNode.Name);
    }

    /// <summary>
    /// One row a pivot node, one cell a slot: the first value its path selects, or "".
    /// </summary>
    public List<string[]> apply (HtmlDocument aDocument) {
      List<string[]> rows = new List<string[]>();
      XPathNodeIterator records = aDocument.CreateNavigator().Select(itsPivot);
      while (records.MoveNext()) {
        string[] row = new string[itsSlots.Length];
        for (int i = 0; i < itsSlots.Length; i++) {
          XPathNodeIterator values = records.Current.Select("." + itsSlots[i].xpath);
          row[i] = values.MoveNext() ? HtmlEntity.DeEntitize(values.Current.Value).Trim() : "";
        }
        rows.Add(row);
      }
      return rows;
    }

    public string id {
      get { return itsId; }
    }

    public string pivot {
      get { return itsPivot; }
    }

    public ISlot[] slots {
      get { return itsSlots; }
    }

    public int relevance {
      get { return itsRelevance; }
    }
  }
}
