/*
 * Lists the mesh devices associated with the app and lets the user remove one, from a row tap or
 * its delete button, or all of them, each after a confirmation dialog. While the page is visible,
 * the mesh API's device discovery filter is switched on. On appearing, the page loads a name map
 * from devices.xml in local storage. Every removal goes through resetDevice. It drops the device
 * from the bound list and the DeviceManager, resets it over the config API, removes its name from
 * the map and writes the map back to devices.xml. It then clears the LED and group view model
 * collections that exist.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Priravex.ViewModel;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Devices;
using Priravex.Tools;
using Xamarin.Forms;
using UserDialogsLoader = Acr.UserDialogs.UserDialogs;
using PCLStorage;
using Priravex.Localization;

namespace Priravex.Pages
{
    public partial class AssociatedDevicesPage : ContentPage
    {
        /// <summary>
        /// Holds each XmlItem's "name" attribute as key and its "value" attribute as value.
        /// resetDevice removes keys by device name and writes the whole map back, so every other
        /// entry here is persisted.
        /// </summary>
        Dictionary<string, string> _deviceNames = new Dictionary<string,string>();

        public AssociatedDevicesPage()
        {
            InitializeComponent();
            initializeControls();
        }

        protected override async void OnAppearing()
        {
            DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(true);
            var folder = FileSystem.Current.LocalStorage;
            var existence = folder.CheckExistsAsync("devices.xml").Result;
            string content = "";

            // When the file is absent, _deviceNames keeps what it already held, which is empty on
            // the first appearance.
            if (existence == ExistenceCheckResult.FileExists)
            {
                var file = folder.GetFileAsync("devices.xml").Result;
                content = file.ReadAllTextAsync().Result;
                XElement element;
                try
                {
                    // If the content is not valid XML, the file is deleted and the map is left as
                    // it was, so the next save writes a fresh file from it.
                    element = XElement.Parse(content);
                }
                catch (Exception ex)
                {
                    await file.DeleteAsync();
                    return;
                }

                // Each XmlItem becomes one entry. ToDictionary throws if two items share a name or
                // if a name attribute is missing, because that gives a null key.
                _deviceNames = element.Descendants("XmlItem")
                                      .ToDictionary(x => (string)x.Attribute("name"),
                                                    x => (string)x.Attribute("value"));
            }
        }

        protected override void OnDisappearing()
        {
            DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(false);
        }

        private async void onDeviceSelected(object sender, SelectedItemChangedEventArgs args)
        {
            // Clearing the selection lets the same row be tapped again. It raises this handler
            // once more with a null SelectedItem, which the check below ignores.
            devicesView.SelectedItem = null;
            if (args.SelectedItem != null)
            {
                bool response = await DisplayAlert ("...",
                    LocalizedStrings.associationPage_msgRemove, 
                    LocalizedStrings.action_OK,
                    LocalizedStrings.action_Cancel);

                if (response)
                {
                    await resetDevice((AssociatedDeviceViewModel)args.SelectedItem);
                }
            }
        }

        private async void btnAutoDissociate_Clicked(object sender, EventArgs e)
        {
            bool response = await DisplayAlert ("...",
                                                LocalizedStrings.associationPage_msgAllRemove,
                                                LocalizedStrings.action_OK,
                                                LocalizedStrings.action_Cancel);

            if (response)
            {
                // The count is taken once because resetDevice shrinks the collection. Each pass
                // removes whatever is at index 0 after a 500 ms pause, so three devices take three
                // passes. The inner check skips a pass if the list has already emptied.
                int count = ((AssociatedDevicesViewModel)BindingContext).AssociatedDevices.Count;
                for (int i = 0; i < count; i++)
                {
                    if (((AssociatedDevicesViewModel)BindingContext).AssociatedDevices.Count > 0)
                    {
                        await Task.Delay(500);
                        await resetDevice(((AssociatedDevicesViewModel)BindingContext).AssociatedDevices[0]);
                    }
                }
            }
        }

        private void initializeControls()
        {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            // Every handler and resetDevice cast BindingContext to this view model type.
            BindingContext = new AssociatedDevicesViewModel();

            NavigationPage.SetBackButtonTitle(this,"");
            Styler.GetInstance().MakeupLayout(layoutPriravex, Styler.layoutStyle.BluePriravex);
            Styler.GetInstance().MakeupButton(btnAutoDissociate, Styler.buttonStyle.Blue | Styler.buttonStyle.WhiteText);
            btnAutoDissociate.FontSize = 10;

            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblVersion, Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupView(devicesView, Styler.viewStyle.Transparent);
        }

        /// <summary>
        /// Removes one device everywhere it is tracked, in the order below, then re-enables the
        /// dissociate-all button. A null argument skips straight to re-enabling the button.
        /// </summary>
        private async Task resetDevice(AssociatedDeviceViewModel associatedDevice)
        {
            if (associatedDevice != null)
            {
                ((AssociatedDevicesViewModel)this.BindingContext).AssociatedDevices.Remove (associatedDevice);
                // The device reset is sent by DeviceId, while the name entry below is keyed by
                // Device.Name.
                DependencyService.Get<IConfigModelApi> ().ResetDevice (associatedDevice.DeviceId);
                DeviceManager.GetInstance ().RemoveDevice (associatedDevice.DeviceId);
                if (_deviceNames.ContainsKey (associatedDevice.Device.Name))
                {
                    _deviceNames.Remove (associatedDevice.Device.Name);
                }
                // Rewrites devices.xml from the in-memory map, so any change is lost unless
                // OnAppearing loaded the file first.
                await Tools.Tools.SaveFile ("devices.xml", _deviceNames);

                // Without a LEDViewModel instance there is nothing to refresh; the LED page loads
                // the names when it appears.
                LEDViewModel.GetInstance?.LoadDevicesName ();
                if (LEDViewModel.GetInstance != null)
                {
                    // Empties the LED page's discovered list, reinitialises the DeviceManager and
                    // leaves group mode, but only when an LEDViewModel instance exists.
                    LEDViewModel.GetInstance.DiscoveredDevices = new ObservableCollection<DeviceViewModel> ();
                    DeviceManager.GetInstance ().ReinitInstance ();
                    LEDPage.GetInstance ().SetGroupMode (false);
                }

                if (GroupManagerViewModel.Instance != null)
                {
                    // Empties the group list when a GroupManagerViewModel instance exists.
                    GroupManagerViewModel.Instance.ListGroupDevices = new ObservableCollection<GroupViewModel>();
                }
            }

            ((AssociatedDevicesViewModel)this.BindingContext).AutoButtonDissociateEnabled = true;
        }

        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            // The tapped row's view model comes from the button's CommandParameter.
            var associatedDevice = (AssociatedDeviceViewModel)((Button)sender).CommandParameter;

            bool response = await DisplayAlert ("...",
                LocalizedStrings.associationPage_msgRemove, 
                LocalizedStrings.action_OK,
                LocalizedStrings.action_Cancel);
            
            if (response)
            {
                await resetDevice(associatedDevice);
            }
        }
    }
}
