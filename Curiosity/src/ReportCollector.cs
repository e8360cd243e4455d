/*
 * Counts four numbers per source name, in order of first report: items read, new or changed ones,
 * failures, mails sent. doReport logs one line for each source.
 */
using System.Collections.Specialized;

using com.ixteRio.utils.logging;

namespace com.ixteRio
{
	/// <summary>
	/// Each source's outcome in the run: items, new ones, failures, mails sent.
	/// </summary>
	public class ReportCollector
	{
		private static Logger log = LogManager.GetLogger(typeof(ReportCollector).FullName);

		private OrderedDictionary outcomes = new OrderedDictionary();

		private int[] outcomeOf(InfoSourceSchema aSource)
		{
			// Keyed by schemaName, so two sources with one name share one array.
			if (!outcomes.Contains(aSource.schemaName))
				outcomes[aSource.schemaName] = new int[4];
			return (int[])outcomes[aSource.schemaName];
		}

		public void items(InfoSourceSchema aSource, int count, int fresh)
		{
			outcomeOf(aSource)[0] += count;
			outcomeOf(aSource)[1] += fresh;
		}

		public void failed(InfoSourceSchema aSource)
		{
			outcomeOf(aSource)[2]++;
		}

		public void mailSent(InfoSourceSchema aSource)
		{
			outcomeOf(aSource)[3]++;
		}

		public void doReport()
		{
			log.Info("Report: " + outcomes.Count + " source(s) run.");
			foreach (string name in outcomes.Keys)
			{
				int[] outcome = (int[])outcomes[name];
				log.Info("  " + name + ": " + outcome[0] + " item(s), " + outcome[1] + " new, " + outcome[2] + " failure(s), " + outcome[3] + " mail(s) sent.");
			}
		}
	}
}
