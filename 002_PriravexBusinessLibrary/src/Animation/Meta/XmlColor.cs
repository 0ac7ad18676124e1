/*
 * Holds one catalog color read from the index, name, r, g and b attributes of a color element,
 * with each channel parsed as an int.
 */
using System;
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	public class XmlColor
	{
		[XmlAttribute(AttributeName = "index")]
		public int Index { get; set; }

		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }

		[XmlAttribute(AttributeName = "r")]
		public int R { get; set; }

		[XmlAttribute(AttributeName = "g")]
		public int G { get; set; }

		[XmlAttribute(AttributeName = "b")]
		public int B { get; set; }
	}
}
