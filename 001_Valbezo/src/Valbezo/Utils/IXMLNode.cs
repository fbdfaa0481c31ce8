using System.Collections.Generic;

namespace Valbezo.Utils
{
	/// <summary>
	/// A node of a parsed XML text: value is the element's name.
	/// </summary>
	public interface IXMLNode
	{
		string value { get; }
		List<XMLAttribute> Attributes { get; }
	}
}
