namespace com.ixteRio.sources
{
	/// <summary>
	/// A mark a source keeps, e.g. "parsifalGenerated" for sources made by the web pages.
	/// </summary>
	public class Tag
	{
		public string name;

		public Tag(string name)
		{
			this.name = name;
		}
	}
}
