using System.Xml.Serialization;

namespace com.ixteRio
{
	/// <summary>
	/// The options element of Curiosity.xml: the SMTP server and sender of the mails, the address
	/// of the web server.
	/// </summary>
	[XmlType("options")]
	public class CuriosityOptions
	{
		[XmlAttribute] public string smtpHost = "localhost";
		[XmlAttribute] public int smtpPort = 25;
		[XmlAttribute] public string mailFrom = "curiosity@localhost";
		[XmlAttribute] public string serverHost = "localhost";
		[XmlAttribute] public int serverPort = 8080;
		/// <summary>
		/// The folder of Curiosity.xml: the xsl paths are relative to it.
		/// </summary>
		[XmlIgnore] public string baseDir = "";
	}
}
