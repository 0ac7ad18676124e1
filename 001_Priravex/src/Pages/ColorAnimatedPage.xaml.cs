/*
 * Shows the animation effects a mesh device can run, marks the one now in effect and lets the user
 * pick another or toggle power. The running effect comes from the device itself, or from the
 * timed-effect service's current weekly or special-day slot, depending on that service's mode. The
 * constructor and the selection code both compare effect codes with hex ids parsed from the
 * animation metadata. A tap looks up the matching entry in the static Animations list and either
 * hands it to the timed-effect service or sends it to the device. Power changes go out through
 * MeshHelper and are mirrored in two view models.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Animation.Meta;
using Priravex.Tools;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Animation;
using Priravex.ViewModel;
using Priravex.Services;
using Priravex.BusinessLibrary.Mesh;
using Device = Priravex.BusinessLibrary.Devices.Device;
using Effect = Priravex.BusinessLibrary.Devices.Effect;
using Meta = Priravex.BusinessLibrary.Animation.Meta;

namespace Priravex.Pages
{
	public partial class ColorAnimatedPage : ContentPage
	{
		Device device;
		
		/// <summary>
		/// Shared with EffectPage and built again for each page, so the entry of the running effect
		/// is a copy of the shown device's.
		/// </summary>
		public static List<Effect> Animations = new List<Effect>();
		
		public ColorAnimatedPage (Device device)
		{
			InitializeComponent ();
			this.device = device;
			// Runs before Animations is rebuilt below, so the selection it makes relies only on
			// the view model's Effects list and not on this page's copy of the list.
			initializeControls ();
			// The list is emptied first, so entries of another device's page are not reused.
			Animations.Clear ();
			if (Animations.Count == 0) {
				//conversion and identification Meta.Animations into device.Animations
				Effect currentEffect = null;
				// Chooses the effect that counts as running the same way selectCurrentItem does,
				// so the list entry built from it matches the item that ends up selected.
				switch (TimedEffectsService.Instance.TimedEffectMode)
				{
				case TimedEffectMode.None:
					currentEffect = device.CurrentFX;
					break;
				case TimedEffectMode.WeeklySchedule:
					currentEffect = TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect;
					break;
				case TimedEffectMode.SpecialDay:
					currentEffect = TimedEffectsService.Instance.currentSlot.AssociatedEffect;
					break;
				default:
					currentEffect = device.CurrentFX;
					break;
				}
				// Adds one entry per metadata effect, in metadata order, so Find in the tap
				// handler sees every template.
				foreach (Priravex.BusinessLibrary.Animation.Meta.Effect animationMeta in Priravex.BusinessLibrary.Animation.Animation.Effects)
				{
					// Ids are parsed as hex, so an Id of "1A" matches a CurrentEffect of 26. An Id
					// above "FF" makes Byte.Parse throw an OverflowException, and a non-hex Id
					// makes it throw a FormatException.
					if (currentEffect.CurrentEffect == Byte.Parse (animationMeta.Id, NumberStyles.HexNumber)) {
						Animations.Add (currentEffect.Clone ());
					} else {
						Animations.Add (Effect.FromEffectMeta (animationMeta));
					}
				}
			}
		}

		
		/// <summary>
		/// Fills Animations only when it is empty, building every entry from metadata. Unlike the
		/// constructor, it takes nothing from the running effect.
		/// </summary>
		public static void InitListAnimations()
		{
			if(Animations.Count == 0)
			{
				foreach(Meta.Effect animationMeta in Priravex.BusinessLibrary.Animation.Animation.Effects)
				{
					Effect a = Effect.FromEffectMeta (animationMeta);
					Animations.Add (a);
				}
			}
		}

		/// <summary>
		/// The selection set in selectCurrentItem is kept unless the running effect's code is 0x00,
		/// 0x20 or 0x10. For those codes no list item is shown as chosen.
		/// </summary>
		protected override void OnAppearing ()
		{
			switch (TimedEffectsService.Instance.TimedEffectMode) {
			case TimedEffectMode.None:
				if (device.CurrentFX.CurrentEffect == 0x00 || device.CurrentFX.CurrentEffect == 0x20 || device.CurrentFX.CurrentEffect == 0x10) {
					lvAnimationsView.SelectedItem = null;
				}
				break;
			case TimedEffectMode.WeeklySchedule:
				if (TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect.CurrentEffect == 0x00 || TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect.CurrentEffect == 0x20 || TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect.CurrentEffect == 0x10) {
					lvAnimationsView.SelectedItem = null;
				}
				break;
			case TimedEffectMode.SpecialDay:
				if (TimedEffectsService.Instance.currentSlot.AssociatedEffect.CurrentEffect == 0x00 || TimedEffectsService.Instance.currentSlot.AssociatedEffect.CurrentEffect == 0x20 || TimedEffectsService.Instance.currentSlot.AssociatedEffect.CurrentEffect == 0x10) {
					lvAnimationsView.SelectedItem = null;
				}
				break;
			default:
				if (device.CurrentFX.CurrentEffect == 0x00 || device.CurrentFX.CurrentEffect == 0x20 || device.CurrentFX.CurrentEffect == 0x10) {
					lvAnimationsView.SelectedItem = null;
				}
				break;
			}
		}

		void initializeControls()
		{
			Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray );
			Styler.GetInstance().MakeupButton(btnOnOff, Styler.buttonStyle.Gray|Styler.buttonStyle.Title|Styler.buttonStyle.WhiteText);
			this.lblContext.Text = this.device.LocalName;
			Styler.GetInstance().MakeupLabel(this.lblContext, Styler.labelStyle.Gray| Styler.labelStyle.WhiteText);
			// The view model must be set before selectCurrentItem, which casts BindingContext to
			// ColorAnimatedViewModel to reach its Effects.
			BindingContext = new ColorAnimatedViewModel (this.device);
			Styler.GetInstance ().MakeupView (lvAnimationsView, Styler.viewStyle.Transparent);
			selectCurrentItem ();
		}

		void selectCurrentItem ()
		{
			var animlist = ((ColorAnimatedViewModel)(this.BindingContext)).Effects;
			Effect currentAnimationFX = null;
			switch (TimedEffectsService.Instance.TimedEffectMode)
			{
			case TimedEffectMode.None:
				currentAnimationFX = device.CurrentFX;
				break;
			case TimedEffectMode.WeeklySchedule:
				currentAnimationFX = TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect;
				break;
			case TimedEffectMode.SpecialDay:
				currentAnimationFX = TimedEffectsService.Instance.currentSlot.AssociatedEffect;
				break;
			default:
				currentAnimationFX = device.CurrentFX;
				break;
			}
			// The loop has no break, so if two entries share an Id, the last one stays selected.
			for (int i = 0; i < animlist.Count; i++)
				if (currentAnimationFX.CurrentEffect == Byte.Parse (animlist [i].Id, NumberStyles.HexNumber))
					lvAnimationsView.SelectedItem = animlist [i];
		}

		void onSettingsButtonClicked(object sender, EventArgs e)
		{
			// The button's CommandParameter must hold a metadata Effect, or this cast throws.
			Navigation.PushAsync (new EffectPage ((Meta.Effect)((Button)sender).CommandParameter, device));
		}

		void lvAnimationsView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
		}


		void lvAnimationsView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
		    Meta.Effect effectTemplate = ((ListView)sender).SelectedItem as Meta.Effect;
			if (effectTemplate == null) return;
			// Matches by parsed hex Id rather than by reference, because the tapped item is a
			// metadata template and Animations holds device effects.
			Effect selectedFX = Animations.Find (effect => 
				effect.CurrentEffect == Byte.Parse (effectTemplate.Id, NumberStyles.HexNumber));
			if (selectedFX != null)
			{
				// In the two timed modes, the pick is stored through the timed-effect service and
				// the page closes. Otherwise the device's effect is replaced and sent over the
				// mesh, both views show the animation icon, and the page stays open.
				switch(TimedEffectsService.Instance.TimedEffectMode)
				{
			    case TimedEffectMode.SpecialDay:
					TimedEffectsService.Instance.SetTimedEffect(selectedFX);
					Navigation.PopAsync ();
					break;
				case TimedEffectMode.WeeklySchedule:
					TimedEffectsService.Instance.SetTimedEffect(selectedFX);
					Navigation.PopAsync ();
					break;
				default :
					this.device.CurrentFX = selectedFX;
					MeshHelper.SendEffect(device.DeviceId, selectedFX);
					LEDViewModel.GetInstance.ShowAnimIcon (device.DeviceId);
					GroupManagerViewModel.Instance.ShowAnimIcon (device.DeviceId);
					break;
				}
			}

		}

		void btnOnOff_Clicked(object sender, EventArgs e)
		{
			// In each branch the command is sent first, then both view models are updated, and
			// then the device's local PowerState is set. The next tap therefore reads the state
			// just sent. The powered flag and the current PowerState together choose between ON
			// and OFF, and a PowerState of 0x01 is treated like OFF.
			if (this.device.GetPowered ()) {
				if (this.device.PowerState == 0x01 || this.device.PowerState == (byte)PowerMode.OFF) {
					MeshHelper.SetPowerMode (this.device.DeviceId, (PowerMode)PowerMode.OFF);
						LEDViewModel.GetInstance.ShowPowerState (device.DeviceId, (byte)PowerMode.OFF);
					GroupManagerViewModel.Instance.ShowPowerState (device.DeviceId, (byte)PowerMode.OFF);
					this.device.PowerState = (byte)PowerMode.OFF;
				} else {
					MeshHelper.SetPowerMode (this.device.DeviceId, (PowerMode)PowerMode.ON);
						LEDViewModel.GetInstance.ShowPowerState (device.DeviceId, (byte)PowerMode.ON);
					GroupManagerViewModel.Instance.ShowPowerState (device.DeviceId, (byte)PowerMode.ON);
					this.device.PowerState = (byte)PowerMode.ON;
				}
			} else {
				if (this.device.PowerState == (byte)PowerMode.OFF || this.device.PowerState == 0x01) {
					MeshHelper.SetPowerMode (this.device.DeviceId, Priravex.BusinessLibrary.Mesh.PowerMode.ON);
					LEDViewModel.GetInstance.ShowPowerState (device.DeviceId, (byte)Priravex.BusinessLibrary.Mesh.PowerMode.ON);
					GroupManagerViewModel.Instance.ShowPowerState (device.DeviceId, (byte)Priravex.BusinessLibrary.Mesh.PowerMode.ON);
					this.device.PowerState = (byte)Priravex.BusinessLibrary.Mesh.PowerMode.ON;
				} else {
					MeshHelper.SetPowerMode (this.device.DeviceId, Priravex.BusinessLibrary.Mesh.PowerMode.OFF);
						LEDViewModel.GetInstance.ShowPowerState (device.DeviceId, (byte)Priravex.BusinessLibrary.Mesh.PowerMode.OFF);
					GroupManagerViewModel.Instance.ShowPowerState (device.DeviceId, (byte)Priravex.BusinessLibrary.Mesh.PowerMode.OFF);
					this.device.PowerState = (byte)Priravex.BusinessLibrary.Mesh.PowerMode.OFF;
				}
			}

		}
	}
}
