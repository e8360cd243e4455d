using System.Net;

using Castle.MonoRail.Framework;

using com.ixteRio.utils;
using com.ixteRio.utils.logging;

namespace com.ixteRio.server
{
	/// <summary>
	/// Curiosity's web server: listens on the address of Curiosity.xml's options and hands each
	/// &lt;app&gt;/&lt;Controller&gt;/&lt;action&gt;.rails request to the controllers of the
	/// program's folder, until the process ends.
	/// </summary>
	public class CuriosityServer
	{
		private static Logger log = LogManager.GetLogger(typeof(CuriosityServer).FullName);

		public void run()
		{
			CuriosityOptions options = Curiosity.getInstance().theOptions;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://" + options.serverHost + ":" + options.serverPort + "/");
			RailsDispatcher dispatcher = new RailsDispatcher(ApplicationInfo.rootDir);
			listener.Start();
			log.Info("Curiosity web server listening on http://" + options.serverHost + ":" + options.serverPort + "/");
			while (true)
			{
				HttpListenerContext request = listener.GetContext();
				log.Debug("Request: " + request.Request.Url);
				dispatcher.process(request);
			}
		}
	}
}
