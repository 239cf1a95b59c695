// Replacement for the third-party PreviewLabs.PlayerPrefs: a file-backed key/value store of ints and
// floats. Values live in memory, are read from <Application.persistentDataPath>/PlayerPrefs.txt at
// first use and written back by Flush. File format (our own): one "key:type:value" per line, type
// i (int) or f (float); '\' escapes ':', '\' and line breaks inside keys.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.txt";

		private static Dictionary<string, object> s_values;

		private static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath ?? string.Empty, FileName); }
		}

		/// <summary>The values, read from the file at first use.</summary>
		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
					s_values = Read(FilePath);
				return s_values;
			}
		}

		/// <summary>Drops the values held in memory (unflushed changes too); the next use reads the file again.</summary>
		public static void ForgetLoaded()
		{
			s_values = null;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0.0f)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		/// <summary>Writes every value to the file.</summary>
		public static void Flush()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string value = pair.Value is int
					? "i:" + ((int)pair.Value).ToString(CultureInfo.InvariantCulture)
					: "f:" + ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				text.Append(Escape(pair.Key)).Append(':').Append(value).Append('\n');
			}
			string path = FilePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllText(path, text.ToString());
		}

		private static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
				return values;
			foreach (string line in File.ReadAllLines(path))
			{
				List<string> f = Split(line);
				if (f.Count != 3)
					continue;	// not a line of ours: skipped
				int i;
				float x;
				if (f[1] == "i" && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					values[f[0]] = i;
				else if (f[1] == "f" && float.TryParse(f[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
					values[f[0]] = x;
			}
			return values;
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace(":", "\\:").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		/// <summary>Splits a line at its unescaped ':' and unescapes the fields.</summary>
		private static List<string> Split(string line)
		{
			List<string> fields = new List<string>();
			StringBuilder cur = new StringBuilder();
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '\\' && i + 1 < line.Length)
				{
					char n = line[++i];
					cur.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else if (c == ':')
				{
					fields.Add(cur.ToString());
					cur.Length = 0;
				}
				else
					cur.Append(c);
			}
			fields.Add(cur.ToString());
			return fields;
		}
	}
}
