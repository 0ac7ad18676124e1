/*
 * Builds an editor page for one effect's parameters and applies the result to a device or to the
 * timed-effect schedule. The constructor copies the effect's id, name and V2 flag into
 * currentEffect. It then walks the parameter list, filling up to four slots (Param_1..Param_4) in
 * order. Parameters of type "none" get only their hex default; "color" parameters get a tappable
 * swatch that opens an action sheet of colour choices; "time" parameters get a slider. Each widget
 * writes its slot of currentEffect as the user edits. BtnValidate_Clicked then hands that same
 * object on and removes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Priravex.BusinessLibrary.Animation;
using Priravex.BusinessLibrary.Animation.Meta;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Control;
using Priravex.Interface;
using Priravex.Services;
using Priravex.Tools;
using Priravex.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

using Device = Priravex.BusinessLibrary.Devices.Device;
using Effect = Priravex.BusinessLibrary.Devices.Effect;

namespace Priravex.Pages
{
        public partial class EffectPage : ContentPage
        {
                /// <summary>
                /// Target device; its CurrentFX seeds the slot values when it is already running
                /// this effect, and it receives the effect in the default validate branch.
                /// </summary>
                private Device device;
                /// <summary>
                /// Colour name to colour, filled from Animation.Colors. A colour parameter's Value
                /// is a position in this dictionary's enumeration order (read with ElementAt), not
                /// a name. A repeated name overwrites the earlier colour, so Count is the number of
                /// distinct names.
                /// </summary>
                Dictionary<string, Color> colors = new Dictionary<string, Color>();
                /// <summary>
                /// The effect being edited; every widget callback writes into this one instance,
                /// and validation passes that same instance to the service or device.
                /// </summary>
                Effect currentEffect = new Effect();
                public EffectPage(Priravex.BusinessLibrary.Animation.Meta.Effect effect, Device device)
                {
                        // InitializeComponent must run first so btnValidate, lblContext and
                        // slWidgets exist before they are styled or filled.
                        InitializeComponent();
                        Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
                        Styler.GetInstance().MakeupButton(btnValidate, Styler.buttonStyle.Blue | Styler.buttonStyle.Title);

                        lblContext.Text = effect.Name;
                        Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
                        this.device = device;
                        NavigationPage.SetBackButtonTitle(this, "");

                        // The effect id is read as hex, so "1A" becomes 26. A non-hex id throws
                        // FormatException, and anything above FF throws OverflowException. This id
                        // must be set before the parameter loop, because the pickers compare it
                        // with device.CurrentFX.CurrentEffect.
                        currentEffect.CurrentEffect = byte.Parse(effect.Id, System.Globalization.NumberStyles.HexNumber);
                        currentEffect.Name = effect.Name;
                        currentEffect.V2 = effect.V2;

                        // The dictionary must be complete before the loop, since addColorPicker
                        // indexes into it.
                        foreach (XmlColor color in Priravex.BusinessLibrary.Animation.Animation.Colors)
                        {
                                colors[color.Name] = Color.FromRgb(color.R, color.G, color.B);
                        }

                        // Slot counter: only the three recognised types advance it. A parameter of
                        // any other type is skipped without taking a slot, so the next recognised
                        // one moves up into its position.
                        int index = 0;
                        foreach (Parameter parameter in effect.parameters)
                        {
                                // Type matching trims and lowercases, so " None " and "NONE" also
                                // match.
                                if (parameter.Type.Trim().ToLower() == "none")
                                {
                                        // "none" parameters have no widget and always take their
                                        // hex default, even when the device is running this
                                        // effect. An index above 3 matches no case, so nothing is
                                        // stored.
                                        switch (index)
                                        {
                                                case 0:
                                                        currentEffect.Param_1.Name = parameter.Name;
                                                        currentEffect.Param_1.TypeEffect = EffectParam.Type.NONE;
                                                        currentEffect.Param_1.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                        break;
                                                case 1:
                                                        currentEffect.Param_2.Name = parameter.Name;
                                                        currentEffect.Param_2.TypeEffect = EffectParam.Type.NONE;
                                                        currentEffect.Param_2.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                        break;
                                                case 2:
                                                        currentEffect.Param_3.Name = parameter.Name;
                                                        currentEffect.Param_3.TypeEffect = EffectParam.Type.NONE;
                                                        currentEffect.Param_3.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                        break;
                                                case 3:
                                                        currentEffect.Param_4.Name = parameter.Name;
                                                        currentEffect.Param_4.TypeEffect = EffectParam.Type.NONE;
                                                        currentEffect.Param_4.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                        break;
                                        }
                                        index++;
                                        continue;
                                }

                                // Colour slots are seeded and bound inside addColorPicker; index
                                // is only advanced after it returns.
                                if (parameter.Type.Trim().ToLower() == "color")
                                {
                                        addColorPicker(index, parameter);
                                        index++;
                                        continue;
                                }

                                // Time slots get a slider built by addTimePicker.
                                if (parameter.Type.Trim().ToLower() == "time")
                                {
                                        addTimePicker(index, parameter);
                                        index++;
                                        continue;
                                }
                        }
                }

                /// <summary>
                /// Applies the edited effect according to the service's current mode, then removes
                /// this page from the navigation stack.
                /// </summary>
                private void BtnValidate_Clicked(object sender, EventArgs args)
                {
                        switch (TimedEffectsService.Instance.TimedEffectMode)
                        {
                                // In SpecialDay mode the effect goes to the timed-effects service
                                // only. Nothing is sent to the device and its CurrentFX is left as
                                // it was.
                                case TimedEffectMode.SpecialDay:
                                        TimedEffectsService.Instance.SetTimedEffect(currentEffect);
                                        // Drops the first stored animation with the same effect
                                        // id, then appends this one. The list thus ends up holding
                                        // the newly edited parameters for this id.
                                        ColorAnimatedPage.Animations.Remove(ColorAnimatedPage.Animations.Find(item => item.CurrentEffect == currentEffect.CurrentEffect));
                                        ColorAnimatedPage.Animations.Add(currentEffect);
                                        Navigation.RemovePage(this);
                                        break;
                                // WeeklySchedule takes exactly the same steps as SpecialDay.
                                case TimedEffectMode.WeeklySchedule:
                                        TimedEffectsService.Instance.SetTimedEffect(currentEffect);
                                        ColorAnimatedPage.Animations.Remove(ColorAnimatedPage.Animations.Find(item => item.CurrentEffect == currentEffect.CurrentEffect));
                                        ColorAnimatedPage.Animations.Add(currentEffect);
                                        Navigation.RemovePage(this);
                                        break;
                                // Any other mode applies the effect live to the device.
                                default:
                                        // CurrentFX is updated before sending. When this page is
                                        // opened again for the same effect, the pickers will then
                                        // seed from these values.
                                        device.CurrentFX = currentEffect;
                                        MeshHelper.SendEffect(device.DeviceId, currentEffect);
                                        ColorAnimatedPage.Animations.Remove(ColorAnimatedPage.Animations.Find(item => item.CurrentEffect == currentEffect.CurrentEffect));
                                        ColorAnimatedPage.Animations.Add(currentEffect);
                                        // Both view models are told to show the animation icon for
                                        // this device id.
                                        LEDViewModel.GetInstance.ShowAnimIcon(device.DeviceId);
                                        GroupManagerViewModel.Instance.ShowAnimIcon(device.DeviceId);
                                        Navigation.RemovePage(this);
                                        break;
                        }
                }

                /// <summary>
                /// Adds a labelled slider for a time parameter and binds it to slot index.
                /// </summary>
                void addTimePicker(int index, Parameter parameter)
                {
                        // The slider covers 5..255 and starts at the hex default. Xamarin clamps
                        // Value into that range, so a default of "03" shows as 5. The stored slot
                        // value stays 3 until the slider moves.
                        Slider slider = new Slider(5, 255, int.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber));
                        slider.HorizontalOptions = LayoutOptions.FillAndExpand;

                        // When the device is already running this effect, its current slot value
                        // is shown instead of the default, so reopening keeps the user's last
                        // setting.
                        if (device.CurrentFX.CurrentEffect == currentEffect.CurrentEffect)
                        {
                                switch (index)
                                {
                                        case 0:
                                                currentEffect.Param_1.Value = device.CurrentFX.Param_1.Value;
                                                slider.Value = device.CurrentFX.Param_1.Value;
                                                break;
                                        case 1:
                                                currentEffect.Param_2.Value = device.CurrentFX.Param_2.Value;
                                                slider.Value = device.CurrentFX.Param_2.Value;
                                                break;
                                        case 2:
                                                currentEffect.Param_3.Value = device.CurrentFX.Param_3.Value;
                                                slider.Value = device.CurrentFX.Param_3.Value;
                                                break;
                                        case 3:
                                                currentEffect.Param_4.Value = device.CurrentFX.Param_4.Value;
                                                slider.Value = device.CurrentFX.Param_4.Value;
                                                break;
                                }
                        }
                        else
                        {
                                // Otherwise the slot starts from the parameter's hex default,
                                // parsed as a byte.
                                switch (index)
                                {
                                        case 0:
                                                currentEffect.Param_1.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                slider.Value = currentEffect.Param_1.Value;
                                                break;
                                        case 1:
                                                currentEffect.Param_2.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                slider.Value = currentEffect.Param_2.Value;
                                                break;
                                        case 2:
                                                currentEffect.Param_3.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                slider.Value = currentEffect.Param_3.Value;
                                                break;
                                        case 3:
                                                currentEffect.Param_4.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                slider.Value = currentEffect.Param_4.Value;
                                                break;
                                }
                        }

                        // The ValueChanged handlers are attached only after the initial Value is
                        // set, so seeding does not trigger a write back. Later moves store
                        // Convert.ToByte of the slider value, which rounds to the nearest whole
                        // number: 127.6 becomes 128. Indices above 3 get a slider that is not
                        // bound to any slot.
                        switch (index)
                        {
                                case 0:
                                        currentEffect.Param_1.Name = parameter.Name;
                                        currentEffect.Param_1.TypeEffect = EffectParam.Type.TIME;
                                        slider.ValueChanged += (sender, args) =>
                                        {
                                                currentEffect.Param_1.Value = Convert.ToByte(((Slider)sender).Value);
                                        };
                                        break;
                                case 1:
                                        currentEffect.Param_2.Name = parameter.Name;
                                        currentEffect.Param_2.TypeEffect = EffectParam.Type.TIME;
                                        slider.ValueChanged += (sender, args) =>
                                        {
                                                currentEffect.Param_2.Value = Convert.ToByte(((Slider)sender).Value);
                                        };
                                        break;
                                case 2:
                                        currentEffect.Param_3.Name = parameter.Name;
                                        currentEffect.Param_3.TypeEffect = EffectParam.Type.TIME;
                                        slider.ValueChanged += (sender, args) =>
                                        {
                                                currentEffect.Param_3.Value = Convert.ToByte(((Slider)sender).Value);
                                        };
                                        break;
                                case 3:
                                        currentEffect.Param_4.Name = parameter.Name;
                                        currentEffect.Param_4.TypeEffect = EffectParam.Type.TIME;
                                        slider.ValueChanged += (sender, args) =>
                                        {
                                                currentEffect.Param_4.Value = Convert.ToByte(((Slider)sender).Value);
                                        };
                                        break;
                        }

                        // Each parameter adds its own horizontal row to slWidgets, so rows appear
                        // in parameter order.
                        Label label = new Label() { Text = parameter.Name };
                        Styler.GetInstance().MakeupLabel(label, Styler.labelStyle.GrayText);

                        slWidgets.Children.Add(
                                new StackLayout
                                {
                                        Children = { label, slider },
                                        Orientation = StackOrientation.Horizontal,
                                });
                }

                /// <summary>
                /// Adds a labelled colour swatch for a colour parameter. This method fills only the
                /// slot's Value; the slot's Name and TypeEffect are written when the user picks a
                /// colour.
                /// </summary>
                void addColorPicker(int index, Parameter parameter)
                {
                        Label lblColor = new Label();
                        lblColor.HorizontalTextAlignment = TextAlignment.Center;
                        lblColor.VerticalTextAlignment = TextAlignment.Center;
                        Styler.GetInstance().MakeupLabel(lblColor, Styler.labelStyle.GrayText);

                        // The swatch is a fixed 40×40 box showing the selected colour.
                        BoxView box = new BoxView();
                        box.HeightRequest = 40;
                        box.WidthRequest = 40;

                        // The child order is relied on later: the box must be Children[0] and the
                        // name label Children[1]. setColorPickerGesture casts them by position.
                        StackLayout picker = new StackLayout();
                        picker.Orientation = StackOrientation.Horizontal;
                        picker.VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                        picker.Children.Add(box);
                        picker.Children.Add(lblColor);

                        // The seeding rule is the same as for time parameters: the device's
                        // current value if it runs this effect, otherwise the hex default. The
                        // value is a dictionary position, so it must be below colors.Count. For
                        // example, Value 2 shows the third entry's name and colour.
                        if (device.CurrentFX.CurrentEffect == currentEffect.CurrentEffect)
                        {
                                switch (index)
                                {
                                        case 0:
                                                currentEffect.Param_1.Value = device.CurrentFX.Param_1.Value;
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_1.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_1.Value).Value;
                                                break;
                                        case 1:
                                                currentEffect.Param_2.Value = device.CurrentFX.Param_2.Value;
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_2.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_2.Value).Value;
                                                break;
                                        case 2:
                                                currentEffect.Param_3.Value = device.CurrentFX.Param_3.Value;
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_3.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_3.Value).Value;
                                                break;
                                        case 3:
                                                currentEffect.Param_4.Value = device.CurrentFX.Param_4.Value;
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_4.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_4.Value).Value;
                                                break;
                                }
                        }
                        else
                        {
                                switch (index)
                                {
                                        case 0:
                                                currentEffect.Param_1.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_1.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_1.Value).Value;
                                                break;
                                        case 1:
                                                currentEffect.Param_2.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_2.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_2.Value).Value;
                                                break;
                                        case 2:
                                                currentEffect.Param_3.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_3.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_3.Value).Value;
                                                break;
                                        case 3:
                                                currentEffect.Param_4.Value = byte.Parse(parameter.Default, System.Globalization.NumberStyles.HexNumber);
                                                lblColor.Text = colors.ElementAt(currentEffect.Param_4.Value).Key;
                                                box.Color = colors.ElementAt(currentEffect.Param_4.Value).Value;
                                                break;
                                }
                        }


                        // The tap handler is attached after the initial colour is shown; it
                        // captures picker, so later choices update this same box and label.
                        setColorPickerGesture(picker, parameter, index);

                        Label label = new Label()
                        {
                                Text = parameter.Name,
                                HorizontalTextAlignment = TextAlignment.Center,
                                VerticalTextAlignment = TextAlignment.Center
                        };
                        Styler.GetInstance().MakeupLabel(label, Styler.labelStyle.GrayText);

                        // The row is left-aligned with a 15-unit vertical margin and is appended
                        // after any earlier parameter rows.
                        slWidgets.Children.Add(
                                new StackLayout
                                {
                                        Children = { label, picker },
                                        Orientation = StackOrientation.Horizontal,
                                        VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false),
                                        HorizontalOptions = new LayoutOptions(LayoutAlignment.Start, false),
                                        Margin = new Thickness(0, 15),
                                }
                        );
                }

                /// <summary>
                /// Makes the picker row tappable. Each tap builds a new action sheet with one
                /// option per colour, in dictionary order.
                /// </summary>
                void setColorPickerGesture(StackLayout picker, Parameter parameter, int index)
                {

                        var tapGestureRecognizer = new TapGestureRecognizer();
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {
                                // The sheet is titled with the parameter name. It is shown as a
                                // normal sheet rather than a bottom sheet.
                                var actionSheetConfig = new Acr.UserDialogs.ActionSheetConfig()
                                     .SetTitle(parameter.Name).SetUseBottomSheet(false).SetCancel(null, null);

                                // The loop index is copied into color so that each option's
                                // callback keeps its own position. The for variable is shared
                                // across iterations and would hold colors.Count by the time a
                                // callback runs.
                                for (int count = 0; count < colors.Count; count++)
                                {
                                        int color = count;
                                        Splat.IBitmap image = null;
                                        try
                                        {
                                                // When the dialog service supports it, the icon tint
                                                // is registered before the image loads. Xamarin
                                                // colour channels run 0..1 and are scaled to 0..255
                                                // with truncation, so R 0.5 becomes 127.
                                                if (Acr.UserDialogs.UserDialogs.Instance is ICustomUserDialog)
                                                {
                                                        (Acr.UserDialogs.UserDialogs.Instance as ICustomUserDialog).AddIconColor((int)(colors.ElementAt(color).Value.R * 255), (int)(colors.ElementAt(color).Value.G * 255), (int)(colors.ElementAt(color).Value.B * 255));
                                                }
                                                // The template image is loaded synchronously by
                                                // blocking on Result. Any failure here or in the
                                                // tint call is swallowed, leaving image null, so
                                                // that option appears without an icon.
                                                image = Splat.BitmapLoader.Current.LoadFromResource("template.png", 26, 26).Result;
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // Each option's callback writes the slot for this picker's
                                        // index: name, COLOR type, and the chosen dictionary
                                        // position as a byte. It then refreshes the label
                                        // (Children[1]) and the box (Children[0]). An index above
                                        // 3 adds no options.
                                        switch (index)
                                        {
                                                case 0:
                                                        actionSheetConfig.Add(colors.ElementAt(color).Key, () =>
                                                        {
                                                                currentEffect.Param_1.Name = parameter.Name;
                                                                currentEffect.Param_1.TypeEffect = EffectParam.Type.COLOR;
                                                                currentEffect.Param_1.Value = (byte)color;
                                                                ((Label)(picker.Children[1])).Text = colors.ElementAt(color).Key;
                                                                ((BoxView)(picker.Children[0])).Color = colors.ElementAt(color).Value;
                                                        }, image);
                                                        break;
                                                case 1:

                                                        actionSheetConfig.Add(colors.ElementAt(color).Key, () =>
                                                        {
                                                                currentEffect.Param_2.Name = parameter.Name;
                                                                currentEffect.Param_2.TypeEffect = EffectParam.Type.COLOR;
                                                                currentEffect.Param_2.Value = (byte)color;
                                                                ((Label)(picker.Children[1])).Text = colors.ElementAt(color).Key;
                                                                ((BoxView)(picker.Children[0])).Color = colors.ElementAt(color).Value;
                                                        }, image);
                                                        break;
                                                case 2:

                                                        actionSheetConfig.Add(colors.ElementAt(color).Key, () =>
                                                        {
                                                                currentEffect.Param_3.Name = parameter.Name;
                                                                currentEffect.Param_3.TypeEffect = EffectParam.Type.COLOR;
                                                                currentEffect.Param_3.Value = (byte)color;
                                                                ((Label)(picker.Children[1])).Text = colors.ElementAt(color).Key;
                                                                ((BoxView)(picker.Children[0])).Color = colors.ElementAt(color).Value;
                                                        }, image);
                                                        break;
                                                case 3:

                                                        actionSheetConfig.Add(colors.ElementAt(color).Key, () =>
                                                        {
                                                                currentEffect.Param_4.Name = parameter.Name;
                                                                currentEffect.Param_4.TypeEffect = EffectParam.Type.COLOR;
                                                                currentEffect.Param_4.Value = (byte)color;
                                                                ((Label)(picker.Children[1])).Text = colors.ElementAt(color).Key;
                                                                ((BoxView)(picker.Children[0])).Color = colors.ElementAt(color).Value;
                                                        }, image);
                                                        break;

                                        }
                                }
                                // The sheet is shown without awaiting; the selection is applied
                                // later through the option callbacks.
                                Acr.UserDialogs.UserDialogs.Instance.ActionSheet(actionSheetConfig);
                        };

                        // The recognizer sits on the whole picker row, so tapping either the box
                        // or its label opens the sheet.
                        picker.GestureRecognizers.Add(tapGestureRecognizer);
                }
        }
}
