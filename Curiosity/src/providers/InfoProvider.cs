using System.Xml;

namespace com.ixteRio.providers
{
	/// <summary>
	/// A provider configured by its own element (originalConfig), whose missing tags its template
	/// (providerTemplates/provider[@id]) gives.
	/// </summary>
	public abstract class InfoProvider : IProvider
	{
		private string itsName = "";
		private bool isDisabled = false;
		public string providerTagTemplate = "";
		public XmlElement originalConfig;

		public InfoProvider(XmlElement aConfig)
		{
			originalConfig = aConfig;
			itsName = aConfig.GetAttribute("name");
			providerTagTemplate = aConfig.GetAttribute("template");
			isDisabled = "true".Equals(configValue("disabled"));
		}

		public string providerName
		{
			get { return itsName; }
		}

		public bool disabled
		{
			get { return isDisabled; }
			set { isDisabled = value; }
		}

		public static XmlElement templateOf(XmlElement aConfig)
		{
			return aConfig.OwnerDocument.SelectSingleNode("/Curiosity/providerTemplates/provider[@id='" + aConfig.GetAttribute("template") + "']") as XmlElement;
		}

		public static bool tagIsFromTemplate(string tag, XmlElement originalConfig)
		{
			XmlElement template = templateOf(originalConfig);
			return originalConfig.SelectSingleNode(tag) == null && template != null && template.SelectSingleNode(tag) != null;
		}

		protected string configValue(string tag)
		{
			XmlNode value = originalConfig.SelectSingleNode(tag);
			XmlElement template = value == null ? templateOf(originalConfig) : null;
			if (template != null)
				value = template.SelectSingleNode(tag);
			return value == null ? null : value.InnerText.Trim();
		}

		/// <summary>
		/// The provider's element as it is now, with its template and the tags it does not take
		/// from the template.
		/// </summary>
		public abstract XmlElement toConfig(XmlDocument aDocument);

		public abstract void act(XmlDocument aDocument, InfoSourceSchema aSource, string anXslOverride);
	}
}
