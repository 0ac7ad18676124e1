/*
 * Lets the user choose a custom colour on a wheel for one device and shows it as 0–255 RGB values.
 * On validation the colour is written back to the fixed-colour tab of the ColorPage just below
 * this page. When a special-day or weekly-schedule timed effect is being edited, it becomes that
 * timed effect and the ColorPage is also dropped. Otherwise it is sent to the device over the mesh
 * and mirrored in both view models. Either way the page then removes itself.
 */
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Control;
using Priravex.Localization;
using Priravex.Services;
using Priravex.Tools;
using Priravex.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Priravex.Pages {
    public partial class ColorWheelPage : ContentPage {
        private Color selectedColor;
        private BusinessLibrary.Devices.Device _device;

        public ColorWheelPage(Color currentCustomColor, BusinessLibrary.Devices.Device device) {
            InitializeComponent();
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            Styler.GetInstance().MakeupButton(btnValidate, Styler.buttonStyle.Blue | Styler.buttonStyle.Title);
            Styler.GetInstance().MakeupLabel(lblColorSelected, Styler.labelStyle.GrayText);
            selectedColor = currentCustomColor;
            setLabelText();
            lblContext.Text = device.LocalName;
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            _device = device;
            NavigationPage.SetBackButtonTitle(this, "");
            initializeToolbar();
        }

        private void initializeToolbar() {
            ToolBarPriravex.SetParent(this);
            ToolbarItems.Add(ToolBarPriravex.LoadItemSecurity());
            ToolbarItems.Add(ToolBarPriravex.LoadItemAssociation());
        }

        protected override void OnAppearing() {
            ToolBarPriravex.SetParent(this);
        }

        public void colorWheel_SelectedColorUpdated(object sender, SelectedColorChangedEventArgs args) {
            selectedColor = args.SelectedColor;
            setLabelText();
        }

        private void setLabelText() {
            // Black shows an empty label instead of 0 0 0.
            if(selectedColor == Color.Black) {
                lblColorSelected.Text = string.Empty;
                return;
            }
            // Components are 0–1 doubles scaled by 255 and truncated, so R 0.5 gives 127 and 1.0
            // gives 255; padding to three characters keeps the label width steady.
            lblColorSelected.Text = string.Format(LocalizedStrings.colorPage_customRGB, ((int)(selectedColor.R * 255d)).ToString().PadRight(3), ((int)(selectedColor.G * 255d)).ToString().PadRight(3), ((int)(selectedColor.B * 255d)).ToString().PadRight(3));
        }
        
        /// <summary>
        /// Relies on the page under this one being a ColorPage whose first tab is a ColorFixePage,
        /// so that tab reopens showing the chosen colour.
        /// </summary>
        public void btnValidate_Clicked(object sender, System.EventArgs args) {
            ((ColorFixePage) ((ColorPage) Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]).Children[0]).currentCustomColor = selectedColor;
            switch(TimedEffectsService.Instance.TimedEffectMode) {
                case TimedEffectMode.SpecialDay :
                case TimedEffectMode.WeeklySchedule :
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, selectedColor));
                    // The ColorPage is removed too, so once this page goes, navigation lands on
                    // the page that opened the colour picker.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    break;
                default:
                    // Each channel is truncated to a byte; 1.0 × 255 gives 255, which still fits.
                    MeshHelper.SendColorX1(_device.DeviceId, (byte)(selectedColor.R * 255), (byte)(selectedColor.G * 255), (byte)(selectedColor.B * 255));
                    // The device's stored effect is updated so the app's state matches the colour
                    // just sent.
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, selectedColor);
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, selectedColor);
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, selectedColor);
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
            // Removed last, because the Count - 2 lookups above expect this page to still be on
            // top of the stack.
            Navigation.RemovePage(this);
        }
    }
}
