// Stand-in wire format shared by the online-service client stand-in and its server stand-in: one
// JSON object a line over TCP; values are ints, strings and dates ({"date": ticks}).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PlayerIOClient
{
	public static class Wire
	{
		public static JsonNode Encode(object value)
		{
			if (value is int) { return JsonValue.Create((int)value); }
			if (value is DateTime) { return new JsonObject { ["date"] = ((DateTime)value).Ticks }; }
			return JsonValue.Create(value == null ? null : value.ToString());
		}

		public static object Decode(JsonNode node)
		{
			if (node is JsonObject) { return new DateTime((long)node["date"]); }
			if (node == null) { return null; }
			return node.GetValueKind() == JsonValueKind.Number ? (object)(int)node : (string)node;
		}

		public static JsonObject EncodeAll(Dictionary<string, object> properties)
		{
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, object> p in properties) { o[p.Key] = Encode(p.Value); }
			return o;
		}

		public static Dictionary<string, object> DecodeAll(JsonNode node)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>();
			foreach (KeyValuePair<string, JsonNode> p in node.AsObject()) { properties[p.Key] = Decode(p.Value); }
			return properties;
		}

		public static void Write(TextWriter writer, JsonNode line)
		{
			lock (writer)
			{
				writer.WriteLine(line.ToJsonString());
				writer.Flush();
			}
		}

		public static JsonObject Read(TextReader reader)
		{
			string line = reader.ReadLine();
			return line == null ? null : JsonNode.Parse(line).AsObject();
		}
	}
}
