using System.Xml.Linq;

namespace Valbezo.Utils
{
	/// <summary>
	/// Parses an XML text into XMLElements: each element with its attributes and child elements.
	/// </summary>
	public class XMLParser
	{
		private string _text;

		public XMLParser(string text)
		{
			_text = text;
		}

		public XMLElement Parse()
		{
			return ToElement(XDocument.Parse(_text).Root);
		}

		private static XMLElement ToElement(XElement source)
		{
			XMLElement element = new XMLElement(source.Name.LocalName);
			foreach (XAttribute attribute in source.Attributes())
				element.Attributes.Add(new XMLAttribute(attribute.Name.LocalName, attribute.Value));
			foreach (XElement child in source.Elements())
				element.Children.Add(ToElement(child));
			return element;
		}
	}
}
