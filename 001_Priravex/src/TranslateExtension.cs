/*
 * XAML markup extension that looks up Text as a key in the embedded LocalizedStrings resources and
 * returns the translation, or the key itself when no entry is found.
 */
using System;
using System.Globalization;
using System.Reflection;
using Priravex.Interface;
using Priravex.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Priravex
{
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		private readonly CultureInfo ci;
		const string ResourceId = "Priravex.Localization.LocalizedStrings";

		public TranslateExtension()
		{
			if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
			{
				// On other platforms ci stays null, and ResourceManager then uses the thread's
				// current UI culture.
				ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
			}
		}

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			// An unset Text yields an empty string instead of a lookup.
			if (Text == null)
				return "";
			var resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

			var translation = resmgr.GetString(Text, ci);

			if (translation == null)
				translation = Text;

			return translation;
		}
	}
}
