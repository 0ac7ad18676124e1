/*
 * Describes one animation effect read from an fx element, with parameter slots, and can produce a
 * copy whose parameters are reset.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Priravex.BusinessLibrary.Animation.Meta
{
	public class Effect
	{
		[XmlAttribute(AttributeName = "id")]
		public string Id {get; set;}
		[XmlAttribute(AttributeName = "name")]
		public string Name {get; set;}
		[XmlAttribute(AttributeName = "v2")]
		public bool V2 {get;set;}
		[XmlAttribute(AttributeName = "version")]
		public int Version {get;set;}   
			
		[XmlElement("param")]
		public Parameter[] parameters = new Parameter[4];

		public bool CanBeConfigured {
			get {
                // True when at least one slot holds a parameter whose Type is not "none"; an empty
                // array or all-null slots give false.
                return parameters.ToList().Exists(item => item != null && item.Type != "none");
			}
		}

		public Effect Clone ()
		{
			// The copy keeps the identity fields but gets four fresh parameters with ids 1 to 4,
			// all typed "none" with default "0", so CanBeConfigured on the copy is false.
			return new Effect ()
			{
				Id = Id,
				Name = Name,
				V2 = V2,
				Version = Version,
				parameters = new Parameter [4] {
					new Parameter() { Id = 1, Name = "param1", Type = "none", Default = "0" },
					new Parameter() { Id = 2, Name = "param2", Type = "none", Default = "0" },
					new Parameter() { Id = 3, Name = "param3", Type = "none", Default = "0" },
					new Parameter() { Id = 4, Name = "param4", Type = "none", Default = "0" }
				}
			};
		}
	}
}
