/*
 * Sets up a tabbed association page with an empty back-button title.
 */
using Xamarin.Forms;

namespace Priravex.Pages
{	
	public partial class AssociationPage : TabbedPage
	{
		public AssociationPage ()
		{
			InitializeComponent ();
			Xamarin.Forms.NavigationPage.SetBackButtonTitle(this,"");
		}
	}
}
