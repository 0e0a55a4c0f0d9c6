namespace tortatix
{
	/// <summary>
	/// Pairs a string key with a string value; both fields stay writable.
	/// </summary>
	public class KeyValueEntry
	{
		public KeyValueEntry(string _key, string _value)
		{
			this.Key = _key;
			this.Value = _value;
		}

		public string Value;

		public string Key;
	}
}
