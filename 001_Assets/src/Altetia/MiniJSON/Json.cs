/*
 * Deserialize reads one value into a JsonDocument and converts its tree recursively in toObject.
 * Serialize walks the value recursively in write and picks the JSON form from the runtime type,
 * testing types in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Altetia.MiniJSON
{
	/**
	 * JSON text to and from plain objects: Dictionary<string, object>, List<object>, string, long, double, bool and null.
	 * Parsing and writing hand on to System.Text.Json.
	 **/
	public static class Json
	{
		/// <summary>Parses the JSON value at the start of the text (what follows it is ignored); null when it is not valid JSON.</summary>
		public static object Deserialize(string _json)
		{
			if (_json == null)
			{
				return null;
			}
			try
			{
				Utf8JsonReader reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(_json), new JsonReaderOptions { AllowMultipleValues = true });
				using (JsonDocument document = JsonDocument.ParseValue(ref reader))
				{
					return toObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object _obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// The inner using disposes the writer, which flushes it, before the stream's bytes
				// are read.
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					write(writer, _obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object toObject(JsonElement _element)
		{
			switch (_element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty property in _element.EnumerateObject())
					{
						// A repeated key keeps its last value.
						dict[property.Name] = toObject(property.Value);
					}
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in _element.EnumerateArray())
					{
						list.Add(toObject(item));
					}
					return list;
				case JsonValueKind.String:
					return _element.GetString();
				case JsonValueKind.Number:
					long integer;
					// A whole number that fits a long comes back as a long; any other number comes
					// back as a double. For example, 9223372036854775808, one past long.MaxValue,
					// becomes a double.
					if (_element.TryGetInt64(out integer))
					{
						return integer;
					}
					return _element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void write(Utf8JsonWriter _writer, object _value)
		{
			if (_value == null)
			{
				_writer.WriteNullValue();
			}
			else if (_value is string || _value is char || _value is System.Enum)
			{
				// Tested before IEnumerable, since a string is enumerable. Enums are written by
				// member name and a char as a one-character string.
				_writer.WriteStringValue(_value.ToString());
			}
			else if (_value is bool)
			{
				_writer.WriteBooleanValue((bool)_value);
			}
			else if (_value is IDictionary)
			{
				_writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)_value)
				{
					// Keys are written by ToString, so an int key 5 becomes "5". IDictionary is
					// tested before IEnumerable so that dictionaries become objects.
					_writer.WritePropertyName(entry.Key.ToString());
					write(_writer, entry.Value);
				}
				_writer.WriteEndObject();
			}
			else if (_value is IEnumerable)
			{
				_writer.WriteStartArray();
				foreach (object item in (IEnumerable)_value)
				{
					write(_writer, item);
				}
				_writer.WriteEndArray();
			}
			else if (_value is float || _value is double || _value is decimal)
			{
				// Written in round-trip format in the invariant culture, so 1.5 is written as 1.5
				// in any locale.
				_writer.WriteRawValue(Convert.ToDouble(_value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (_value is IConvertible && !(_value is DateTime))
			{
				// Remaining convertible values such as int are written as integers. DateTime is
				// excluded, so it falls through to its ToString string.
				_writer.WriteRawValue(Convert.ToInt64(_value).ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				_writer.WriteStringValue(_value.ToString());
			}
		}
	}
}
