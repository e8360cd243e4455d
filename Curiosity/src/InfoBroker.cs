using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace com.ixteRio
{
	/// <summary>
	/// Compares a source's items with the history and puts them into the InfoSet, one Info element
	/// an item (a child element a slot), marked new, changed or unchanged.
	/// </summary>
	public class InfoBroker
	{
		private InfoSourceSchema itsSource;
		private History itsHistory;

		public InfoBroker(InfoSourceSchema aSource, History aHistory)
		{
			itsSource = aSource;
			itsHistory = aHistory;
		}

		/// <summary>
		/// Light puts only the new and changed items into the InfoSet, Full puts all; without
		/// checkUpToDate every item is new. Says whether any item is new or changed.
		/// </summary>
		public bool brokeInfo(XmlElement infoSet)
		{
			ReportCollector report = Curiosity.getInstance().theReportCollector;
			InfoSlot[] slots = itsSource.itemSlots();
			List<string[]> items;
			try
			{
				items = itsSource.readItems();
			}
			catch (Exception)
			{
				report.failed(itsSource);
				throw;
			}
			infoSet.SetAttribute("source", itsSource.schemaName);
			infoSet.SetAttribute("label", itsSource.label);
			Dictionary<string, string> known = itsHistory.itemsOf(itsSource.schemaName);
			Dictionary<string, string> seen = new Dictionary<string, string>();
			int fresh = 0;
			foreach (string[] item in items)
			{
				string content = string.Join("\n", item);
				string[] keys = item.Where((v, i) => slots[i].isPrimaryKey).ToArray();
				string key = keys.Length > 0 ? string.Join("\n", keys) : content;
				string status = !Curiosity.checkUpToDate || !known.ContainsKey(key) ? "new" : known[key] != content ? "changed" : "unchanged";
				if (status != "unchanged")
					fresh++;
				if (status != "unchanged" || itsSource.diffMode == InfoSourceSchema.DiffModeTypes.Full)
				{
					XmlElement info = (XmlElement)infoSet.AppendChild(infoSet.OwnerDocument.CreateElement("Info"));
					info.SetAttribute("status", status);
					for (int i = 0; i < slots.Length; i++)
						info.AppendChild(infoSet.OwnerDocument.CreateElement(XmlConvert.EncodeLocalName(slots[i].slotName))).InnerText = item[i];
				}
				seen[key] = content;
			}
			itsHistory.update(itsSource.schemaName, seen, itsSource.historyMode == InfoSourceSchema.HistoryModeTypes.KeepAll);
			report.items(itsSource, items.Count, fresh);
			return fresh > 0;
		}
	}
}
