using System.Collections.Generic;
using System.Text;

namespace com.ixteRio.utils.xpath.impl {

  /// <summary>
  /// A path made of XPathNode steps, written "/name" for a pattern step and "/name[index]" for a
  /// positioned one; no steps give the empty path.
  /// </summary>
  class XPath : IXPath {

    private List<IXPathNode> itsNodes;

    public XPath (IEnumerable<IXPathNode> someNodes) {
      itsNodes = new List<IXPathNode>(someNodes);
    }

    public XPath append (IXPathNode aNode) {
      XPath result = new XPath(itsNodes);
      result.itsNodes.Add(aNode);
      return result;
    }

    public string getXPath () {
      StringBuilder result = new StringBuilder();
      foreach (IXPathNode node in itsNodes) {
        result.Append("/").Append(node.name);
        if (!node.isPattern)
          result.Append("[").Append(node.index).Append("]");
      }
      return result.ToString();
    }

    public override string ToString () {
      return getXPath();
    }

    public override bool Equals (object obj) {
      IXPath path = obj as IXPath;
      return path != null && getXPath().Equals(path.getXPath());
    }

    public override int GetHashCode () {
      return getXPath().GetHashCode();
    }
  }
}
