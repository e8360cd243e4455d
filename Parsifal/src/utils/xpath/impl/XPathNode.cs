/*
 * Holds one named XPath step, where an index of zero marks a name-only pattern and a nonzero index
 * picks a specific position.
 */
namespace com.ixteRio.utils.xpath.impl {

  class XPathNode : IXPathNode {

    private int itsIndex = 0;

    private string itsName = "";

    public XPathNode (string itsName) : this(itsName, 0) {}

    public XPathNode (string itsName, int itsIndex) {
      this.itsName = itsName;
      this.itsIndex = itsIndex;
    }

    public string name {
      get {
        return itsName;
      }
    }

    public bool isPattern {
      get {
        return index == 0;
      }
    }

    public int index {
      get {
        return itsIndex;
      }
    }

    public override bool Equals (object obj) {
      IXPathNode node = obj as IXPathNode;
      // Two patterns with the same name are equal; otherwise both must be non-patterns with the
      // same name and index, so ("a",2) equals ("a",2) but not ("a",0).
      return node != null && name.Equals(node.name) && isPattern == node.isPattern && (isPattern || index == node.index);
    }

    public override int GetHashCode () {
      return itsIndex.GetHashCode() + itsName.GetHashCode();
    }
  }
}
