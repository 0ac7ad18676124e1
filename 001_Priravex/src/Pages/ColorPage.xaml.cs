/*
 * Builds a two-tab page for one device: a fixed-colour tab seeded with the current colour and an
 * animated-effect tab, plus the security and association toolbar items. It can open directly on a
 * chosen tab, and each time it appears it points the shared ToolBarPriravex back at itself.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.Tools;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Priravex.Pages {
    public partial class ColorPage : TabbedPage {
        private BusinessLibrary.Devices.Device _device;
        public ColorPage(Color currentColor, BusinessLibrary.Devices.Device device, int pageIndex = 0) {
            InitializeComponent();
            _device = device;
            Children.Add(new ColorFixePage(currentColor, _device));
            Children.Add(new ColorAnimatedPage(_device));
            NavigationPage.SetBackButtonTitle(this, "");
            initializeToolbar();
            if (pageIndex > 0) {
                // Only two tabs exist, so pageIndex must be 0 or 1; 1 opens the animated tab.
                CurrentPage = Children[pageIndex];
            }
        }

        private void initializeToolbar() {
            ToolBarPriravex.SetParent(this);
            ToolbarItems.Add(ToolBarPriravex.LoadItemSecurity());
            ToolbarItems.Add(ToolBarPriravex.LoadItemAssociation());
        }

        protected override void OnAppearing() {
            // Other pages also make themselves the toolbar's parent, so returning here re-points
            // it.
            ToolBarPriravex.SetParent(this);
        }

        protected override void OnDisappearing() {
        }
    }
}
