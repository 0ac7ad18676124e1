/*
 * Shows an action sheet as an AppCompat dialog fragment and ties Android's cancel paths to the
 * config's Cancel option. SetDialogDefaults hides the keyboard, hooks key presses, and lets
 * touch-outside cancel the sheet only when a Cancel option exists.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Acr.UserDialogs;
using Acr.UserDialogs.Fragments;
using Priravex.Droid.CustomDialogs;

namespace Priravex.Droid.CustomDialogs
{
  public class ActionSheetAppCompatDialogFragment : AbstractBuilderAppCompatDialogFragment<ActionSheetConfig, ActionSheetBuilder>
  {
    protected override void SetDialogDefaults(Android.App.Dialog dialog)
    {
      dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
      dialog.KeyPress += this.OnKeyPress;

      // With no Cancel option, outside touches do not cancel the sheet, but the back key still
      // reaches OnKeyPress, which dismisses it.
      if (this.Config.Cancel == null)
      {
        dialog.SetCancelable(false);
        dialog.SetCanceledOnTouchOutside(false);
      }
      else
      {
        dialog.SetCancelable(true);
        dialog.SetCanceledOnTouchOutside(true);
        dialog.CancelEvent += (sender, args) => this.Config.Cancel.Action();
      }
    }

    public override void Dismiss()
    {
      base.Dismiss();
      // A public Dismiss also counts as cancelling, so any caller that dismisses the sheet runs
      // the Cancel action.
      this.Config?.Cancel?.Action?.Invoke();
    }

    protected override void OnKeyPress(object sender, Android.Content.DialogKeyEventArgs args)
    {
      base.OnKeyPress(sender, args);
      if (args.KeyCode != Keycode.Back)
        return;

      args.Handled = true;
      // base.Dismiss, so back invokes the Cancel action once.
      this.Config?.Cancel?.Action?.Invoke();
      base.Dismiss();
    }
  }
}
