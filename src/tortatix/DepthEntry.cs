/*
 * Pairs a string key with an int value in public fields.
 */
namespace tortatix
{
	public class DepthEntry
	{
		public DepthEntry(string _key, int _value)
		{
			this.Key = _key;
			this.Value = _value;
		}

		public int Value;

		public string Key;
	}
}
