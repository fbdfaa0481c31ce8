/*
 * Holds one XML attribute's name and value as public fields.
 */
namespace Valbezo.Utils
{
	public class XMLAttribute
	{
		public XMLAttribute(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		public string name;
		public string value;
	}
}
