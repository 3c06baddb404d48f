// Stand-in for the MBS library's cmlData key/value record.
using System.Collections.Generic;
using System.Text.Json;

namespace MBS
{
	public class cmlData
	{
		private readonly List<string> keys = new List<string>();
		private readonly Dictionary<string, string> values = new Dictionary<string, string>();

		private cmlData()
		{
		}

		public cmlData(int id)
		{
			Seti("id", id);
		}

		public List<string> defined { get { return keys; } }

		public string[] Keys { get { return keys.ToArray(); } }

		public void Set(string key, string value)
		{
			if (!values.ContainsKey(key))
				keys.Add(key);
			values[key] = value ?? string.Empty;
		}

		public void Seti(string key, int value)
		{
			Set(key, value.ToString());
		}

		public string String(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public int Int(string key)
		{
			int value;
			return int.TryParse(String(key), out value) ? value : 0;
		}

		public bool Remove(string key)
		{
			keys.Remove(key);
			return values.Remove(key);
		}

		public string ToText()
		{
			var ordered = new Dictionary<string, string>();
			foreach (string key in keys)
				ordered[key] = values[key];
			return JsonSerializer.Serialize(ordered);
		}

		public static cmlData FromText(string text)
		{
			var data = new cmlData();
			if (string.IsNullOrEmpty(text))
				return data;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(text))
				data.Set(pair.Key, pair.Value);
			return data;
		}
	}
}
