/*
 * Sets up the app: it reads the launch mode from app settings, gives the device culture to
 * localized strings and animation data on Android and iOS, and opens a navigation stack rooted at
 * HomePage. GoToSecurity brings a ScanQrCodePage to the top of that stack, and sleep and resume
 * disconnect and reconnect the mesh bridge.
 */
using Priravex.BusinessLibrary.Animation;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Interface;
using Priravex.Localization;
using Priravex.Pages;
using Priravex.Tools;
using PCLAppConfig;
using Xamarin.Forms;

namespace Priravex
{
	public partial class App : Application
	{

		public App()
		{
			InitializeComponent();

			try
			{
				int mode = 0;
				// TryParse leaves mode at 0 when the setting is missing or not a number, so the
				// cast gives the ConfigMode whose value is 0.
				int.TryParse(ConfigurationManager.AppSettings["launchmode"], out mode);

				Configuration.ConfigMode = (ConfigMode)mode;
			}
			catch (System.Exception e)
			{
				Configuration.ConfigMode = ConfigMode.NORMAL;
			}

			if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
			{
				var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
				LocalizedStrings.Culture = ci;
				DependencyService.Get<ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
				// Animation takes only the two-letter language code, and InitXml runs after it is
				// set.
				BusinessLibrary.Animation.Animation.Culture = LocalizedStrings.Culture.TwoLetterISOLanguageName;
				BusinessLibrary.Animation.Animation.InitXml();
			}

			MainPage = new NavigationPage(new HomePage());
		}

		public async void GoToSecurity()
		{
			for (var i = 0; i < MainPage.Navigation.NavigationStack.Count; i++)
			{
				if (MainPage.Navigation.NavigationStack[i] is ScanQrCodePage)
				{
					// The for loop has already found a scan page at index i, so popping without
					// animation must stop once that page is on top.
					while (!(MainPage.Navigation.NavigationStack[MainPage.Navigation.NavigationStack.Count - 1] is ScanQrCodePage))
					{
						await MainPage.Navigation.PopAsync(false);
					}

					return;
				}
			}

			// No scan page is on the stack, so the stack drops back to the root and a new one goes
			// on top.
			await MainPage.Navigation.PopToRootAsync();
			await MainPage.Navigation.PushAsync(new ScanQrCodePage());
		}

		protected override void OnStart()
		{
		}



		protected override void OnSleep()
		{
			DependencyService.Get<IMeshModelApi>().DisconnectBridge();
		}

		protected override void OnResume()
		{
			DependencyService.Get<IMeshModelApi>().ConnectBridge();
		}
	}
}
