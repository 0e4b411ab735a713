/*
 * Reads and writes this dictionary as XML through IXmlSerializable, using one XmlSerializer for
 * the key type and one for the value type. WriteXml writes each pair as an item element, and
 * ReadXml reads those items back in the same nesting.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A Dictionary that XmlSerializer can write and read. Each entry is
/// &lt;item&gt;&lt;key&gt;KEY&lt;/key&gt;&lt;value&gt;VALUE&lt;/value&gt;&lt;/item&gt;, where KEY and VALUE are
/// written by XmlSerializer for their own type, e.g. &lt;key&gt;&lt;string&gt;TrashRobot&lt;/string&gt;&lt;/key&gt;.
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

		// An empty element such as <dictionary/> has no end tag, so after stepping past it there
		// is nothing left to read.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();
		if (wasEmpty)
			return;

		reader.MoveToContent();
		while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
		{
			reader.ReadStartElement("item");
			reader.ReadStartElement("key");
			TKey key = (TKey)keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadStartElement("value");
			TValue value = (TValue)valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadEndElement();
			// The indexer is used instead of Add, so a duplicate key keeps its last value and does
			// not throw.
			this[key] = value;
			reader.MoveToContent();
		}
		// This consumes the dictionary's own closing tag, so the outer reader carries on after it.
		reader.ReadEndElement();
	}

	public void WriteXml(XmlWriter writer)
	{
		XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
		// The empty namespace mapping keeps xsi and xsd declarations off each key and value.
		XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
		ns.Add("", "");

		foreach (KeyValuePair<TKey, TValue> pair in this)
		{
			writer.WriteStartElement("item");
			writer.WriteStartElement("key");
			keySerializer.Serialize(writer, pair.Key, ns);
			writer.WriteEndElement();
			writer.WriteStartElement("value");
			valueSerializer.Serialize(writer, pair.Value, ns);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
