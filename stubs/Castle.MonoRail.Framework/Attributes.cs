// Stand-in for the MonoRail web framework (no registry serves it): the attributes a controller uses.
using System;

namespace Castle.MonoRail.Framework
{
	/// <summary>The layout (Views/layouts/name.vm) an action's view is rendered into.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class LayoutAttribute : Attribute
	{
		public readonly string name;
		public LayoutAttribute(string name) { this.name = name; }
	}

	/// <summary>The view (Views/rescues/name.vm) shown when an action throws.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RescueAttribute : Attribute
	{
		public readonly string name;
		public RescueAttribute(string name) { this.name = name; }
	}

	/// <summary>Fills the parameter's properties from the fields named prefix.property.</summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public class DataBindAttribute : Attribute
	{
		public readonly string prefix;
		public DataBindAttribute(string prefix) { this.prefix = prefix; }
	}
}
