// Stand-in for the JsonFx.Json library (JsonReader, JsonWriter, JsonWriterSettings), handing on to
// Newtonsoft.Json. Untyped reading gives JsonFx's shapes: objects as Dictionary<string, object>,
// arrays as object[], whole numbers as int (long when too big), other numbers as double.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	/// <summary>
	/// Only PrettyPrint is kept here; JsonFx's JsonWriterSettings also has settings such as Tab,
	/// NewLine, MaxDepth and TypeHintName, which this stub lacks.
	/// </summary>
	public class JsonWriterSettings
	{
		public bool PrettyPrint;

		public JsonWriterSettings(bool prettyPrint = false)
		{
			PrettyPrint = prettyPrint;
		}
	}

	public class JsonReader
	{
		readonly string m_Text;

		public JsonReader(string input)
		{
			m_Text = input;
		}

		public JsonReader(Stream input)
		{
			using (var reader = new StreamReader(input, Encoding.UTF8, true, 1024, true))
			{
				m_Text = reader.ReadToEnd();
			}
		}

		public static T Deserialize<T>(string value)
		{
			return new JsonReader(value).Deserialize<T>();
		}

		public T Deserialize<T>()
		{
			return (T)Deserialize(typeof(T));
		}

		public object Deserialize(Type type)
		{
			var reader = new JsonTextReader(new StringReader(m_Text ?? string.Empty)) { DateParseHandling = DateParseHandling.None };
			if (!reader.Read())
			{
				return null;
			}
			JToken token = JToken.Load(reader);
			object value = ToPlain(token);
			return value == null || type.IsInstanceOfType(value) ? value : token.ToObject(type, JsonSerializer.Create(JsonWriter.Settings(false)));
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (var property in (JObject)token)
					{
						dict[property.Key] = ToPlain(property.Value);
					}
					return dict;
				case JTokenType.Array:
					return token.Select(ToPlain).ToArray();
				case JTokenType.Integer:
					object number = ((JValue)token).Value;
					if (number is long l && l >= int.MinValue && l <= int.MaxValue)
					{
						return (int)l;
					}
					return number is System.Numerics.BigInteger big ? (double)big : number;
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
				default:
					return ((JValue)token).Value;
			}
		}
	}

	public class JsonWriter : IDisposable
	{
		readonly TextWriter m_Writer;
		readonly JsonWriterSettings m_Settings;

		public JsonWriter(StringBuilder output) : this(output, new JsonWriterSettings())
		{
		}

		public JsonWriter(StringBuilder output, JsonWriterSettings settings) : this(new StringWriter(output, CultureInfo.InvariantCulture), settings)
		{
		}

		public JsonWriter(Stream output, JsonWriterSettings settings) : this(new StreamWriter(output, new UTF8Encoding(false), 1024, true), settings)
		{
		}

		JsonWriter(TextWriter output, JsonWriterSettings settings)
		{
			m_Writer = output;
			m_Settings = settings ?? new JsonWriterSettings();
		}

		internal static JsonSerializerSettings Settings(bool prettyPrint)
		{
			return new JsonSerializerSettings
			{
				Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
				Converters = { new StringEnumConverter() },
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				DateParseHandling = DateParseHandling.None
			};
		}

		public static string Serialize(object value)
		{
			var output = new StringBuilder();
			new JsonWriter(output).Write(value);
			return output.ToString();
		}

		public void Write(object value)
		{
			JsonSerializer.Create(Settings(m_Settings.PrettyPrint)).Serialize(m_Writer, value);
			m_Writer.Flush();
		}

		/// <summary>
		/// Only flushes and leaves the underlying writer or stream open, whereas JsonFx's
		/// JsonWriter disposes its writer.
		/// </summary>
		public void Dispose()
		{
			m_Writer.Flush();
		}
	}
}
