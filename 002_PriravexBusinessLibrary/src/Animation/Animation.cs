/*
 * Loads the effect and color catalogs from XML resources embedded in this assembly into two static
 * lists. InitXml runs the effects loader and then the colors loader. Each loader builds a resource
 * name from a format string and the current culture, falls back to the "en" resource when that
 * name yields no stream, and deserializes the stream with a root element named catalog. Culture
 * must be set before InitXml for the lookup to use it, and Effects and Colors stay null until
 * InitXml has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Priravex.BusinessLibrary.Animation.Meta;
using System.IO;

namespace Priravex.BusinessLibrary.Animation
{
	public class Animation
	{
        /// <summary>
        /// {0} is filled with the culture code, so the default culture gives
        /// Priravex.BusinessLibrary.Animation.fx_catalog_en.xml.
        /// </summary>
        private static readonly string animationXmlName = "Priravex.BusinessLibrary.Animation.fx_catalog_{0}.xml";
        private static readonly string colorXmlName = "Priravex.BusinessLibrary.Animation.color_catalog_{0}.xml";
        
		public static List<Effect> Effects { get; set; }
		public static List<XmlColor> Colors { get; set; }

		/// <summary>
		/// Only read while loading, so changing it after InitXml leaves the loaded lists as they
		/// were until InitXml is called again.
		/// </summary>
		private static string culture = "en";
		public static string Culture
		{
			get
			{
				return culture;
			}
			set
			{
				culture = value;
			}
		}

        /// <summary>
        /// Init animations and colors from xml
        /// </summary>
        public static void InitXml()
		{
			loadEffectsFromXml();
			loadColorsFromXml();
		}

		/// <summary>
		/// Load effects from xml
		/// </summary>
		private static void loadEffectsFromXml()
		{			 
			var assembly = typeof(Animation).GetTypeInfo().Assembly;
			var fullXmlName = String.Format(animationXmlName, culture);
			// GetManifestResourceStream returns null, rather than throwing, when no resource has
			// that name; the check below relies on this.
			Stream strm = assembly.GetManifestResourceStream (fullXmlName);

			// Use "en" culture if resource with culture not found
			if (strm == null)
			{
				fullXmlName = String.Format(animationXmlName, "en");
				strm = assembly.GetManifestResourceStream (fullXmlName);

			}
			// If the "en" resource is missing too, strm is still null here and constructing the
			// StreamReader throws.
			using (var reader = new StreamReader(strm))
            {
                var serializer = new XmlSerializer(typeof(EffectsCatalog), new XmlRootAttribute("catalog"));
                var result = (EffectsCatalog)serializer.Deserialize(reader);
                Effects = result.Effects.ToList();
            }
        }

        /// <summary>
        /// Load colors from xml
        /// </summary>
        private static void loadColorsFromXml()
		{
			var assembly = typeof(Animation).GetTypeInfo().Assembly;
			Stream strm = assembly.GetManifestResourceStream (String.Format(colorXmlName, culture));

			// Use "en" culture if resource with culture not found
			if (strm == null)
			{				
				strm = assembly.GetManifestResourceStream (String.Format(colorXmlName, "en"));
			}
			using (var reader = new StreamReader(strm))
            {
                var serializer = new XmlSerializer(typeof(ColorsCatalog), new XmlRootAttribute("catalog"));
                var result = (ColorsCatalog)serializer.Deserialize(reader);
                Colors = result.Colors.ToList();
            }
        }
	}
}
