/*
 * XmlSerializer fills this root object from the effects catalog, one Effect per fx element.
 */
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	[XmlRootAttribute(ElementName = "catalog")]
	public class EffectsCatalog
	{
		[XmlElement("fx")]
		public Effect[] Effects;
	}
}
