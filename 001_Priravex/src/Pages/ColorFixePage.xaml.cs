/*
 * Shows a fixed-colour picker for one mesh lighting device or group, with preset swatches, a
 * custom-colour swatch, a colour-wheel image and a power button. The constructor styles the
 * swatches and shows or hides the pink and custom swatches by device type and capability. It then
 * fills in the swatch colours and calls setSelection to highlight the swatch matching the device's
 * CurrentFX. Each swatch handler either passes the effect to TimedEffectsService and closes the
 * page, when a special-day or weekly-schedule mode is active, or sends it over the mesh, stores it
 * in CurrentFX and refreshes the list view models. On the direct path CurrentFX is updated before
 * setSelection runs, because the highlight is computed from it.
 */
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Control;
using Priravex.Services;
using Priravex.Tools;
using Priravex.ViewModel;
using System;
using Xamarin.Forms;

namespace Priravex.Pages
{
    public partial class ColorFixePage : ContentPage
    {
        #region Member and Property

        /// <summary>
        /// Device or group whose colour this page edits; every handler reads its DeviceId or
        /// CurrentFX, and the constructor dereferences it, so it must not be null.
        /// </summary>
        private BusinessLibrary.Devices.Device _device;            //devise associé

        /// <summary>
        /// Colour shown on the custom swatch; OnAppearing copies it back onto rbCustomColor, so a
        /// value assigned while the page is hidden appears when the page is shown again.
        /// </summary>
        public Color currentCustomColor    { get; set; }
        /// <summary>
        /// Value written to the view model's Selection property of the highlighted swatch; every
        /// other swatch gets defaultWidth (0.5) from clearSelection.
        /// </summary>
        const float selectionWidth = 3f;
        const float defaultWidth = 0.5f;

        /// <summary>
        /// Set after onCustomButtonTouched finishes; on Android the next long press on the custom
        /// swatch only clears it and returns instead of opening the colour wheel.
        /// </summary>
        private bool clickedProcessed = false;

        #endregion


        #region Init

        /// <summary>
        /// The order matters: styling and visibility come first, then swatch colours, and the view
        /// model is created just before setSelection, which casts BindingContext to
        /// ColorFixeViewModel and would throw on any other context.
        /// </summary>
        public ColorFixePage(Color currentCustomColor, BusinessLibrary.Devices.Device device)
        {
            InitializeComponent();

            //設置圓角
            double cornerValue = 45;

            // The radius stays 45 on iOS and on any platform not listed, and becomes 180 on
            // Android; the same value goes to all nine swatches below.
            Xamarin.Forms.Device.OnPlatform(iOS: () => cornerValue = 45, Android: () => cornerValue = 180);

            rbRed.CornerRadius = cornerValue;
            rbGreen.CornerRadius = cornerValue;
            rbBlue.CornerRadius = cornerValue;
            rbYellow.CornerRadius = cornerValue;
            rbLightBlue.CornerRadius = cornerValue;
            rbPurple.CornerRadius = cornerValue;
            rbWhite.CornerRadius = cornerValue;
            rbPink.CornerRadius = cornerValue;
            rbCustomColor.CornerRadius = cornerValue;
            //コライダータップをつける。
            var wheelTap = new TapGestureRecognizer();
            // Tapping the wheel image applies the custom swatch's colour at once; see
            // onWheelTapped.
            wheelTap.Tapped += onWheelTapped;
            imgWheel.GestureRecognizers.Add(wheelTap);

            //色を初期化する。
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);

            //button
            Styler.GetInstance().MakeupButton(btnOnOff, Styler.buttonStyle.Gray | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);

            //RoundedBox
            rbRed.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbGreen.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbBlue.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbYellow.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbLightBlue.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbPurple.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbWhite.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbPink.BorderColor = Color.FromHex(ColorPreset.AndroidGray);
            rbCustomColor.BorderColor = Color.FromHex(ColorPreset.AndroidGray);

            //パラメータを初期化する。
            this._device = device;
            rbCustomColor.Color = this.currentCustomColor;
            // The parameter shadows the property, so this. is needed to store it; the custom
            // swatch is then painted from the stored value.
            this.currentCustomColor = currentCustomColor;
            rbCustomColor.Color = this.currentCustomColor;

