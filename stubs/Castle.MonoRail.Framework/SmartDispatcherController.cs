// Stand-in for the MonoRail web framework (no registry serves it): the controller base class.
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Web;

namespace Castle.MonoRail.Framework
{
	public class EngineContext
	{
		/// <summary>The path the application is served under, "" at the server's root.</summary>
		public string ApplicationPath = "";
	}

	/// <summary>
	/// A controller whose public methods are actions, their parameters bound by name from the query
	/// and the form.
	/// </summary>
	public class SmartDispatcherController
	{
		public HttpListenerContext HttpContext;
		public EngineContext Context = new EngineContext();
		public IDictionary PropertyBag = new Hashtable();
		public NameValueCollection Params = new NameValueCollection();
		/// <summary>Where the response redirects to, when an action asked for it.</summary>
		public string redirectUrl = null;
		public string controllerName = "";

		public void RedirectToAction(string action, IDictionary parameters)
		{
			NameValueCollection query = HttpUtility.ParseQueryString("");
			foreach (DictionaryEntry parameter in parameters)
				query[(string)parameter.Key] = (string)parameter.Value;
			redirectUrl = Context.ApplicationPath + "/" + controllerName + "/" + action + ".rails?" + query;
		}
	}
}
