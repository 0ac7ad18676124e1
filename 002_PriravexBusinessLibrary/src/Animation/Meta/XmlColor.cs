using System;
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	/// <summary>
	/// One named color from the catalog. r, g and b are read as int with no range check, so values
	/// outside 0–255 load unchanged.
	/// </summary>
	public class XmlColor
	{
		[XmlAttribute(AttributeName = "index", Type = typeof(int))]
		public int Index { get; set; }

		[XmlAttribute(AttributeName = "name", Type = typeof(string))]
		public string Name { get; set; }

		[XmlAttribute(AttributeName = "r", Type = typeof(int))]
		public int R { get; set; }

		[XmlAttribute(AttributeName = "g", Type = typeof(int))]
		public int G { get; set; }

		[XmlAttribute(AttributeName = "b", Type = typeof(int))]
		public int B { get; set; }
	}
}
