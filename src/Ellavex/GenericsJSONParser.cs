/*
 * Converts between JSON text and plain .NET values with a recursive-descent reader that moves one
 * shared index through the string and clears a shared ok flag on any error. JsonDecode parses a
 * single value and keeps it only if ok is still set and nothing but whitespace follows; otherwise
 * it returns null. JsonEncode writes dictionaries, enumerables, numbers and strings back as
 * compact JSON with escaped strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Ellavex
{
	/// <summary>
	/// JSON to Dictionary&lt;string,object&gt;, List&lt;object&gt;, double, string, bool or null,
	/// and back. Bad input decodes to null.
	/// </summary>
	public static class GenericsJSONParser
	{
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			int index = 0;
			bool ok = true;
			object value = parseValue(json, ref index, ref ok);
			skipSpace(json, ref index);
			// Trailing text fails the whole decode, so "1 2" returns null, as does input whose
			// parse stopped partway with a partial value.
			return ok && index == json.Length ? value : null;
		}

		public static string JsonEncode(object value)
		{
			StringBuilder builder = new StringBuilder();
			encode(value, builder);
			return builder.ToString();
		}

		private static void skipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
		}

		private static object parseValue(string s, ref int i, ref bool ok)
		{
			skipSpace(s, ref i);
			if (i >= s.Length) { ok = false; return null; }
			char c = s[i];
			if (c == '{') {
				Dictionary<string, object> table = new Dictionary<string, object>();
				i++;
				skipSpace(s, ref i);
				// An empty object is handled first, so the loop begins by requiring a quoted key.
				if (i < s.Length && s[i] == '}') { i++; return table; }
				while (ok) {
					skipSpace(s, ref i);
					if (i >= s.Length || s[i] != '"') { ok = false; break; }
					string key = parseString(s, ref i, ref ok);
					skipSpace(s, ref i);
					if (i >= s.Length || s[i] != ':') { ok = false; break; }
					i++;
					// A duplicate key keeps the last value.
					table[key] = parseValue(s, ref i, ref ok);
					skipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					if (i < s.Length && s[i] == '}') { i++; break; }
					// Any other character clears ok, which ends this loop and every enclosing one;
					// the partial table is returned but JsonDecode then discards it.
					ok = false;
				}
				return table;
			}
			if (c == '[') {
				List<object> list = new List<object>();
				i++;
				skipSpace(s, ref i);
				if (i < s.Length && s[i] == ']') { i++; return list; }
				while (ok) {
					list.Add(parseValue(s, ref i, ref ok));
					skipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					if (i < s.Length && s[i] == ']') { i++; break; }
					ok = false;
				}
				return list;
			}
			if (c == '"') return parseString(s, ref i, ref ok);
			if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
			if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
			if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
			int start = i;
			while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
			double number;
			if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) ok = false;
			return number;
		}

		private static string parseString(string s, ref int i, ref bool ok)
		{
			StringBuilder builder = new StringBuilder();
			i++;
			while (i < s.Length) {
				char c = s[i++];
				if (c == '"') return builder.ToString();
				if (c != '\\') { builder.Append(c); continue; }
				if (i >= s.Length) break;
				c = s[i++];
				switch (c) {
					case 'b': builder.Append('\b'); break;
					case 'f': builder.Append('\f'); break;
					case 'n': builder.Append('\n'); break;
					case 'r': builder.Append('\r'); break;
					case 't': builder.Append('\t'); break;
					case 'u':
						int code;
						if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code)) { ok = false; return null; }
						builder.Append((char)code);
						i += 4;
						break;
					// Other escaped characters are kept as they are: \/ gives / and \q gives q.
					default: builder.Append(c); break;
				}
			}
			// Reaching the end without a closing quote fails.
			ok = false;
			return null;
		}

		private static void encode(object value, StringBuilder b)
		{
			if (value == null) { b.Append("null"); return; }
			if (value is string) { encodeString((string)value, b); return; }
			if (value is bool) { b.Append((bool)value ? "true" : "false"); return; }
			if (value is IDictionary) {
				IDictionary table = (IDictionary)value;
				b.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in table) {
					if (!first) b.Append(',');
					first = false;
					encodeString(entry.Key.ToString(), b);
					b.Append(':');
					encode(entry.Value, b);
				}
				b.Append('}');
				return;
			}
			// Tested after string and dictionary, both of which are enumerable; any other
			// collection is written as an array.
			if (value is IEnumerable) {
				b.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value) {
					if (!first) b.Append(',');
					first = false;
					encode(item, b);
				}
				b.Append(']');
				return;
			}
			TypeCode code = Type.GetTypeCode(value.GetType());
			// Numeric types are written through double with "R" formatting; enums are left out
			// here and written as their names by the ToString fallback.
			if (code >= TypeCode.SByte && code <= TypeCode.Decimal && !(value is Enum)) {
				b.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			encodeString(value.ToString(), b);
		}

		private static void encodeString(string s, StringBuilder b)
		{
			b.Append('"');
			foreach (char c in s) {
				switch (c) {
					case '"': b.Append("\\\""); break;
					case '\\': b.Append("\\\\"); break;
					case '\b': b.Append("\\b"); break;
					case '\f': b.Append("\\f"); break;
					case '\n': b.Append("\\n"); break;
					case '\r': b.Append("\\r"); break;
					case '\t': b.Append("\\t"); break;
					default:
						if (c < ' ') b.Append("\\u" + ((int)c).ToString("x4"));
						else b.Append(c);
						break;
				}
			}
			b.Append('"');
		}
	}
}
