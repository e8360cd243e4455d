/*
 * Static entry points that read and change the shared Curiosity instance; each method here that
 * changes a source calls save right after the change, before returning.
 */
using System.Collections;

using com.ixteRio.providers;
using com.ixteRio.sources;

namespace com.ixteRio.facade
{
	/// <summary>
	/// What the web pages change in Curiosity's sources; each change is written to Curiosity.xml.
	/// </summary>
	public class CuriosityFacade
	{
		public static CuriosityOptions globalOptions
		{
			get { return Curiosity.getInstance().theOptions; }
		}

		public static void addWebSource(WebSource aSource, Tag aTag)
		{
			aSource.tags.Add(aTag);
			// Sources are keyed by schemaName, so a source whose name is already present replaces
			// the earlier one. The tag is added before the source is stored.
			Curiosity.getInstance().theSources[aSource.schemaName] = aSource;
			Curiosity.getInstance().save();
		}

		public static ICollection getNamedProviderIds()
		{
			return Curiosity.getInstance().namedProviders.Keys;
		}

		public static void addNamedProvider(string sourceId, string providerId)
		{
			InfoSourceSchema source = (InfoSourceSchema)Curiosity.getInstance().theSources[sourceId];
			// Both ids are looked up in Curiosity's tables. The casts assume the entry is an
			// InfoSourceSchema and the provider an IProvider.
			source.namedProvidersActivated.Add((IProvider)Curiosity.getInstance().namedProviders[providerId]);
			Curiosity.getInstance().save();
		}
	}
}