            // The header label shows the device's LocalName.
            lblContext.Text = _device.LocalName;
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);

            //不同设備所代表的颜色统一控制
            if (_device is SingleDevice)
            {
                // For a single device the pink and custom swatches and the custom row are shown
                // only when SupportX1 returns true; both of those swatches apply RGB_COLOR effects
                // through SendColorX1.
                if (!_device.SupportX1())
                {
                    rlCustomColor.IsEnabled = false;
                    rlCustomColor.IsVisible = false;

                    rbCustomColor.IsVisible = false;
                    rbCustomColor.IsEnabled = false;

                    rbPink.IsVisible = false;
                    rbPink.IsEnabled = false;
                }
                else
                {
                    rlCustomColor.IsEnabled = true;
                    rlCustomColor.IsVisible = true;

                    rbCustomColor.IsVisible = true;
                    rbCustomColor.IsEnabled = true;

                    rbPink.IsVisible = true;
                    rbPink.IsEnabled = true;
                }
            }
            else if(_device is GroupDevice)
            {
                // For a group the swatches are hidden when DeviceManager reports that the group
                // contains a V2 device, and shown otherwise. A device that is neither SingleDevice
                // nor GroupDevice skips both branches and keeps its XAML settings.
                if (DeviceManager.GetInstance().GroupContainV2Device(_device.DeviceId))
                {
                    rlCustomColor.IsEnabled = false;
                    rlCustomColor.IsVisible = false;

                    rbCustomColor.IsVisible = false;
                    rbCustomColor.IsEnabled = false;

                    rbPink.IsVisible = false;
                    rbPink.IsEnabled = false;
                }
                else
                {
                    rlCustomColor.IsEnabled = true;
                    rlCustomColor.IsVisible = true;

                    rbCustomColor.IsVisible = true;
                    rbCustomColor.IsEnabled = true;

                    rbPink.IsVisible = true;
                    rbPink.IsEnabled = true;
                }
            }

            // Swatch colours come from ColorPreset hex strings. Pink's colour is read back later
            // by setSelection and onPinkButtonTouched, so it must be set before either of them
            // runs.
            rbRed.Color = Color.FromHex(ColorPreset.Red);
            rbGreen.Color = Color.FromHex(ColorPreset.Green);
            rbBlue.Color = Color.FromHex(ColorPreset.Blue);

            // Yellow and white use the X1 preset shades when the device supports X1; the yellow
            // and white handlers repeat the same choice for the list icons.
            if (device.SupportX1())
            {
                rbYellow.Color = Color.FromHex(ColorPreset.YellowX1);
                rbWhite.Color = Color.FromHex(ColorPreset.FullWhiteX1);
            }
            else
            {
                rbYellow.Color = Color.FromHex(ColorPreset.Yellow);
                rbWhite.Color = Color.FromHex(ColorPreset.FullWhite);
            }

            rbLightBlue.Color = Color.FromHex(ColorPreset.LightBlue);
            rbPurple.Color = Color.FromHex(ColorPreset.Purple);
            rbPink.Color = Color.FromHex(ColorPreset.Pink);

            // A fresh view model is made for each page; setSelection and clearSelection cast
            // BindingContext to ColorFixeViewModel, so it must be in place before the setSelection
            // call below.
            BindingContext = new ColorFixeViewModel();

            //选中装填
            setSelection();
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from ColorWheelPage. It
        /// repaints the custom swatch from currentCustomColor and recomputes the highlight from
        /// CurrentFX.
        /// </summary>
        protected override void OnAppearing()
        {
            rbCustomColor.Color = currentCustomColor;
            setSelection();

            base.OnAppearing();
        }

        #endregion


        #region ControlEvent

