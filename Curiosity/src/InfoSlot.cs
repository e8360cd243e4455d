using System;
using System.Text.RegularExpressions;

namespace com.ixteRio
{
	public delegate void InfoSlotChanged(object sender, InfoSlotChangedEventArg e);

	public class InfoSlotChangedEventArg : EventArgs
	{
	}

	/// <summary>
	/// A value of a source's items: an xpath, the attribute read on the node it selects (":text" or
	/// empty for its text, innerxml, outerxml, else that attribute), an optional regexp and a
	/// primary-key flag. Every property set raises Changed.
	/// </summary>
	public class InfoSlot
	{
		/// <summary>
		/// The names of the elements that hold the items in a source's document.
		/// </summary>
		private static readonly string[] RESERVED = { "Root", "InfoSet", "Info" };

		public event InfoSlotChanged Changed;

		private string itsName;
		private string itsXPath = "";
		private string itsAttribute = "";
		private bool itsKey = false;
		private Regex itsRegexp = null;

		public InfoSlot(string name)
		{
			itsName = name;
		}

		public static bool isReserved(string aName)
		{
			return Array.IndexOf(RESERVED, aName) >= 0;
		}

		private void changed()
		{
			if (Changed != null)
				Changed(this, new InfoSlotChangedEventArg());
		}

		public string slotName
		{
			get { return itsName; }
			set { itsName = value; changed(); }
		}

		public string xpath
		{
			get { return itsXPath; }
			set { itsXPath = value; changed(); }
		}

		public string attribute
		{
			get { return itsAttribute; }
			set { itsAttribute = value; changed(); }
		}

		public bool isPrimaryKey
		{
			get { return itsKey; }
			set { itsKey = value; changed(); }
		}

		public Regex regexp
		{
			get { return itsRegexp; }
			set { itsRegexp = value; changed(); }
		}

		public string[] getAttributes()
		{
			return itsAttribute.Split(',');
		}
	}
}
