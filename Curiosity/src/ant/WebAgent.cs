using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

using com.ixteRio.utils;

namespace com.ixteRio.ant
{
	/// <summary>
	/// Fetches pages (http://, https://, file://) and keeps the cookies a login sets.
	/// </summary>
	public class WebAgent
	{
		private CookieContainer cookies = new CookieContainer();

		public string get(string url)
		{
			return send(url, null);
		}

		/// <summary>
		/// Posts the form data when there is some, else gets the page.
		/// </summary>
		public string send(string url, NameValueCollection formData)
		{
			WebRequest request = WebRequest.Create(url);
			HttpWebRequest httpRequest = request as HttpWebRequest;
			if (httpRequest != null)
				httpRequest.CookieContainer = cookies;
			if (formData != null)
			{
				byte[] body = Encoding.UTF8.GetBytes(encode(formData));
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				using (System.IO.Stream output = request.GetRequestStream())
					output.Write(body, 0, body.Length);
			}
			using (WebResponse response = request.GetResponse())
				return FileUtilities.getInstance().readStream(response.GetResponseStream());
		}

		public static string encode(NameValueCollection parameters)
		{
			StringBuilder result = new StringBuilder();
			foreach (string name in parameters.AllKeys)
				result.Append(result.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(name)).Append("=").Append(Uri.EscapeDataString(parameters[name]));
			return result.ToString();
		}
	}
}
