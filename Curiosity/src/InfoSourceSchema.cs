using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

using com.ixteRio.providers;
using com.ixteRio.sources;

namespace com.ixteRio
{
	/// <summary>
	/// A source of items: its name, modes, providers and tags.
	/// </summary>
	public abstract class InfoSourceSchema
	{
		public enum DiffModeTypes { Full, Light }
		public enum HistoryModeTypes { KeepAll, KeepLast }

		public string schemaName = "";
		private string itsLabel = null;
		public bool batch = true;
		public DiffModeTypes diffMode = DiffModeTypes.Light;
		public HistoryModeTypes historyMode = HistoryModeTypes.KeepLast;
		public CuriosityOptions theOptions;
		public List<IProvider> namedProvidersActivated = new List<IProvider>();
		/// <summary>
		/// The xsl a named provider uses for this source, by provider name.
		/// </summary>
		public Hashtable xslOverride = new Hashtable();
		public List<IProvider> anonProviders = new List<IProvider>();
		public List<Tag> tags = new List<Tag>();

		protected InfoSourceSchema(CuriosityOptions options)
		{
			theOptions = options;
		}

		/// <summary>
		/// The name when no label is set.
		/// </summary>
		public string label
		{
			get { return string.IsNullOrEmpty(itsLabel) ? schemaName : itsLabel; }
			set { itsLabel = value; }
		}

		public static bool isValidSourceName(string aName)
		{
			return aName != null && Regex.IsMatch(aName, @"^[\w\-\.]+$");
		}

		public bool isBatchEnabled()
		{
			return batch;
		}

		public InfoBroker getBroker(History aHistory)
		{
			return new InfoBroker(this, aHistory);
		}

		/// <summary>
		/// The slots of the items, in their order.
		/// </summary>
		public abstract InfoSlot[] itemSlots();

		/// <summary>
		/// One row of values a found item, in the order of itemSlots.
		/// </summary>
		public abstract List<string[]> readItems();

		public virtual void doActions(XmlDocument aDocument)
		{
			provide(this, aDocument);
		}

		/// <summary>
		/// Every provider of the owner that is not disabled acts on this source's document.
		/// </summary>
		protected void provide(InfoSourceSchema providersOwner, XmlDocument aDocument)
		{
			foreach (IProvider provider in providersOwner.namedProvidersActivated)
				if (!provider.disabled)
					provider.act(aDocument, this, (string)providersOwner.xslOverride[provider.providerName]);
			foreach (IProvider provider in providersOwner.anonProviders)
				if (!provider.disabled)
					provider.act(aDocument, this, null);
		}

		public override string ToString()
		{
			return schemaName;
		}
	}
}
