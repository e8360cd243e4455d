/*
 * Runs one source outside the batch. It builds an empty Root/InfoSet buffer, lets the source's
 * broker fill it against the history, and runs the actions only when the broker returns true and
 * providing is not turned off.
 */
using System;
using System.Xml;

using com.ixteRio.utils.logging;

namespace com.ixteRio.run
{
	/// <summary>
	/// Runs one source now as the batch run does: broker, actions, history saved, report.
	/// </summary>
	public class Runner
	{
		private static Logger log = LogManager.GetLogger(typeof(Runner).FullName);
		private static Runner theRunner = new Runner();

		public static Runner getInstance()
		{
			return theRunner;
		}

		public void run(string sourceId)
		{
			Curiosity curiosity = Curiosity.getInstance();
			InfoSourceSchema schema = (InfoSourceSchema)curiosity.theSources[sourceId];
			XmlDocument buffer = new XmlDocument();
			XmlElement infoSet = (XmlElement)buffer.AppendChild(buffer.CreateElement("Root")).AppendChild(buffer.CreateElement("InfoSet"));
			if (schema.getBroker(curiosity.theHistory).brokeInfo(infoSet) && !Curiosity.doNotProvide)
			{
				// A failing action is logged and not rethrown, so the history is still saved and
				// the report still made.
				try
				{
					schema.doActions(buffer);
				}
				catch (Exception ex)
				{
					log.Error("****>> Unable to do actions for source '" + schema.schemaName + "'. Root cause:\n" + ex);
				}
			}
			Curiosity.saveHistory(curiosity.theHistory);
			curiosity.theReportCollector.doReport();
		}
	}
}