        /// <summary>
        /// Applies the custom swatch colour straight to the device. It does not consult
        /// TimedEffectsService, so it sends over the mesh in every mode, then refreshes
        /// LEDViewModel and SpecialDaysCalendarViewModel.
        /// </summary>
        private void onWheelTapped(object sender, EventArgs args)
        {
            // Color components are doubles in 0..1; multiplying by 255 and casting to byte
            // truncates, so 0.5 gives 127.5 and is sent as 127, while 1.0 gives 255.
            MeshHelper.SendColorX1(_device.DeviceId, (byte)(rbCustomColor.Color.R * 255), (byte)(rbCustomColor.Color.G * 255), (byte)(rbCustomColor.Color.B * 255));
            // Stores the colour as an RGB_COLOR effect, so setSelection takes the RGB branch and
            // compares it with pink.
            _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, rbCustomColor.Color);
            LEDViewModel.GetInstance.UpdateDeviceColor(_device, rbCustomColor.Color);
            SpecialDaysCalendarViewModel.GetInstance.UpdateDeviceColor(_device, rbCustomColor.Color);

            // Recomputed after CurrentFX changes, so the highlight follows the colour just sent.
            setSelection();
        }

        /// <summary>
        /// Recomputes the highlighted swatch from _device.CurrentFX by clearing all nine and then
        /// marking one or none. SIMPLE_COLOR effects pick a preset by index in Param_2, and any
        /// other effect type is read as an RGB colour in Param_1..3.
        /// </summary>
        private void setSelection()
        {
            var page = (ColorFixeViewModel)BindingContext;
            // Clearing first means at most one swatch carries selectionWidth afterwards.
            clearSelection();

            if (_device.CurrentFX.CurrentEffect == (byte)BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR)
            {
                // Param_2 holds the preset index: 0 red, 1 green, 2 blue, 3 yellow, 4 light blue,
                // 5 purple, 6 white. Any other value falls to the default case and leaves every
                // swatch unhighlighted.
                switch (_device.CurrentFX.Param_2.Value)
                {
                    case 0:
                        page.SelectionRed = selectionWidth;
                        break;
                    case 1:
                        page.SelectionGreen = selectionWidth;
                        break;
                    case 2:
                        page.SelectionBlue = selectionWidth;
                        break;
                    case 3:
                        page.SelectionYellow = selectionWidth;
                        break;
                    case 4:
                        page.SelectionLightBlue = selectionWidth;
                        break;
                    case 5:
                        page.SelectionPurple = selectionWidth;
                        break;
                    case 6:
                        page.SelectionWhite = selectionWidth;
                        break;
                    default: break;
                }
            }
            else
            {
                // Compares the stored RGB values with pink's components scaled to 0..255; for
                // example, a component of 1.0 scales to 255 and matches a stored 255. Any RGB
                // value that differs from pink, and any effect type other than SIMPLE_COLOR,
                // highlights the custom swatch.
                if (_device.CurrentFX.Param_1.Value == rbPink.Color.R * 255 && _device.CurrentFX.Param_2.Value == rbPink.Color.G * 255 && _device.CurrentFX.Param_3.Value == rbPink.Color.B * 255)
                    page.SelectionPink = selectionWidth;
                else
                    page.SelectionCustomColor = selectionWidth;
            }

            BindingContext = page;
        }

        /// <summary>
        /// Resets all nine Selection properties to defaultWidth, changing the bound view model in
        /// place; BindingContext must already be a ColorFixeViewModel.
        /// </summary>
        private void clearSelection()
        {
            var page = (ColorFixeViewModel)BindingContext;

            page.SelectionRed = defaultWidth;
            page.SelectionGreen = defaultWidth;
            page.SelectionBlue = defaultWidth;
            page.SelectionYellow = defaultWidth;
            page.SelectionLightBlue = defaultWidth;
            page.SelectionPurple = defaultWidth;
            page.SelectionWhite = defaultWidth;
            page.SelectionPink = defaultWidth;
            page.SelectionCustomColor = defaultWidth;
        }

        /// <summary>
        /// Opens ColorWheelPage with the current custom colour and device. On Android, if
        /// clickedProcessed was set by a tap already handled on the custom swatch, the flag is
        /// cleared and nothing opens; a later long press then opens the page.
        /// </summary>
        public void rbCustomColor_LongPressed(object sender, EventArgs args)
        {
            //双重进入とバグの対処
            if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.Android && clickedProcessed)
            {
                clickedProcessed = false;
                return;
            }

            // PushAsync is not awaited, so the handler returns as soon as navigation starts.
            Navigation.PushAsync(new ColorWheelPage(currentCustomColor, _device));
        }

        /// <summary>
        /// Red preset. In SpecialDay or WeeklySchedule mode the effect goes to TimedEffectsService
        /// and the page closes without sending anything to the device. In any other mode the colour
        /// is sent over the mesh and stored in CurrentFX, and the LED and group list view models
        /// get the new colour and icon.
        /// </summary>
        private void onRedButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.RED));
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    setSelection();
                    // Closes this page once the timed effect is handed over; the call is not
                    // awaited.
                    Navigation.PopAsync();
                    break;
                default:
                    // The steps run in this order: send, store CurrentFX, update the lists, then
                    // setSelection, so the highlight reflects the effect just sent.
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.RED);
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.RED);
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    // The lists receive the preset's display colour from ColorPreset, not the
                    // BasicColor value sent to the device.
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Red));
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Red));
                    setSelection();
                    // Marks the device's entry in both lists with a colour icon after its colour
                    // is updated.
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// Green preset, with the same flow as onRedButtonTouched using BasicColor.GREEN and
        /// ColorPreset.Green.
        /// </summary>
        private void onGreenButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.GREEN));
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.GREEN);
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.GREEN);
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Green));
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Green));
                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// Blue preset, with the same flow as onRedButtonTouched using BasicColor.BLUE and
        /// ColorPreset.Blue.
        /// </summary>
        private void onBlueButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.BLUE));
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.BLUE);
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.BLUE);
#pragma warning restore CS0618 // 型またはメンバーが旧型式です
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Blue));
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Blue));
                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// Yellow preset, with the same flow as the red handler except that the display colour
        /// given to the lists depends on SupportX1; the mesh command is BasicColor.YELLOW either
        /// way.
        /// </summary>
        private void onYellowButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型またはメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.YELLOW));
