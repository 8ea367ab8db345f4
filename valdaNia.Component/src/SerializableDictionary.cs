/*
 * A dictionary that serialises itself to XML. Each entry is written as an item element containing
 * a key element and a value element, and each of those holds the XmlSerializer output for its
 * type. ReadXml walks the same shape and adds each pair back.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("dictionary")]
internal sealed class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(TValue));
		// Read before advancing, because after Read the reader sits on the next node. An empty
		// wrapper has no entries and no end tag to consume.
		bool isEmptyElement = reader.IsEmptyElement;
		reader.Read();
		if (!isEmptyElement)
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.ReadStartElement(StringTable.Get(-1313116685));
				reader.ReadStartElement(StringTable.Get(-1313116730));
				TKey key = (TKey)xmlSerializer.Deserialize(reader);
				reader.ReadEndElement();
				reader.ReadStartElement(StringTable.Get(-1313120729));
				TValue value = (TValue)xmlSerializer2.Deserialize(reader);
				reader.ReadEndElement();
				// Add throws ArgumentException when the XML holds the same key twice.
				Add(key, value);
				reader.ReadEndElement();
				// Skips whitespace so the loop condition sees either the next item or the
				// wrapper's end tag.
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}
	}

	public void WriteXml(XmlWriter writer)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(TKey));
		XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(TValue));
		// Only the entries are written; the wrapper element is written by whoever serialises this
		// object.
		foreach (TKey key in base.Keys)
		{
			writer.WriteStartElement(StringTable.Get(-1313116685));
			writer.WriteStartElement(StringTable.Get(-1313116730));
			xmlSerializer.Serialize(writer, key);
			writer.WriteEndElement();
			writer.WriteStartElement(StringTable.Get(-1313120729));
			TValue value = base[key];
			xmlSerializer2.Serialize(writer, value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
