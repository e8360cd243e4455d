/*
 * Pairs a name with an IXPath and compares slots by both; the one-argument constructor uses the
 * path's getXPath() string as the name.
 */
using com.ixteRio.utils.xpath;

namespace com.ixteRio.parsifal.wrapper.impl
{
	internal class Slot : ISlot
	{
		private string itsName = null;
		private IXPath itsXPath = null;
	
		public Slot( IXPath anXPath )
        : this( anXPath.getXPath(), anXPath )
		{}

        public Slot( string itsName, IXPath itsXPath )
		{
            this.itsName = itsName;
			this.itsXPath = itsXPath;			
		}

		public string name
		{
			get { return itsName; }			
		}

		public IXPath xpath
		{
			get { return itsXPath; }			
		}

		public override bool Equals( object obj )
		{
			// Any ISlot implementation can compare equal; a null or non-ISlot argument gives
			// false.
			ISlot xSlot = obj as ISlot;
			return 
				xSlot != null 
				&& name.Equals( xSlot.name )
				&& xpath.Equals( xSlot.xpath );
		}

		public override int GetHashCode()
		{
			// Adds both hashes, so slots equal under Equals share a code.
			return name.GetHashCode() + xpath.GetHashCode();
		}

		public override string ToString()
		{
			return name; 
		}
	}
}
