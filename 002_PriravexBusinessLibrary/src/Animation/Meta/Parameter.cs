/*
 * Holds one effect parameter read from the attributes of a param element; a Type of "none" marks a
 * slot that Effect.CanBeConfigured ignores.
 */
using System;
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	public class Parameter
	{        
		[XmlAttribute(AttributeName = "id")]
		public int Id { get; set; }
		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }
		[XmlAttribute(AttributeName = "type")]
		public string Type { get; set; }
		[XmlAttribute(AttributeName = "default")]
		public string Default { get; set; }
		[XmlAttribute(AttributeName = "version")]
		public int Version { get; set; }
	}
}
