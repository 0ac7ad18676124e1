/*
 * Shows a device's weekly and special-days schedules as two tabs under its local name, with
 * security and association toolbar items.
 */
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Tools;

using Xamarin.Forms;

namespace Priravex.Pages
{	
    public partial class CalendarPage : TabbedPage
	{
        private Priravex.BusinessLibrary.Devices.Device _device;

        public CalendarPage(Priravex.BusinessLibrary.Devices.Device device)
		{
            this._device = device;
			InitializeComponent ();

		    Children.Add(new WeeklyCalendarPage(_device));
		    Children.Add(new SpecialDaysCalendarPage(_device));
            Title = _device.LocalName;
            NavigationPage.SetBackButtonTitle(this, "");
		    initializeToolbar ();
		}

        private void initializeToolbar()
        {
            // ToolBarPriravex is called statically, so its parent is set again in OnAppearing to
            // point at this page.
            ToolBarPriravex.SetParent(this);
            ToolbarItems.Add(ToolBarPriravex.LoadItemSecurity());
            ToolbarItems.Add(ToolBarPriravex.LoadItemAssociation());
        }

        protected override void OnAppearing()
        {
            ToolBarPriravex.SetParent(this);
        }

        protected override void OnDisappearing()
        {
            // On leaving, a device with no schedule entries is powered on unless its state is 0 or
            // 1. For example, state 2 becomes 1 and ON is sent over the mesh, while 0 and 1 are
            // left unchanged.
            if(_device.ListSpecialDaysIsEmpty() && _device.ListWeeklyTimeRangesIsEmpty())
            {
				if (_device.PowerState != 1 && _device.PowerState != 0) {
					_device.PowerState = 1;

					MeshHelper.SetPowerMode (_device.DeviceId, PowerMode.ON);
				}
            }
        }
	}
}
