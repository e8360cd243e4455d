// Stand-in for the MonoRail web framework (no registry serves it): hands a request
// <app>/<Controller>/<action>.rails to the controller found by its name among the assemblies of
// the program's folder, binds the action's parameters, renders its view into its layout, the
// Rescue view on an exception, or answers RedirectToAction with an HTTP redirect.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;

namespace Castle.MonoRail.Framework
{
	public class RailsDispatcher
	{
		private string viewsDir;
		private Dictionary<string, Type> controllers = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		public RailsDispatcher(string programDir)
		{
			viewsDir = Path.Combine(programDir, "Views");
			foreach (string file in Directory.GetFiles(programDir, "*.dll").Concat(Directory.GetFiles(programDir, "*.exe")))
			{
				try
				{
					foreach (Type type in Assembly.LoadFrom(file).GetTypes())
						if (type.IsSubclassOf(typeof(SmartDispatcherController)) && type.Name.EndsWith("Controller"))
							controllers[type.Name.Substring(0, type.Name.Length - "Controller".Length)] = type;
				}
				catch (Exception)
				{
					// not an assembly of controllers
				}
			}
		}

		public void process(HttpListenerContext aContext)
		{
			HttpListenerResponse response = aContext.Response;
			string[] path = aContext.Request.Url.AbsolutePath.Trim('/').Split('/');
			Type type;
			if (path.Length < 2 || !path[path.Length - 1].EndsWith(".rails") || !controllers.TryGetValue(path[path.Length - 2], out type))
			{
				write(response, 404, "Not found: " + aContext.Request.Url.AbsolutePath);
				return;
			}
			string action = path[path.Length - 1].Substring(0, path[path.Length - 1].Length - ".rails".Length);
			SmartDispatcherController controller = (SmartDispatcherController)Activator.CreateInstance(type);
			controller.HttpContext = aContext;
			controller.controllerName = path[path.Length - 2];
			controller.Params.Add(aContext.Request.QueryString);
			if (aContext.Request.HasEntityBody)
				using (StreamReader body = new StreamReader(aContext.Request.InputStream))
					controller.Params.Add(HttpUtility.ParseQueryString(body.ReadToEnd()));
			string page;
			try
			{
				MethodInfo method = type.GetMethod(action, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (method == null)
					throw new MissingMethodException(type.Name, action);
				method.Invoke(controller, method.GetParameters().Select(p => bind(p, controller)).ToArray());
				if (controller.redirectUrl != null)
				{
					response.Redirect(controller.redirectUrl);
					response.Close();
					return;
				}
				page = view(controller.controllerName + "/" + method.Name, controller);
			}
			catch (Exception exc)
			{
				controller.PropertyBag["exception"] = exc is TargetInvocationException ? exc.InnerException : exc;
				RescueAttribute rescue = (RescueAttribute)type.GetCustomAttributes(typeof(RescueAttribute), true).FirstOrDefault();
				// Without a Rescue attribute this stub still renders rescues/generalerror;
				// MonoRail renders a rescue view only for a declared Rescue.
				page = view("rescues/" + (rescue != null ? rescue.name : "generalerror"), controller);
			}
			write(response, 200, page);
		}

		private string view(string aView, SmartDispatcherController aController)
		{
			string content = VelocityView.render(File.ReadAllText(Path.Combine(viewsDir, aView + ".vm")), aController.PropertyBag);
			LayoutAttribute layout = (LayoutAttribute)aController.GetType().GetCustomAttributes(typeof(LayoutAttribute), true).FirstOrDefault();
			if (layout == null)
				return content;
			aController.PropertyBag["childContent"] = content;
			return VelocityView.render(File.ReadAllText(Path.Combine(viewsDir, "layouts", layout.name + ".vm")), aController.PropertyBag);
		}

		/// <summary>
		/// A [DataBind(prefix)] parameter from the fields prefix.property, any other by its name.
		/// </summary>
		private static object bind(ParameterInfo aParameter, SmartDispatcherController aController)
		{
			DataBindAttribute dataBind = (DataBindAttribute)aParameter.GetCustomAttributes(typeof(DataBindAttribute), false).FirstOrDefault();
			if (dataBind == null)
				return convert(aController.Params[aParameter.Name], aParameter.ParameterType);
			object bound = Activator.CreateInstance(aParameter.ParameterType);
			foreach (PropertyInfo property in aParameter.ParameterType.GetProperties())
				if (property.CanWrite && aController.Params[dataBind.prefix + "." + property.Name] != null)
					property.SetValue(bound, convert(aController.Params[dataBind.prefix + "." + property.Name], property.PropertyType), null);
			return bound;
		}

		private static object convert(string aValue, Type aType)
		{
			if (aType == typeof(bool))
				return aValue != null && aValue.Split(',').Any(v => v.Trim().ToLower() == "true");
			if (aValue == null)
				return aType.IsValueType ? Activator.CreateInstance(aType) : null;
			return Convert.ChangeType(aValue, aType);
		}

		private static void write(HttpListenerResponse aResponse, int aStatus, string aPage)
		{
			byte[] body = Encoding.UTF8.GetBytes(aPage);
			aResponse.StatusCode = aStatus;
			aResponse.ContentType = "text/html; charset=utf-8";
			aResponse.ContentLength64 = body.Length;
			aResponse.OutputStream.Write(body, 0, body.Length);
			aResponse.Close();
		}
	}
}
