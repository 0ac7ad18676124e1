/*
 * Shows discovered mesh devices that can be associated, and turns the device discovery filter on
 * only while the page is visible. All state goes through the FreeDevicesViewModel that
 * initializeControls sets as the binding context. A tapped device starts one association, unless
 * auto mode is on or another association is in progress. The Auto button switches to auto mode and
 * starts with the first listed device.
 */
using System;

using Priravex.BusinessLibrary.Mesh;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Priravex.Localization;
using PCLStorage;
using System.Xml.Serialization;
using Priravex.Tools;
using Priravex.BusinessLibrary.Mesh.Events;
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Devices;
using Priravex.ViewModel;
using Priravex.Control;

namespace Priravex.Pages
{
	public partial class FreeDevicesPage : ContentPage
	{
		public FreeDevicesPage() 
		{
			InitializeComponent();
            initializeControls();
        }

        protected override void OnAppearing()
        {
            // Paired with OnDisappearing, so the filter is only on while this page is shown.
            DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(true);
        }

        protected override void OnDisappearing()
        {
            DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(false);
        }
        
        private void onSelectedFreeDevice(object sender, SelectedItemChangedEventArgs args)
        {
            DiscoveredDevice item = (DiscoveredDevice)args.SelectedItem;
            FreeDevicesViewModel viewModel = this.BindingContext as FreeDevicesViewModel;

            // Clearing SelectedItem below raises this event again with a null item, and the null
            // check ignores that. Rows already showing progress are also skipped, as are taps
            // during auto mode or another association.
            if ((null != item) && !item.ProgressBarVisibility && !viewModel.IsAuto && !viewModel.InProgress)
            {
                viewModel.InProgress = true;
                DependencyService.Get<IMeshModelApi>().AssociateDevice(item.DeviceHash, 0, false, item.ShortName);
                item.ProgressBarVisibility = true;
            }

            // Clears the highlight so the same row can be tapped again later.
            devicesView.SelectedItem = null;
        }

        private void btnAuto_Clicked(object sender, EventArgs e)
        {
            var appearedDevices = ((FreeDevicesViewModel)this.BindingContext).AppearedDevices;
            var viewModel = this.BindingContext as FreeDevicesViewModel;

            if (viewModel.InProgress)
            {
                return;
            }

            // Auto mode blocks manual taps, and the disabled button stops a second start. If the
            // list is empty, the mode is still set but no association begins.
            viewModel.IsAuto = true;
            viewModel.AutoButtonEnabled = false;
            if (appearedDevices.Count > 0)
            {
                DependencyService.Get<IMeshModelApi>().AssociateDevice(appearedDevices[0].DeviceHash, 0, false, appearedDevices[0].ShortName);
            }
        }

        private void initializeControls() 
        {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            // Each page instance gets a new view model.
            this.BindingContext = new FreeDevicesViewModel();

            // Un peu de design
            Styler.GetInstance().MakeupLayout(layoutPriravex, Styler.layoutStyle.BluePriravex);

            Styler.GetInstance().MakeupButton(btnAuto, Styler.buttonStyle.Blue | Styler.buttonStyle.WhiteText);
            btnAuto.FontSize = 12;
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblVersion, Styler.labelStyle.WhiteText);

            Styler.GetInstance().MakeupView(devicesView, Styler.viewStyle.Transparent);
        }
	}
}
