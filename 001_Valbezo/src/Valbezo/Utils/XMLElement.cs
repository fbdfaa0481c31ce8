/*
 * An XML element node: value holds the element's name, and its attribute and child lists start
 * empty and are never null.
 */
using System.Collections.Generic;

namespace Valbezo.Utils
{
	public class XMLElement : IXMLNode
	{
		public XMLElement(string name)
		{
			value = name;
			Attributes = new List<XMLAttribute>();
			Children = new List<IXMLNode>();
		}

		public string value { get; private set; }
		public List<XMLAttribute> Attributes { get; private set; }
		public List<IXMLNode> Children { get; private set; }
	}
}
