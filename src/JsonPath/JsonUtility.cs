/*
 * Declares contracts only, with no method bodies: a value system that a JSON path query can ask
 * about members, objects, arrays and primitives, delegates for collecting matches and evaluating
 * scripts, and JsonFx reader, writer and provider interfaces.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

namespace JsonPath {
	public interface IJsonPathValueSystem {
		bool HasMember(object value, string member);
		object GetMemberValue(object value, string member);
		IEnumerable GetMembers(object value);
		bool IsObject(object value);
		bool IsArray(object value);
		bool IsPrimitive(object value);
	}
	/// <summary>
	/// Called with a value and a string array named for the indices that go with it.
	/// </summary>
	public delegate void JsonPathResultAccumulator(object value, string[] indicies);
	public delegate object JsonPathScriptEvaluator(string script, object value, string context); 
}

namespace JsonFx.Json {
	using JsonPath;

	public interface IDataReader {
		string ContentType {
			get;
		}
		object Deserialize(System.IO.TextReader input, Type data);
	}
	/// <summary>
	/// Picks a reader from a Content-Type header string.
	/// </summary>
	public interface IDataReaderProvider {
		IDataReader Find(string contentTypeHeader);
	}
	public interface IDataWriter {
		string FileExtension {
			get;
		}
		string ContentType {
			get;
		}
		System.Text.Encoding ContentEncoding {
			get;
		}
		void Serialize(System.IO.TextWriter output, object data);
	}
	public interface IDataWriterProvider {
		IDataWriter DefaultDataWriter {
			get;
		}
		/// <summary>
		/// Picks a writer from a file extension.
		/// </summary>
		IDataWriter Find(string extension);
		/// <summary>
		/// Picks a writer from an Accept header and a Content-Type header.
		/// </summary>
		IDataWriter Find(string acceptHeader, string contentTypeHeader);
	}

	/// <summary>
	/// Adds reading to IJsonWriteable, so an implementer must both read and write itself.
	/// </summary>
	public interface IJsonSerializable : IJsonWriteable {
		void ReadJson(JsonReader reader);
	}
	public interface IJsonWriteable {
		void WriteJson(JsonWriter writer);
	}
}
