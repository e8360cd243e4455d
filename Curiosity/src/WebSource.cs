using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

using HtmlAgilityPack;

using com.ixteRio.ant;
using com.ixteRio.sources;

namespace com.ixteRio
{
	/// <summary>
	/// A source read from web pages: its URL (or web point), after the authenticator's login, and
	/// the pages its next steps lead to.
	/// </summary>
	public class WebSource : InfoSourceSchema
	{
		public string urlSource = "";
		public string contentType = SourceContentType.HTML;
		public WebPoint webPoint = null;
		public Authenticator authenticator = null;
		/// <summary>
		/// With it, the common leading steps of the slots' xpaths select one node an item.
		/// </summary>
		public bool mayUseSlotPrefix = false;
		/// <summary>
		/// Slots by name, in their order.
		/// </summary>
		public OrderedDictionary slots = new OrderedDictionary();
		public List<InfoSlot> nextSteps = new List<InfoSlot>();

		public WebSource(CuriosityOptions options) : base(options)
		{
		}

		public void addSlot(InfoSlot aSlot)
		{
			slots[aSlot.slotName] = aSlot;
		}

		public List<InfoSlot> getAllNextsteps()
		{
			return extraction.nextSteps;
		}

		public InfoSlot getFirstNextstep()
		{
			return getAllNextsteps().FirstOrDefault();
		}

		/// <summary>
		/// The source whose slots, next steps, slot prefix and content type read the pages.
		/// </summary>
		protected virtual WebSource extraction
		{
			get { return this; }
		}

		public override InfoSlot[] itemSlots()
		{
			return extraction.slots.Values.Cast<InfoSlot>().ToArray();
		}

		public static XPathNavigator parse(string aPage, string aContentType)
		{
			if (SourceContentType.XML.Equals(aContentType))
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(aPage);
				return document.CreateNavigator();
			}
			HtmlDocument page = new HtmlDocument();
			page.LoadHtml(aPage);
			return page.CreateNavigator();
		}

		public override List<string[]> readItems()
		{
			WebAgent agent = new WebAgent();
			if (authenticator != null)
				authenticator.login(agent);
			List<string[]> items = new List<string[]>();
			string url = webPoint != null ? webPoint.getUrl() : urlSource;
			HashSet<string> visited = new HashSet<string> { url };
			Queue<string> toFollow = new Queue<string>();
			string page = webPoint != null ? webPoint.fetch(agent) : agent.get(url);
			while (page != null)
			{
				XPathNavigator document = parse(page, extraction.contentType);
				items.AddRange(extract(document));
				foreach (InfoSlot nextStep in getAllNextsteps())
					foreach (XPathNavigator node in document.Select(nextStep.xpath))
					{
						string next = new Uri(new Uri(url), valueOf(node, nextStep.attribute.Length > 0 ? nextStep.attribute : node.NodeType == XPathNodeType.Element ? "href" : "", nextStep.regexp)).AbsoluteUri;
						if (visited.Add(next))
							toFollow.Enqueue(next);
					}
				page = null;
				if (toFollow.Count > 0)
					page = agent.get(url = toFollow.Dequeue());
			}
			return items;
		}

		/// <summary>
		/// With the slot prefix, one item a pivot node and each slot read inside it; else the n-th
		/// value of every slot makes item n.
		/// </summary>
		private List<string[]> extract(XPathNavigator aDocument)
		{
			InfoSlot[] theSlots = itemSlots();
			List<string[]> items = new List<string[]>();
			string[][] steps = theSlots.Select(s => splitSteps(s.xpath)).ToArray();
			int prefix = 0;
			if (extraction.mayUseSlotPrefix && theSlots.Length > 0)
				while (prefix < steps.Min(s => s.Length) && steps.All(s => s[prefix] == steps[0][prefix]))
					prefix++;
			if (prefix > 0 && steps[0].Take(prefix).All(t => t.Length == 0))
				prefix = 0;
			if (prefix > 0)
			{
				foreach (XPathNavigator pivot in aDocument.Select(string.Join("/", steps[0].Take(prefix))))
					items.Add(theSlots.Select((s, i) => first(pivot.Select(relative(steps[i], prefix)), s)).ToArray());
				return items;
			}
			List<string>[] values = theSlots.Select(s => aDocument.Select(s.xpath).Cast<XPathNavigator>().Select(n => valueOf(n, s.getAttributes()[0], s.regexp)).ToList()).ToArray();
			for (int i = 0; i < values.Max(v => (int?)v.Count); i++)
				items.Add(values.Select(v => i < v.Count ? v[i] : "").ToArray());
			return items;
		}

		private static string relative(string[] someSteps, int aPrefix)
		{
			return someSteps.Length == aPrefix ? "." : "./" + string.Join("/", someSteps.Skip(aPrefix));
		}

		private static string first(XPathNodeIterator someNodes, InfoSlot aSlot)
		{
			return someNodes.MoveNext() ? valueOf(someNodes.Current, aSlot.getAttributes()[0], aSlot.regexp) : "";
		}

		/// <summary>
		/// The steps of a path, split at the slashes outside predicates.
		/// </summary>
		private static string[] splitSteps(string anXPath)
		{
			List<string> result = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < anXPath.Length; i++)
			{
				depth += anXPath[i] == '[' ? 1 : anXPath[i] == ']' ? -1 : 0;
				if (anXPath[i] == '/' && depth == 0)
				{
					result.Add(anXPath.Substring(start, i - start));
					start = i + 1;
				}
			}
			result.Add(anXPath.Substring(start));
			return result.ToArray();
		}

		/// <summary>
		/// The node's text (":text" or empty), innerxml, outerxml or attribute, then the first group
		/// (or the match) of the regexp.
		/// </summary>
		public static string valueOf(XPathNavigator aNode, string anAttribute, Regex aRegexp)
		{
			HtmlNodeNavigator htmlNode = aNode as HtmlNodeNavigator;
			string value;
			if (anAttribute == "innerxml")
				value = htmlNode != null ? htmlNode.CurrentNode.InnerHtml : aNode.InnerXml;
			else if (anAttribute == "outerxml")
				value = htmlNode != null ? htmlNode.CurrentNode.OuterHtml : aNode.OuterXml;
			else
			{
				value = anAttribute.Length == 0 || anAttribute == ":text" ? aNode.Value : aNode.GetAttribute(anAttribute, "");
				if (htmlNode != null)
					value = HtmlEntity.DeEntitize(value);
			}
			value = value.Trim();
			if (aRegexp != null)
			{
				Match found = aRegexp.Match(value);
				value = !found.Success ? "" : found.Groups.Count > 1 ? found.Groups[1].Value : found.Value;
			}
			return value;
		}
	}
}
