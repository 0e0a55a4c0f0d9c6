/*
 * Pairs a string key with an ArrayList, keeping the caller's list by reference.
 */
using System.Collections;

namespace tortatix
{
	public class ChildGroup
	{
		public ChildGroup(string _key, ArrayList _value)
		{
			this.Key = _key;
			this.Values = _value;
		}

		public ArrayList Values;

		public string Key;
	}
}
