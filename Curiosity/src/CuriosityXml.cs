/*
 * Reads Curiosity.xml into a Curiosity instance and writes that instance back in the same layout:
 * options, providerTemplates, namedProviders, then sources. read fills the options first because
 * every source gets that one options object. It reads the named providers before the sources
 * because a source's namedProvider elements are resolved by name against them. Each source element
 * becomes a WebSource or ClonedWebSource filled by readWebSource, with readSlot for its slot and
 * nextStep children. write mirrors this with writeWebSource and writeSlot, leaving out values that
 * are empty, unset or taken by a clone from its cloner.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using com.ixteRio.ant;
using com.ixteRio.providers;
using com.ixteRio.sources;
using com.ixteRio.utils;

namespace com.ixteRio
{
	/// <summary>
	/// The one reader and the one writer of Curiosity.xml.
	/// </summary>
	internal class CuriosityXml
	{
		private static XmlUtilities xml = XmlUtilities.getInstance();

		public static void read(Curiosity aCuriosity)
		{
			XmlDocument document = new XmlDocument();
			document.Load(aCuriosity.configFile);
			// If deserialize yields null, the field defaults of a new CuriosityOptions are used
			// instead.
			CuriosityOptions options = xml.deserialize(document.SelectSingleNode("/Curiosity/options") as XmlElement, typeof(CuriosityOptions)) as CuriosityOptions;
			aCuriosity.theOptions = options ?? new CuriosityOptions();
			// baseDir is XmlIgnore, so it must be set after deserializing; taking it from the full
			// path gives an absolute folder even for a relative configFile such as
			// "Curiosity.xml".
			aCuriosity.theOptions.baseDir = Path.GetDirectoryName(Path.GetFullPath(aCuriosity.configFile));
			aCuriosity.providerTemplates = document.SelectSingleNode("/Curiosity/providerTemplates") as XmlElement;
			// With a duplicate name the later provider replaces the earlier one's value, which
			// keeps the earlier position in the OrderedDictionary.
			foreach (XmlElement config in document.SelectNodes("/Curiosity/namedProviders/provider"))
				aCuriosity.namedProviders[config.GetAttribute("name")] = new InfoProviderMail(config);
			foreach (XmlElement element in document.SelectNodes("/Curiosity/sources/*"))
			{
				WebSource source;
				// The cloner is looked up among the sources already read, so it has to come
				// earlier in the file than its clones; the lookup yields null otherwise.
				if (element.Name == "clonedWebSource")
				{
					ClonedWebSource cloned = new ClonedWebSource(aCuriosity.theOptions, (WebSource)aCuriosity.theSources[element.GetAttribute("cloner")]);
					cloned.useClonerProviders = element.GetAttribute("useClonerProviders") == "true";
					source = cloned;
				}
				else
					source = new WebSource(aCuriosity.theOptions);
				readWebSource(aCuriosity, source, element);
				// A repeated source name replaces the earlier source under that key.
				aCuriosity.theSources[source.schemaName] = source;
			}
		}

		private static void readWebSource(Curiosity aCuriosity, WebSource source, XmlElement element)
		{
			source.schemaName = element.GetAttribute("name");
			source.label = element.GetAttribute("label");
			// GetAttribute returns an empty string for a missing attribute, so batch is on unless
			// it is exactly "false", and each mode takes its non-default value only on an exact,
			// case-sensitive match: "full" gives Light.
			source.batch = element.GetAttribute("batch") != "false";
			source.diffMode = element.GetAttribute("diffMode") == "Full" ? InfoSourceSchema.DiffModeTypes.Full : InfoSourceSchema.DiffModeTypes.Light;
			source.historyMode = element.GetAttribute("historyMode") == "KeepAll" ? InfoSourceSchema.HistoryModeTypes.KeepAll : InfoSourceSchema.HistoryModeTypes.KeepLast;
			// Only an attribute that is present replaces the default content type, since an empty
			// string would not match any content type.
			if (element.HasAttribute("contentType"))
				source.contentType = element.GetAttribute("contentType");
			source.mayUseSlotPrefix = element.GetAttribute("slotPrefix") == "true";
			source.urlSource = xml.getValue(element, "url");
			XmlElement webPoint = element["webPoint"];
			if (webPoint != null)
			{
				source.webPoint = new WebPoint();
				source.webPoint.url = webPoint.GetAttribute("url");
				source.webPoint.method = webPoint.GetAttribute("method") == "POST" ? WebPointTypes.MethodPost : WebPointTypes.MethodGet;
				foreach (XmlElement parameter in webPoint.SelectNodes("param"))
					source.webPoint.parameters[parameter.GetAttribute("name")] = parameter.InnerText;
			}
			XmlElement login = element["authenticator"];
			if (login != null)
			{
				source.authenticator = new Authenticator();
				source.authenticator.url = login.GetAttribute("url");
				source.authenticator.user = login.GetAttribute("user");
				source.authenticator.password = login.GetAttribute("password");
				source.authenticator.userField = login.GetAttribute("userField");
				source.authenticator.passwordField = login.GetAttribute("passwordField");
			}
			// addSlot keys by slot name, so two slots with one name leave the later slot at the
			// earlier one's position.
			foreach (XmlElement slot in element.SelectNodes("slot"))
				source.addSlot(readSlot(slot));
			foreach (XmlElement nextStep in element.SelectNodes("nextStep"))
				source.nextSteps.Add(readSlot(nextStep));
			foreach (XmlElement named in element.SelectNodes("namedProvider"))
			{
				// Resolved against the named providers read above in read.
				IProvider provider = (IProvider)aCuriosity.namedProviders[named.GetAttribute("name")];
				source.namedProvidersActivated.Add(provider);
				if (named.HasAttribute("xsl"))
					source.xslOverride[provider.providerName] = named.GetAttribute("xsl");
			}
			foreach (XmlElement config in element.SelectNodes("provider"))
				source.anonProviders.Add(new InfoProviderMail(config));
			foreach (XmlElement tag in element.SelectNodes("tag"))
				source.tags.Add(new Tag(tag.InnerText));
		}

		private static InfoSlot readSlot(XmlElement element)
		{
			InfoSlot slot = new InfoSlot(element.GetAttribute("name"));
			slot.xpath = element.GetAttribute("xpath");
			slot.attribute = element.GetAttribute("attribute");
			slot.isPrimaryKey = element.GetAttribute("key") == "true";
			// An empty regexp leaves the slot's regexp null, so valueOf keeps the trimmed value
			// unchanged.
			if (element.GetAttribute("regexp").Length > 0)
				slot.regexp = new Regex(element.GetAttribute("regexp"));
			return slot;
		}

		/// <summary>
		/// Builds a new document, so nothing of the old file survives except what Curiosity holds,
		/// with providerTemplates carried over as it was read.
		/// </summary>
		public static void write(Curiosity aCuriosity)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("Curiosity"));
			xml.serialize(aCuriosity.theOptions, ref root);
			// ImportNode is needed because the element belongs to the document that was read, and
			// a node from another document cannot be appended directly.
			if (aCuriosity.providerTemplates != null)
				root.AppendChild(document.ImportNode(aCuriosity.providerTemplates, true));
			XmlElement named = xml.createChild("namedProviders", root);
			foreach (InfoProvider provider in aCuriosity.namedProviders.Values)
				named.AppendChild(provider.toConfig(document));
			XmlElement sources = xml.createChild("sources", root);
			// Sources go out in dictionary order, the file's order with new ones after it, which
			// keeps cloners before their clones for the next read.
			foreach (WebSource source in aCuriosity.theSources.Values)
				writeWebSource(source, sources);
			xml.save(aCuriosity.configFile, document);
		}

		private static void writeWebSource(WebSource source, XmlElement sources)
		{
			ClonedWebSource cloned = source as ClonedWebSource;
			XmlElement element = xml.createChild(cloned != null ? "clonedWebSource" : "webSource", sources);
			element.SetAttribute("name", source.schemaName);
			if (cloned != null)
			{
				element.SetAttribute("cloner", cloned.theCloner.schemaName);
				element.SetAttribute("useClonerProviders", cloned.useClonerProviders ? "true" : "false");
			}
			// An unset label reads back as schemaName, so it is skipped here and read's empty
			// label falls back to the name again.
			if (source.label != source.schemaName)
				element.SetAttribute("label", source.label);
			element.SetAttribute("batch", source.batch ? "true" : "false");
			element.SetAttribute("diffMode", source.diffMode.ToString());
			element.SetAttribute("historyMode", source.historyMode.ToString());
			// A clone's pages are parsed with its cloner's content type and slot prefix, so these
			// are written only for plain sources.
			if (cloned == null)
			{
				element.SetAttribute("contentType", source.contentType);
				element.SetAttribute("slotPrefix", source.mayUseSlotPrefix ? "true" : "false");
			}
			if (source.urlSource != null && source.urlSource.Length > 0)
				xml.setValue(element, "url", source.urlSource);
			if (source.webPoint != null)
			{
				XmlElement webPoint = xml.createChild("webPoint", element);
				webPoint.SetAttribute("method", source.webPoint.method == WebPointTypes.MethodPost ? "POST" : "GET");
				webPoint.SetAttribute("url", source.webPoint.url);
				// The name goes on the webPoint's last child, which is taken to be the param
				// element setValue has just added.
				foreach (string name in source.webPoint.parameters.AllKeys)
				{
					xml.setValue(webPoint, "param", source.webPoint.parameters[name]);
					((XmlElement)webPoint.LastChild).SetAttribute("name", name);
				}
			}
			if (source.authenticator != null)
			{
				XmlElement login = xml.createChild("authenticator", element);
				login.SetAttribute("url", source.authenticator.url);
				login.SetAttribute("user", source.authenticator.user);
				login.SetAttribute("password", source.authenticator.password);
				login.SetAttribute("userField", source.authenticator.userField);
				login.SetAttribute("passwordField", source.authenticator.passwordField);
			}
			// A clone reads its cloner's slots and next steps, so only plain sources write their
			// own.
			if (cloned == null)
			{
				foreach (InfoSlot slot in source.slots.Values)
					writeSlot(slot, xml.createChild("slot", element));
				foreach (InfoSlot nextStep in source.nextSteps)
					writeSlot(nextStep, xml.createChild("nextStep", element));
			}
			foreach (IProvider provider in source.namedProvidersActivated)
			{
				XmlElement named = xml.createChild("namedProvider", element);
				named.SetAttribute("name", provider.providerName);
				// The Hashtable indexer returns null for a missing key, so xsl is written only for
				// providers that have an override.
				if (source.xslOverride[provider.providerName] != null)
					named.SetAttribute("xsl", (string)source.xslOverride[provider.providerName]);
			}
			foreach (InfoProvider provider in source.anonProviders)
				element.AppendChild(provider.toConfig(element.OwnerDocument));
			foreach (Tag tag in source.tags)
				xml.setValue(element, "tag", tag.name);
		}

		/// <summary>
		/// Counterpart of readSlot: attribute, regexp and key are written only when set, so
		/// readSlot's defaults restore them; regexp.ToString gives back the pattern.
		/// </summary>
		private static void writeSlot(InfoSlot slot, XmlElement element)
		{
			element.SetAttribute("name", slot.slotName);
			element.SetAttribute("xpath", slot.xpath);
			if (slot.attribute.Length > 0)
				element.SetAttribute("attribute", slot.attribute);
			if (slot.regexp != null)
				element.SetAttribute("regexp", slot.regexp.ToString());
			if (slot.isPrimaryKey)
				element.SetAttribute("key", "true");
		}
	}
}
