/*
 * Plain support-fragment counterpart of the AppCompat action sheet fragment, used for activities
 * that are a FragmentActivity but not an AppCompatActivity. It allows touch-outside cancel only
 * when Config.Cancel exists, and it makes both Dismiss and the back key run the Cancel action.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Acr.UserDialogs;
using Acr.UserDialogs.Fragments;
using Priravex.Droid.CustomDialogs;

namespace Priravex.Droid.CustomDialogs
{
  public class ActionSheetDialogFragment : AbstractBuilderDialogFragment<ActionSheetConfig, ActionSheetBuilder>
  {
    protected override void SetDialogDefaults(Android.App.Dialog dialog)
    {
      dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
      dialog.KeyPress += this.OnKeyPress;

      if (this.Config.Cancel == null)
      {
        dialog.SetCancelable(false);
        dialog.SetCanceledOnTouchOutside(false);
      }
      else
      {
        dialog.SetCancelable(true);
        dialog.SetCanceledOnTouchOutside(true);
        // Cancel.Action is called here without a null check, so a Cancel option must carry an
        // action.
        dialog.CancelEvent += (sender, args) => this.Config.Cancel.Action();
      }
    }

    public override void Dismiss()
    {
      base.Dismiss();
      this.Config?.Cancel?.Action?.Invoke();
    }

    protected override void OnKeyPress(object sender, Android.Content.DialogKeyEventArgs args)
    {
      base.OnKeyPress(sender, args);
      if (args.KeyCode != Keycode.Back)
        return;

      args.Handled = true;
      this.Config?.Cancel?.Action?.Invoke();
      // Cancel runs here and base.Dismiss does not run it again, so a back press invokes it once.
      base.Dismiss();
    }
  }
}
