/*
 * Parses indentation-based text into nested ArrayLists. ParseIndented turns each non-blank line
 * into a three-item entry of key, value and depth, after stripping a # comment and a leading dash,
 * and keeps depth-0 entries at the top level. Deeper entries go through InsertNested, which
 * compares depths down the chain of last entries and appends the new entry either as a sibling or
 * after a parent's own three items.
 */
using System;
using System.Collections;

namespace tortatix
{
	public class IndentParser
	{
		public static ArrayList ParseIndented(string source)
		{
			ArrayList result = new ArrayList();
			string[] lines = source.Replace("\r", "").Split(new char[]
			{
				'\n'
			});
			int i = 0;
			while (i < lines.Length)
			{
				string rawLine = lines[i];
				string line = rawLine;
				// Everything from the first # is dropped, including a # inside a value.
				int commentIndex = line.IndexOf('#');
				if (commentIndex >= 0)
				{
					line = line.Substring(0, commentIndex);
				}
				if (line.Trim().Length != 0)
				{
					if (line.TrimStart(new char[0]).IndexOf("-") == 0)
					{
						// Removes only the dash and keeps the space after it, so "  - a: 1"
						// becomes "   a: 1" with depth 3, one deeper than the dash.
						line = line.Substring(0, line.IndexOf("-")) + line.TrimStart(new char[0]).Substring(1, line.TrimStart(new char[0]).Length - 1);
					}
					int depth = line.Length - line.TrimStart(new char[0]).Length;
					line = line.Trim();
					string key = "";
					string value = line;
					// Splits at the first colon only when it is not the first character; the value
					// keeps its leading space, so "a: 1" gives key "a" and value " 1".
					if (line.IndexOf(":") > 0)
					{
						int colonIndex = line.IndexOf(":");
						key = line.Substring(0, colonIndex);
						value = line.Substring(colonIndex + 1, line.Length - colonIndex - 1);
					}
					ArrayList entry = new ArrayList();
					entry.Add(new KeyValueEntry("#key", key));
					entry.Add(new KeyValueEntry("#value", value));
					entry.Add(new DepthEntry("#deep", depth));
					if (depth == 0)
					{
						result.Add(entry);
					}
					else if (depth > 0)
					{
						IndentParser.InsertNested(ref result, ref entry);
					}
				}
				i++;
			}
			return result;
		}

		/// <summary>
		/// Trace: a at depth 0, then b and c at 2, then d at 4. b finds a with no children and is
		/// appended to it; c matches b's depth and joins it inside a; d is deeper than c, so the
		/// call recurses into c.
		/// </summary>
		private static void InsertNested(ref ArrayList parent, ref ArrayList entry)
		{
			int entryDepth = ((DepthEntry)entry[2]).Value;
			int parentDepth = 0;
			if (parent.Count > 2 && parent[2].GetType().ToString().IndexOf("DepthEntry") > 0)
			{
				parentDepth = ((DepthEntry)parent[2]).Value;
			}
			// An entry not deeper than this parent is discarded; the top-level list reports depth
			// 0 here because its item 2 is an entry, not a depth.
			if (parentDepth >= entryDepth)
			{
				return;
			}
			// A parent without entries yet, or an entry without children yet (its last item is
			// its depth), takes the entry as its first child.
			if (parent.Count == 0 || parent[parent.Count - 1].GetType().ToString().IndexOf("ArrayList") < 0)
			{
				parent.Add(entry);
				return;
			}
			if (parent.Count <= 0)
			{
				return;
			}
			ArrayList last = (ArrayList)parent[parent.Count - 1];
			int lastDepth = 0;
			string lastKey = "";
			if (last.Count > 2)
			{
				if (last[0].GetType().ToString().IndexOf("KeyValueEntry") > 0)
				{
					lastKey = ((KeyValueEntry)last[0]).Value;
				}
				if (last[2].GetType().ToString().IndexOf("DepthEntry") > 0)
				{
					lastDepth = ((DepthEntry)last[2]).Value;
				}
			}
			if (lastDepth == entryDepth)
			{
				parent.Add(entry);
				return;
			}
			if (lastDepth < entryDepth)
			{
				if (last.Count == 0)
				{
					last.Add(entry);
					parent.Add(new ChildGroup(lastKey, last));
					return;
				}
				// child is the last entry already nested under last, if there is one.
				ArrayList child = last[last.Count - 1] as ArrayList;
				if (child != null)
				{
					int childDepth = 0;
					if (child.Count > 2)
					{
						if (child[2].GetType().ToString().IndexOf("DepthEntry") > 0)
						{
							childDepth = ((DepthEntry)child[2]).Value;
						}
					}
					if (childDepth == entryDepth)
					{
						last.Add(entry);
						return;
					}
					if (childDepth < entryDepth)
					{
						IndentParser.InsertNested(ref child, ref entry);
						return;
					}
					if (childDepth > entryDepth)
					{
						last.Add(entry);
						return;
					}
				}
				else
				{
					last.Add(entry);
				}
				return;
			}
			if (lastDepth > entryDepth)
			{
				parent.Add(entry);
				return;
			}
		}
	}
}
