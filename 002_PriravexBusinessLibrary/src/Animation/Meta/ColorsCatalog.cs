/*
 * XmlSerializer fills this root object from a color catalog, one XmlColor per color element.
 */
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	[XmlRootAttribute(ElementName = "catalog")]
	public class ColorsCatalog
	{
        [XmlElement("color")]
        public XmlColor[] Colors;
	}
}
