using System.Xml;

namespace com.ixteRio
{
	/// <summary>
	/// A web source that reads its cloner's slots and next steps with its own name, label, URL,
	/// web point, authenticator and modes; with useClonerProviders the cloner's providers act too.
	/// </summary>
	public class ClonedWebSource : WebSource
	{
		public WebSource theCloner;
		public bool useClonerProviders = false;

		public ClonedWebSource(CuriosityOptions options, WebSource cloner) : base(options)
		{
			theCloner = cloner;
		}

		protected override WebSource extraction
		{
			get { return theCloner; }
		}

		public override void doActions(XmlDocument aDocument)
		{
			base.doActions(aDocument);
			if (useClonerProviders)
				provide(theCloner, aDocument);
		}
	}
}
