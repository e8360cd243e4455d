namespace com.ixteRio.sources
{
	/// <summary>
	/// How a web source's pages are parsed: html with HtmlAgilityPack, xml as it is.
	/// </summary>
	public class SourceContentType
	{
		public const string HTML = "html";
		public const string XML = "xml";
		public static readonly string[] types = { HTML, XML };
	}
}
