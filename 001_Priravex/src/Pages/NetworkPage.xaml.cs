/*
 * Builds the main device pages according to the session type. Super-admins get only the shared LED
 * page, with no back button and no toolbar items. Other sessions also get a group manager page as
 * the second child, which the LED page's OK and Cancel handlers rely on, plus security and
 * association toolbar items.
 */
using Priravex.BusinessLibrary.Bluetooth;
using Priravex.BusinessLibrary.Devices;
using Priravex.Control;
using Priravex.Localization;
using Priravex.ViewModel;
using Priravex.Tools;
using Acr.UserDialogs;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;

namespace Priravex.Pages
{
    public partial class NetworkPage 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Priravex.Pages.NetworkPage"/> class.
        /// </summary>
        public NetworkPage()
        {
            InitializeComponent();           
            initializeControls();
        }


        void initializeControls()
        {
            if (SessionType.IsSuperAdmin)
            {
                Children.Add(LEDPage.GetInstance());
                NavigationPage.SetBackButtonTitle(this, "");
                NavigationPage.SetHasBackButton(this, false);
                return;
            }
            Children.Add(LEDPage.GetInstance());
            Children.Add(new GroupManagerPage());
            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasBackButton(this, false);
            initializeToolbar();
        }
        #region events
        protected override void OnAppearing()
        {
            // Points the shared toolbar helper at this page each time it appears, as was done when
            // the items were added.
            ToolBarPriravex.SetParent(this);  
        }
        void initializeToolbar()
        {
            ToolBarPriravex.SetParent(this);
            ToolbarItems.Add(ToolBarPriravex.LoadItemSecurity());
            ToolbarItems.Add(ToolBarPriravex.LoadItemAssociation());
        }
        #endregion
    }
}
