/*
 * Turns a source's new items into an HTML report with an XSL transform, sends it by SMTP to a
 * comma- or semicolon-separated list, then tells the report collector. The constructor keeps an
 * xsl only when the provider's own element has one, and toConfig writes it back on the same rule,
 * so an xsl taken from the template stays in the template.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Xml;
using System.Xml.Xsl;

using com.ixteRio.utils;
using com.ixteRio.utils.logging;

namespace com.ixteRio.providers
{
	/// <summary>
	/// Transforms the document with its xsl into a report and mails it to its recipients through
	/// the SMTP server of the options. The template providerMailJustChanged gives an xsl that
	/// only alerts.
	/// </summary>
	public class InfoProviderMail : InfoProvider
	{
		private static Logger log = LogManager.GetLogger(typeof(InfoProviderMail).FullName);

		public string xsl;
		public string recipients;

		public InfoProviderMail(XmlElement aConfig) : base(aConfig)
		{
			// An xsl found only in the template is stored as "". toConfig then leaves it out of
			// the provider's element, and act still falls back to configValue.
			xsl = tagIsFromTemplate("xsl", aConfig) ? "" : configValue("xsl") ?? "";
			recipients = configValue("recipients") ?? "";
		}

		public override XmlElement toConfig(XmlDocument aDocument)
		{
			XmlElement config = aDocument.CreateElement("provider");
			if (providerName.Length > 0)
				config.SetAttribute("name", providerName);
			config.SetAttribute("template", providerTagTemplate);
			// originalConfig becomes the new, still empty element before the checks below. From
			// here configValue("xsl") sees only the template, so an xsl equal to the template's is
			// not written.
			originalConfig = config;
			XmlUtilities.getInstance().setValue(config, "recipients", recipients);
			if (xsl.Length > 0 && !xsl.Equals(configValue("xsl")))
				XmlUtilities.getInstance().setValue(config, "xsl", xsl);
			if (disabled)
				XmlUtilities.getInstance().setValue(config, "disabled", "true");
			return config;
		}

		public override void act(XmlDocument aDocument, InfoSourceSchema aSource, string anXslOverride)
		{
			XslCompiledTransform transform = new XslCompiledTransform();
			// The path is resolved against baseDir. A source override wins, then the provider's
			// own xsl, then the template's.
			transform.Load(Path.Combine(aSource.theOptions.baseDir, anXslOverride ?? (xsl.Length > 0 ? xsl : configValue("xsl"))));
			StringWriter report = new StringWriter();
			transform.Transform(aDocument, null, report);

			MailMessage message = new MailMessage();
			message.From = new MailAddress(aSource.theOptions.mailFrom);
			// Empty pieces, such as those left by a trailing or doubled separator, are dropped.
			foreach (string recipient in recipients.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
				message.To.Add(recipient.Trim());
			message.Subject = Curiosity.appName + ": " + aSource.label;
			message.Body = report.ToString();
			message.IsBodyHtml = true;
			new SmtpClient(aSource.theOptions.smtpHost, aSource.theOptions.smtpPort).Send(message);
			log.Info("Mail sent for source '" + aSource.schemaName + "' to " + recipients);
			Curiosity.getInstance().theReportCollector.mailSent(aSource);
		}
	}
}
