// Stand-in for the JsonPath library's evaluator (JsonPathContext, JsonPathNode): selects nodes by paths
// such as "$.a.b", "data[0].id", "a['b'].c" or "a[*]" over Dictionary<string, object> / IList trees.
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace JsonPath
{
	public class JsonPathNode
	{
		public JsonPathNode(object value, string path)
		{
			Value = value;
			Path = path;
		}

		public object Value { get; private set; }
		public string Path { get; private set; }
	}

	public class JsonPathContext
	{
		public static readonly JsonPathContext Default = new JsonPathContext();

		/// <summary>
		/// Unlike the JsonPath library, this stub does not understand filters, script expressions,
		/// slices such as "[0:2]" or recursive descent: a slice or filter selects nothing, and ".."
		/// acts as a single dot.
		/// </summary>
		static readonly Regex s_Step = new Regex(@"\[\s*'([^']*)'\s*\]|\[\s*(\*|-?\d+)\s*\]|\.?([^.\[\]]+)");

		public JsonPathNode[] SelectNodes(object obj, string expr)
		{
			var nodes = new List<JsonPathNode> { new JsonPathNode(obj, "$") };
			string path = expr.Trim();
			if (path.StartsWith("$"))
			{
				path = path.Substring(1);
			}
			foreach (Match step in s_Step.Matches(path))
			{
				string name = step.Groups[1].Success ? step.Groups[1].Value : step.Groups[2].Success ? step.Groups[2].Value : step.Groups[3].Value;
				var next = new List<JsonPathNode>();
				foreach (var node in nodes)
				{
					Step(node, name, step.Groups[2].Success, next);
				}
				nodes = next;
			}
			return nodes.ToArray();
		}

		static void Step(JsonPathNode node, string name, bool indexer, List<JsonPathNode> next)
		{
			var dict = node.Value as IDictionary;
			var list = node.Value as IList;
			if (name == "*")
			{
				if (dict != null)
				{
					foreach (DictionaryEntry entry in dict)
					{
						next.Add(new JsonPathNode(entry.Value, node.Path + "['" + entry.Key + "']"));
					}
				}
				else if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						next.Add(new JsonPathNode(list[i], node.Path + "[" + i + "]"));
					}
				}
			}
			else if (dict != null && !indexer && dict.Contains(name))
			{
				next.Add(new JsonPathNode(dict[name], node.Path + "['" + name + "']"));
			}
			else if (list != null && int.TryParse(name, out int index))
			{
				if (index < 0)
				{
					index += list.Count;
				}
				if (index >= 0 && index < list.Count)
				{
					next.Add(new JsonPathNode(list[index], node.Path + "[" + index + "]"));
				}
			}
		}
	}
}
