/*
 * Describes one request; fetch sends it through a WebAgent.
 */
using System.Collections.Specialized;

namespace com.ixteRio.ant
{
	public enum WebPointTypes { MethodGet, MethodPost }

	/// <summary>
	/// A page reached by a GET or a POST with parameters.
	/// </summary>
	public class WebPoint
	{
		public string url = "";
		public WebPointTypes method = WebPointTypes.MethodGet;
		public NameValueCollection parameters = new NameValueCollection();

		public WebPointTypes pointType()
		{
			return method;
		}

		public string getUrl()
		{
			return url;
		}

		public string fetch(WebAgent anAgent)
		{
			// The form body is sent even with no parameters.
			if (method == WebPointTypes.MethodPost)
				return anAgent.send(url, parameters);
			// Parameters join with "&" after an existing query: "a?x=1" with p=2 gives
			// "a?x=1&p=2".
			return anAgent.get(parameters.Count == 0 ? url : url + (url.Contains("?") ? "&" : "?") + WebAgent.encode(parameters));
		}
	}
}
