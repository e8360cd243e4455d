using System.Collections.Specialized;

using com.ixteRio.utils;

namespace com.ixteRio.ant
{
	/// <summary>
	/// Posts a login form before a source's pages are fetched; the password is stored as
	/// "Curiosity.exe --encode" prints it.
	/// </summary>
	public class Authenticator
	{
		public string url = "";
		public string user = "";
		public string password = "";
		public string userField = "user";
		public string passwordField = "password";

		public void login(WebAgent anAgent)
		{
			NameValueCollection form = new NameValueCollection();
			form[userField] = user;
			form[passwordField] = PasswordEncoder.decode(password);
			anAgent.send(url, form);
		}
	}
}