#pragma warning restore CS0618 // 型が旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.YELLOW);
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.YELLOW);
#pragma warning restore CS0618 // 型又はメンバーが旧型式です

                    // Matches the constructor's swatch choice, so the list icon and rbYellow show
                    // the same shade.
                    if(_device.SupportX1())
                    {
                        LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.YellowX1));
                        GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.YellowX1));
                    }
                    else
                    {
                        LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Yellow));
                        GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Yellow));
                    }

                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }

           
        }

        /// <summary>
        /// Light blue preset, with the same flow as onRedButtonTouched using BasicColor.LIGHT_BLUE
        /// and ColorPreset.LightBlue.
        /// </summary>
        private void onLightBlueButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.LIGHT_BLUE));
#pragma warning restore CS0618 // 型又はメンバーが旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.LIGHT_BLUE);
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.LIGHT_BLUE);
#pragma warning restore CS0618 // 型又はメンバーが旧型式です
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.LightBlue));
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.LightBlue));
                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// Purple preset, with the same flow as onRedButtonTouched using BasicColor.PURPLE and
        /// ColorPreset.Purple.
        /// </summary>
        private void onPurpleButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.PURPLE));
#pragma warning restore CS0618 // 型又はメンバーが旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.PURPLE);
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.PURPLE);
#pragma warning restore CS0618 // 型又はメンバーが旧型式です
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Purple));
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.Purple));
                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// White preset, with the same flow as the red handler; the list colour depends on
        /// SupportX1, and the mesh command is BasicColor.WHITE either way.
        /// </summary>
        private void onWhiteButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.WHITE));
#pragma warning restore CS0618 // 型又はメンバーが旧型式です
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendBasicColor(_device.DeviceId, BasicColor.WHITE);
#pragma warning disable CS0618 // 型又はメンバーが旧型式です
                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.SIMPLE_COLOR, BasicColor.WHITE);
