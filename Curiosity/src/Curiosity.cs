using System.Collections;
using System.Collections.Specialized;
using System.IO;

using com.ixteRio.utils;
using com.ixteRio.utils.logging;

namespace com.ixteRio
{
	/// <summary>
	/// The sources, named providers and options of Curiosity.xml in the program's folder, the
	/// history and the run's report.
	/// </summary>
	public class Curiosity
	{
		private static Logger log = LogManager.GetLogger(typeof(Curiosity).FullName);

		public static string appName = "Curiosity";
		public static string version = "2.0";
		public static bool doNotSaveHistory = false;
		public static bool doNotProvide = false;
		public static bool checkUpToDate = true;
		public static bool test = false;
		public static string testActiveSource = null;

		private static Curiosity theInstance = null;

		public string configFile;
		public CuriosityOptions theOptions = new CuriosityOptions();
		/// <summary>
		/// Sources and named providers by name, in the order of the file.
		/// </summary>
		public OrderedDictionary theSources = new OrderedDictionary();
		public OrderedDictionary namedProviders = new OrderedDictionary();
		/// <summary>
		/// The providerTemplates element as it was read; it is written back as it is.
		/// </summary>
		public System.Xml.XmlElement providerTemplates = null;
		public History theHistory;
		public ReportCollector theReportCollector = new ReportCollector();

		public static Curiosity getInstance()
		{
			lock (typeof(Curiosity))
			{
				if (theInstance == null)
					theInstance = new Curiosity(Path.Combine(ApplicationInfo.rootDir, "Curiosity.xml"));
			}
			return theInstance;
		}

		public Curiosity(string aConfigFile)
		{
			configFile = aConfigFile;
			CuriosityXml.read(this);
			theHistory = new History(Path.Combine(theOptions.baseDir, "history.xml"));
		}

		public int sourcesCount
		{
			get { return theSources.Count; }
		}

		/// <summary>
		/// Writes the sources back to Curiosity.xml.
		/// </summary>
		public void save()
		{
			CuriosityXml.write(this);
		}

		public static void saveHistory(History aHistory)
		{
			if (!doNotSaveHistory)
				aHistory.save();
		}

		public void reset(InfoSourceSchema aSource)
		{
			theHistory.forget(aSource.schemaName);
		}

		/// <summary>
		/// Removes the logs that the file targets archived.
		/// </summary>
		public void cleanArchives()
		{
			DirectoryInfo archives = new DirectoryInfo(Path.Combine(ApplicationInfo.rootDir, "archivedLogs"));
			if (archives.Exists)
				archives.Delete(true);
			log.Info("Archived logs removed from '" + archives.FullName + "'.");
		}

		public ArrayList findClonedWebSources(WebSource aCloner)
		{
			ArrayList result = new ArrayList();
			foreach (InfoSourceSchema source in theSources.Values)
				if (source is ClonedWebSource && ((ClonedWebSource)source).theCloner == aCloner)
					result.Add(source);
			return result;
		}

		public void deleteSources(ArrayList someSources, bool saveNow)
		{
			foreach (object key in new ArrayList(theSources.Keys))
				if (someSources.Contains(theSources[key]))
					theSources.Remove(key);
			if (saveNow)
				save();
		}
	}
}
