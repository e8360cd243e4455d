// Stand-in for the MonoRail web framework (no registry serves it): renders the part of the
// NVelocity view syntax the views use: $name, $!name, $name.Property, #foreach($x in $list) … #end,
// #if($x) … #else … #end (true unless null or false, #if(!$x) the other way round).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Castle.MonoRail.Framework
{
	public class VelocityView
	{
		private static readonly Regex TOKEN = new Regex(
			@"#foreach\s*\(\s*\$(?<var>\w+)\s+in\s+\$(?<list>[\w.]+)\s*\)|#if\s*\(\s*(?<not>!?)\$(?<cond>[\w.]+)\s*\)|#else|#end|\$(?<quiet>!?)(?<ref>\w+(\.\w+)*)");

		public static string render(string aTemplate, IDictionary aContext)
		{
			StringBuilder output = new StringBuilder();
			List<Match> tokens = new List<Match>();
			foreach (Match token in TOKEN.Matches(aTemplate))
				tokens.Add(token);
			int next = 0, textFrom = 0;
			block(aTemplate, tokens, ref next, ref textFrom, new Dictionary<string, object>(), aContext, output, true);
			return output.ToString();
		}

		/// <summary>
		/// Renders (or, with emit false, skips) up to the #else or #end that closes the block, and
		/// says which one it was.
		/// </summary>
		private static string block(string aTemplate, List<Match> tokens, ref int next, ref int textFrom,
			Dictionary<string, object> locals, IDictionary aContext, StringBuilder output, bool emit)
		{
			while (next < tokens.Count)
			{
				Match token = tokens[next++];
				if (emit)
					output.Append(aTemplate, textFrom, token.Index - textFrom);
				textFrom = token.Index + token.Length;
				if (token.Value == "#end" || token.Value == "#else")
					return token.Value;
				if (token.Groups["ref"].Success)
				{
					object value = resolve(token.Groups["ref"].Value, locals, aContext);
					if (emit)
						output.Append(value != null ? value.ToString() : token.Groups["quiet"].Value == "!" ? "" : token.Value);
				}
				else if (token.Groups["list"].Success)
				{
					IEnumerable items = (emit ? resolve(token.Groups["list"].Value, locals, aContext) : null) as IEnumerable;
					int bodyStart = next;
					bool any = false;
					if (items != null)
						foreach (object item in items)
						{
							next = bodyStart;
							textFrom = token.Index + token.Length;
							locals[token.Groups["var"].Value] = item;
							block(aTemplate, tokens, ref next, ref textFrom, locals, aContext, output, true);
							any = true;
						}
					if (!any)
						block(aTemplate, tokens, ref next, ref textFrom, locals, aContext, output, false);
				}
				else
				{
					object value = emit ? resolve(token.Groups["cond"].Value, locals, aContext) : null;
					bool holds = emit && (value != null && !false.Equals(value)) != (token.Groups["not"].Value == "!");
					if (block(aTemplate, tokens, ref next, ref textFrom, locals, aContext, output, holds) == "#else")
						block(aTemplate, tokens, ref next, ref textFrom, locals, aContext, output, emit && !holds);
				}
			}
			if (emit)
				output.Append(aTemplate, textFrom, aTemplate.Length - textFrom);
			textFrom = aTemplate.Length;
			return null;
		}

		/// <summary>
		/// A name, then public properties or fields; null where any step is missing.
		/// </summary>
		private static object resolve(string aReference, Dictionary<string, object> locals, IDictionary aContext)
		{
			string[] names = aReference.Split('.');
			object value = locals.ContainsKey(names[0]) ? locals[names[0]] : aContext[names[0]];
			for (int i = 1; i < names.Length && value != null; i++)
			{
				PropertyInfo property = value.GetType().GetProperty(names[i]);
				FieldInfo field = value.GetType().GetField(names[i]);
				value = property != null ? property.GetValue(value, null) : field != null ? field.GetValue(value) : null;
			}
			return value;
		}
	}
}