#pragma warning restore CS0618 // 型又はメンバーが旧型式です

                    // The same X1 choice the constructor makes for rbWhite.
                    if(_device.SupportX1())
                    {
                        LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.FullWhiteX1));
                        GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.FullWhiteX1));
                    }
                    else 
                    {
                        LEDViewModel.GetInstance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.FullWhite));
                        GroupManagerViewModel.Instance.UpdateDeviceColor(_device, Color.FromHex(ColorPreset.FullWhite));
                    }

                    
                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
            
        }
        /// <summary>
        /// Pink is sent as an RGB colour through SendColorX1 rather than as a basic colour, and
        /// stored as RGB_COLOR; setSelection recognises it by comparing Param_1..3 with
        /// rbPink.Color.
        /// </summary>
        private void onPinkButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
                    // In timed mode the RGB_COLOR effect is built straight from the swatch's
                    // Color.
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, rbPink.Color));
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    // Uses the same 0..1 to byte truncation as onWheelTapped.
                    MeshHelper.SendColorX1(_device.DeviceId, (byte)(rbPink.Color.R * 255), (byte)(rbPink.Color.G * 255), (byte)(rbPink.Color.B * 255));

                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, rbPink.Color);
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, rbPink.Color);
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, rbPink.Color);

                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
        }

        /// <summary>
        /// Applies the custom swatch colour the same way onPinkButtonTouched applies pink, using
        /// rbCustomColor.Color in both branches.
        /// </summary>
        private void onCustomButtonTouched(object sender, EventArgs args)
        {
            switch (TimedEffectsService.Instance.TimedEffectMode)
            {
                case TimedEffectMode.SpecialDay:
                case TimedEffectMode.WeeklySchedule:
                    TimedEffectsService.Instance.SetTimedEffect(BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, rbCustomColor.Color));
                    setSelection();
                    Navigation.PopAsync();
                    break;
                default:
                    MeshHelper.SendColorX1(_device.DeviceId, (byte)(rbCustomColor.Color.R * 255), (byte)(rbCustomColor.Color.G * 255), (byte)(rbCustomColor.Color.B * 255));

                    _device.CurrentFX = BusinessLibrary.Devices.Effect.GetEffect(BusinessLibrary.Devices.Effect.Type.RGB_COLOR, rbCustomColor.Color);
                    LEDViewModel.GetInstance.UpdateDeviceColor(_device, rbCustomColor.Color);
                    GroupManagerViewModel.Instance.UpdateDeviceColor(_device, rbCustomColor.Color);

                    setSelection();
                    LEDViewModel.GetInstance.ShowColorIcon(_device.DeviceId);
                    GroupManagerViewModel.Instance.ShowColorIcon(_device.DeviceId);
                    break;
            }
            // Set after either branch, including the timed branch that has already started closing
            // the page; the Android long-press handler checks it.
            clickedProcessed = true;
        }

        /// <summary>
        /// Toggles power from GetPowered and the current PowerState. States 0 and 1 use the OFF/ON
        /// commands and any other state uses TMP_OFF/TMP_ON. Each branch sends the command, updates
        /// both lists and stores the new state. For example, a powered device in state 3 gets
        /// TMP_OFF and state 4; if GetPowered then returns false, state 4 leads to TMP_ON and state
        /// 3.
        /// </summary>
        private void onPowerButtonClicked(object send, EventArgs args)
        {
            if (_device.GetPowered())
            {
                // States 0 and 1 both lead to OFF, stored as 0.
                if (_device.PowerState == 1 || _device.PowerState == 0)
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.OFF);
                    LEDViewModel.GetInstance.ShowPowerState(_device.DeviceId, 0);
                    GroupManagerViewModel.Instance.ShowPowerState(_device.DeviceId, 0);
                    _device.PowerState = 0;
                }
                else
                {
                    // Any other state, such as 3 or 4, leads to TMP_OFF, stored as 4.
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.TMP_OFF);
                    LEDViewModel.GetInstance.ShowPowerState(_device.DeviceId, 4);
                    GroupManagerViewModel.Instance.ShowPowerState(_device.DeviceId, 4);
                    _device.PowerState = 4;
                }
            }
            else
            {
                // The same 0/1 test as above, here leading to ON, stored as 1.
                if (_device.PowerState == 0 || _device.PowerState == 1)
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.ON);
                    LEDViewModel.GetInstance.ShowPowerState(_device.DeviceId, 1);
                    GroupManagerViewModel.Instance.ShowPowerState(_device.DeviceId, 1);
                    _device.PowerState = 1;
                }
                else
                {
                    // Any other state leads to TMP_ON, stored as 3.
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.TMP_ON);
                    LEDViewModel.GetInstance.ShowPowerState(_device.DeviceId, 3);
                    GroupManagerViewModel.Instance.ShowPowerState(_device.DeviceId, 3);
                    _device.PowerState = 3;
                }
            }
        }
        #endregion
    }
}
