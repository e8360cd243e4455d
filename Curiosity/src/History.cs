/*
 * Keeps, per source name, the items last recorded as key to content, loaded from one XML file and
 * saved back to it. InfoBroker reads a source's entry through itemsOf, compares it with what it
 * sees and passes the result to update; save writes everything.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

using com.ixteRio.utils;

namespace com.ixteRio
{
	/// <summary>
	/// The items seen, by source and key, with each item's content; kept in history.xml beside
	/// Curiosity.xml.
	/// </summary>
	public class History
	{
		private string itsFile;
		private Dictionary<string, Dictionary<string, string>> sources = new Dictionary<string, Dictionary<string, string>>();

		public History(string aFile)
		{
			itsFile = aFile;
			// A missing file gives an empty history; the file is first created by save.
			if (!File.Exists(aFile))
				return;
			XmlDocument document = new XmlDocument();
			document.Load(aFile);
			foreach (XmlElement source in document.SelectNodes("/History/source"))
				foreach (XmlElement item in source.SelectNodes("item"))
					itemsOf(source.GetAttribute("name"))[item.GetAttribute("key")] = item.InnerText;
		}

		/// <summary>
		/// Creates an empty entry on demand, so just asking adds the source, and save then writes
		/// an empty source element for it.
		/// </summary>
		public Dictionary<string, string> itemsOf(string aSourceName)
		{
			if (!sources.ContainsKey(aSourceName))
				sources[aSourceName] = new Dictionary<string, string>();
			return sources[aSourceName];
		}

		/// <summary>
		/// KeepAll adds the items seen to the ones kept, else they replace them.
		/// </summary>
		public void update(string aSourceName, Dictionary<string, string> seen, bool keepAll)
		{
			// With kept {a, b} and seen {b', c}, KeepLast leaves {b', c} and KeepAll leaves {a,
			// b', c}.
			if (!keepAll)
				sources[aSourceName] = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> item in seen)
				itemsOf(aSourceName)[item.Key] = item.Value;
		}

		public void forget(string aSourceName)
		{
			sources.Remove(aSourceName);
		}

		public void save()
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("History"));
			foreach (KeyValuePair<string, Dictionary<string, string>> source in sources)
			{
				XmlElement sourceElement = XmlUtilities.getInstance().createChild("source", root);
				sourceElement.SetAttribute("name", source.Key);
				foreach (KeyValuePair<string, string> item in source.Value)
				{
					XmlElement itemElement = XmlUtilities.getInstance().createChild("item", sourceElement);
					itemElement.SetAttribute("key", item.Key);
					itemElement.InnerText = item.Value;
				}
			}
			XmlUtilities.getInstance().save(itsFile, document);
		}
	}
}
