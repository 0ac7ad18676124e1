using System;
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	/// <summary>
	/// One &lt;param&gt; of an effect. Type "none" marks a slot that Effect.CanBeConfigured
	/// ignores. Default is kept as text.
	/// </summary>
	public class Parameter
	{        
		[XmlAttribute(AttributeName = "id", Type = typeof(int))]
		public int Id { get; set; }
		[XmlAttribute(AttributeName = "name", Type = typeof(string))]
		public string Name { get; set; }
		[XmlAttribute(AttributeName = "type", Type = typeof(string))]
		public string Type { get; set; }
		[XmlAttribute(AttributeName = "default", Type = typeof(string))]
		public string Default { get; set; }
		/// <summary>
		/// A missing version attribute leaves 0.
		/// </summary>
		[XmlAttribute(AttributeName = "version", Type = typeof(int))]
		public int Version { get; set; }
	}
}
