/*
 * Implements IXmlSerializable by hand so a Dictionary subclass can go through XmlSerializer.
 * WriteXml writes each pair as item, key and value elements, and ReadXml walks the same shape
 * back. The two serializers are static, so they are built once for each pair of key and value
 * types. WriteXml writes no root element of its own; the caller's serializer does.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A dictionary that XmlSerializer can write and read: each entry is an item element holding a
/// key and a value element.
/// </summary>
[XmlRoot("dictionary")]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    private static readonly XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
    private static readonly XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // Read before moving on, because an empty dictionary element has no end tag and the
        // ReadEndElement at the bottom would fail.
        bool isEmpty = reader.IsEmptyElement;
        reader.Read();
        if (isEmpty)
        {
            return;
        }

        // Loops up to the dictionary's own end tag, skipping whitespace and other non-element
        // nodes.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            reader.ReadStartElement("item");
            reader.ReadStartElement("key");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();
            reader.ReadStartElement("value");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();
            // The indexer is used instead of Add, so a duplicate key keeps its last value rather
            // than throwing.
            this[key] = value;
            reader.ReadEndElement();
            // Skips whitespace so the loop condition sees the next item or the closing tag.
            reader.MoveToContent();
        }
        // Consumes the dictionary's end tag so the outer reader continues after it.
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        // The empty namespace mapping stops each key and value element from carrying its own
        // namespace declarations.
        var noNamespaces = new XmlSerializerNamespaces();
        noNamespaces.Add(string.Empty, string.Empty);
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            writer.WriteStartElement("item");
            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, pair.Key, noNamespaces);
            writer.WriteEndElement();
            writer.WriteStartElement("value");
            valueSerializer.Serialize(writer, pair.Value, noNamespaces);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
