// STAND-IN for TinyXmlReader, a small outside XML reader: it hands on to System.Xml and walks the
// elements of a text one by one.
using System.IO;
using System.Xml;

public class TinyXmlReader
{
	readonly XmlReader reader;

	public TinyXmlReader(string text) { reader = XmlReader.Create(new StringReader(text)); }

	public bool Read()
	{
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element) return true;
		}
		return false;
	}

	public string GetElementName() { return reader.Name; }
	public bool HasAttribute(string name) { return reader.GetAttribute(name) != null; }
	public string GetValueForAttribute(string name) { return reader.GetAttribute(name); }
}
