/*
 * Holds one response for the cache file: the success flag, text and byte payloads, headers and
 * error text. The byte payload is written to JSON as a Base64 string and decoded on read, so bytes
 * {1, 2, 3} are stored as "AQID". Headers are stored as a string dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Altetia.Data;

namespace Altetia.NetworkREST
{
	public class RESTResponseVO : KAbstractDataVO {

		public bool IsSuccess;

		public string ResponseTextPayload;

		public byte[] ResponseBytePayload;
		
		public Dictionary<string, string> ResponseHeaders;

		public string ResponseError;

		public RESTResponseVO () {
			OptInSerialization();
		}

		public override void SerializeProperties() {
			base.SerializeProperties();
			Serialization.SerializeElement("IsSuccess", IsSuccess);
			Serialization.SerializeElement("ResponseTextPayload", ResponseTextPayload);
			Serialization.SerializeElement("ResponseBytePayload", Convert.ToBase64String(ResponseBytePayload));
			Serialization.SerializeDictionary<string>("ResponseHeaders", ResponseHeaders);
			Serialization.SerializeElement("ResponseError", ResponseError);
		}

		public override void DeserializeProperties() {
			base.DeserializeProperties();
			IsSuccess = Serialization.DeserializeElement<bool>("IsSuccess");
			ResponseTextPayload = Serialization.DeserializeElement<string>("ResponseTextPayload");
			// Reverses the Base64 step in SerializeProperties. The key names here must match the
			// ones written there, or fields come back empty.
			ResponseBytePayload = Convert.FromBase64String(Serialization.DeserializeElement<string>("ResponseBytePayload"));
			ResponseHeaders = Serialization.DeserializeDictionary<string>("ResponseHeaders");
			ResponseError = Serialization.DeserializeElement<string>("ResponseError");
		}

		public override string ToString () {
			return string.Format("[RESTResponseVO: IsSuccess={0}, ResponseTextPayload={1}, ResponseBytePayloadLength={2}, ResponseHeaders={3}, ResponseError={4}]", IsSuccess, ResponseTextPayload, ResponseBytePayload.Length, ResponseHeaders, ResponseError);
		}
	}
}
