using System.Xml;

namespace com.ixteRio.providers
{
	/// <summary>
	/// Acts on the document of a source's new items (Root/InfoSet/Info).
	/// </summary>
	public interface IProvider
	{
		string providerName { get; }
		bool disabled { get; }
		void act(XmlDocument aDocument, InfoSourceSchema aSource, string anXslOverride);
	}
}
