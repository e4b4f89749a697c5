/*
 * Base for data-contract types that renders the object as a JSON or XML string, and parses JSON
 * back into a given type.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace VeldeVio.Infrastructure.Utils.License.Serialization
{
	[DataContract]
	internal class Serializer
	{
		public string ToJson()
		{
			using var ms = new MemoryStream();
			// Uses the runtime type, so members of derived contracts are written too.
			var serializer = new DataContractJsonSerializer(GetType());
			serializer.WriteObject(ms, this);
			ms.Position = 0;
			var sr = new StreamReader(ms);
			return sr.ReadToEnd();
		}

		public string ToXml()
		{
			using var ms = new MemoryStream();
			var serializer = new DataContractSerializer(GetType());
			serializer.WriteObject(ms, this);
			ms.Position = 0;
			var sr = new StreamReader(ms);
			var xml = sr.ReadToEnd();
			// Drops the root element's tags and keeps the inner content, e.g. "<A><b>1</b></A>"
			// gives "<b>1</b>".
			var openingTag = xml.IndexOf(">") + 1;
			var closingTag = xml.LastIndexOf("</");
			return xml.Substring(openingTag, closingTag - openingTag);
		}
		public static T fromJson<T>(string jsonString)
		{
			// The string is turned into UTF-16 bytes before the JSON reader parses it.
			using var stream = new MemoryStream(Encoding.Unicode.GetBytes(jsonString));
			var x = (T)(new DataContractJsonSerializer(typeof(T))).ReadObject(stream);
			return x;
		}
	}
}
