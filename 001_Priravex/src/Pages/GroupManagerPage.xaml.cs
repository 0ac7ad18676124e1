/*
 * Manages device groups through a GroupManagerViewModel that is shared while one exists. The
 * constructor subscribes to group discovery events and forwards them to the view model, and
 * Dispose removes that subscription. The color, animation and calendar handlers show a short toast
 * and stop if the device's status has not arrived. Otherwise they reset the timed-effect state and
 * push the next page. Renaming a group rewrites groups.xml with every named group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Priravex.BusinessLibrary.Mesh;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Priravex.Localization;
using System.Xml.Linq;
using PCLStorage;
using System.Xml.Serialization;
using Priravex.Tools;
using Priravex.BusinessLibrary.Mesh.Events;
using System.Collections.ObjectModel;
using Priravex.ViewModel;
using Priravex.Services;
using Priravex.BusinessLibrary;
using Priravex.Control;
using Priravex.BusinessLibrary.Devices;
using Acr.UserDialogs;
using Device = Priravex.BusinessLibrary.Devices.Device;
using ImageButton = Priravex.Control.ImageButton;

namespace Priravex.Pages
{
    public partial class GroupManagerPage : ContentPage, IDisposable
    {
        public GroupManagerPage()
        {
            InitializeComponent();
            initializeControls();

            DependencyService.Get<IDataModelApi>().onDiscoveredGroup += onDiscoveredGroup;
        }

        private void onConfigGroupClicked(object sender, EventArgs e)
        {
            // Casts throw unless the parent is a NetworkPage whose first child is an LEDPage. The
            // tab is switched first, then set to edit this group.
            MultiPage<Page> multipage = (NetworkPage)this.Parent;
            LEDPage ledPage = (LEDPage)(multipage.Children[0]);
            multipage.CurrentPage = ledPage;

            ledPage.SetGroupId(((GroupManagerViewModel)this.BindingContext).GroupToChange.Id);
            ledPage.SetGroupMode(true);
        }

        private async void onColorTouched(object sender, EventArgs e)
        {
            ToastConfig toastConfig;
            Device device;

            // A device whose status has not arrived shows a toast for 2000 milliseconds and opens
            // nothing.
            if (((Device)((RoundedBox)sender).Data).StatusReceived == false)
            {
                toastConfig = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastConfig.SetDuration(2000);
                UserDialogs.Instance.Toast(toastConfig);
                return;
            }

            device = (Device)((RoundedBox)sender).Data;
            // Cleared before opening the color page, so no timed effect mode carries over into it.
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.None;
            await Navigation.PushAsync(new ColorPage(((RoundedBox)sender).Color, device, 0));
        }

        private async void onAnimButtonClicked(object sender, EventArgs e)
        {
            ToastConfig toastConfig;
            Device device;

            if (((Device)((ImageButton)sender).CommandParameter).StatusReceived == false)
            {
                toastConfig = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastConfig.SetDuration(2000);
                UserDialogs.Instance.Toast(toastConfig);
                return;
            }

            device = (Device)((ImageButton)sender).CommandParameter;
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.None;
            // Same as onColorTouched, except it starts on the red preset and passes 1 instead of
            // 0.
            await Navigation.PushAsync(new ColorPage(Xamarin.Forms.Color.FromHex(ColorPreset.Red), device, 1));
        }

        private async void onCalendarGroupClicked(object sender, EventArgs e)
        {
            ToastConfig toastConfig;

            if (((Device)((Button)sender).CommandParameter).StatusReceived == false)
            {
                toastConfig = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastConfig.SetDuration(2000);
                UserDialogs.Instance.Toast(toastConfig);
                return;
            }

            // Resets the shared weekly calendar and special days to empty before the calendar page
            // opens for this group.
            TimedEffectsService.Instance.ReinitWeeklyCalendar();
            TimedEffectsService.Instance.SetSpecialDays(new ObservableCollection<SpecialDayViewModel>());

            await Navigation.PushAsync(new CalendarPage(((GroupManagerViewModel)this.BindingContext).GroupToChange.Group));
        }

        private async void onNameTapped(object sender, EventArgs e)
        {
            // The group comes from the first tap recognizer's CommandParameter, and First throws
            // if the label has none.
            GroupViewModel groupItem = (GroupViewModel)((TapGestureRecognizer)((Label)sender).GestureRecognizers.First()).CommandParameter;

            PromptResult result = await UserDialogs.Instance.PromptAsync(LocalizedStrings.networkPage_rename, null, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel, groupItem.Name);
            if (result.Ok && !string.IsNullOrEmpty(result.Text))
            {
                // Names are cut to at most 9 characters, so "LivingRoom1" (11 characters) becomes
                // "LivingRoo".
                int length = (result.Text.Length < 9) ? result.Text.Length : 9;
                groupItem.Name = result.Text.Substring(0, length);
            }

            // Save groups names
            IFile groupsFile = await FileSystem.Current.LocalStorage.CreateFileAsync("groups.xml", CreationCollisionOption.ReplaceExisting);

            XmlSerializer serializer = new XmlSerializer(typeof(XmlItem[]), new XmlRootAttribute("items") { ElementName = "items" });

            // This runs whether the prompt was confirmed or cancelled, so the file is rebuilt from
            // current names every time.
            Dictionary<string, string> items = new Dictionary<string, string>();
            foreach (var item in ((GroupManagerViewModel)this.BindingContext).ListGroupDevices)
            {
                // Groups with an empty display name are left out. Entries are keyed by the group's
                // own Name, and Add throws if two groups share it.
                if (item.Name != string.Empty)
                {
                    items.Add(item.Group.Name, item.Name);
                }
            }

            // The result is an xmlItems root holding one XmlItem per group, with a name attribute
            // holding the group name and a value attribute holding the display name.
            XElement xml = new XElement("xmlItems", 
                from x in items
                select new XElement("XmlItem", new XAttribute("name", x.Key), new XAttribute("value", x.Value)));

            await groupsFile.WriteAllTextAsync(xml.ToString());
        }

        private void onDiscoveredGroup(object sender, GroupDiscoveredEventArgs e)
        {
            int deviceId = 0;

            // Events with no device, or with a group DeviceId of 0, are dropped before reaching
            // the view model.
            if ((null == e.Device) || (e.Group.DeviceId == 0))
            {
                return;
            }

            if (null != e.Device)
            {
                deviceId = e.Device.DeviceId;
            }

            ((GroupManagerViewModel)this.BindingContext).DiscoveredGroup(deviceId, e.Group.DeviceId, e.Index, e.Group.Version);
        }

        private void onSElectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            // Only clears the highlight, since selecting a row does nothing else.
            groupsView.SelectedItem = null;
        }

        private void initializeControls() 
        {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);

            // Reusing the existing Instance keeps group state across page instances.
            if (GroupManagerViewModel.Instance == null)
            {
                this.BindingContext = new GroupManagerViewModel();
            }
            else
            {
                this.BindingContext = GroupManagerViewModel.Instance;
            }

            Styler.GetInstance().MakeupButton(btnAdd, Styler.buttonStyle.Blue | Styler.buttonStyle.Title);
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);

            Styler.GetInstance().MakeupView(groupsView, Styler.viewStyle.Transparent);
        }

        public void Dispose()
        {
            // Without this call the event keeps a reference to the page and its handler keeps
            // running.
            DependencyService.Get<IDataModelApi>().onDiscoveredGroup -= onDiscoveredGroup;
        }
    }
}
