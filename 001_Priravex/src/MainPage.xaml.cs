/*
 * Navigation page whose content is built from its XAML by InitializeComponent.
 */
using Priravex.Pages;
using Xamarin.Forms;

namespace Priravex
{
	public partial class MainPage : NavigationPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
