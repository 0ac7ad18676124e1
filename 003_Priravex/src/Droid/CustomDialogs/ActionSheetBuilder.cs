/*
 * Builds the action sheet's AlertDialog.Builder for either platform dialogs or AppCompat dialogs,
 * and both Build overloads run the same steps against different builder types. Options become list
 * rows, the Destructive option becomes a negative button and the Cancel option becomes a neutral
 * button. Each row click is mapped back to its option by index, so the row order must match
 * config.Options.
 */
using System;
using System.Linq;
using Acr.Support.Android;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Acr.UserDialogs.Builders;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Priravex.Interface;
using Xamarin.Forms.Platform.Android.AppCompat;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Priravex.Droid.CustomDialogs
{
  public class ActionSheetBuilder : AbstractAlertDialogBuilder<ActionSheetConfig>
  {
    public override Android.App.AlertDialog.Builder Build(Android.App.Activity activity, ActionSheetConfig config)
    {
      var builder = base.CreateBaseBuilder(activity, config.AndroidStyleId)
          .SetTitle(config.Title);

      // Any icon, on the config or on a single option, switches every row to
      // ActionSheetListAdapter, which can draw a leading drawable; otherwise the rows are plain
      // strings.
      if (config.ItemIcon != null || config.Options.Any(x => x.ItemIcon != null))
      {
        var adapter = new ActionSheetListAdapter(activity, Android.Resource.Layout.SelectDialogItem, Android.Resource.Id.Text1, config);
        // a.Which is the clicked row index: 2 runs config.Options[2].Action, and a null Action
        // does nothing.
        builder.SetAdapter(adapter, (s, a) => config.Options[a.Which].Action?.Invoke());
      }
      else
      {
        var options = config.Options.Select(x => x.Text).ToArray();
        builder.SetItems(options, (s, args) => config.Options[args.Which].Action?.Invoke());
      }

      // With no Destructive option the dialog has no negative button at all.
      if (config.Destructive != null)
        builder.SetNegativeButton(
            config.Destructive.Text,
            new EventHandler<DialogClickEventArgs>(
                (s, a) => config.Destructive.Action?.Invoke()
            )
        );

      // The neutral button runs Cancel.Action directly; the other cancel paths are wired by the
      // dialog fragments.
      if (config.Cancel != null)
        builder.SetNeutralButton(
            config.Cancel.Text,
            new EventHandler<DialogClickEventArgs>(
                (s, a) => config.Cancel.Action?.Invoke()
            )
        );

      return builder;
    }

    /// <summary>
    /// AppCompat twin of the overload above; a change to one should be made to both.
    /// </summary>
    public override Android.Support.V7.App.AlertDialog.Builder Build(Android.Support.V7.App.AppCompatActivity activity, ActionSheetConfig config)
    {
      var builder = base.CreateBaseBuilder(activity, config.AndroidStyleId)
          .SetTitle(config.Title);

      if (config.ItemIcon != null || config.Options.Any(x => x.ItemIcon != null))
      {
        var adapter = new ActionSheetListAdapter(activity, Android.Resource.Layout.SelectDialogItem, Android.Resource.Id.Text1, config);
        builder.SetAdapter(adapter, (s, a) => config.Options[a.Which].Action?.Invoke());
      }
      else
      {
        var options = config.Options.Select(x => x.Text).ToArray();
        builder.SetItems(options, (s, args) => config.Options[args.Which].Action?.Invoke());
      }

      if (config.Destructive != null)
        builder.SetNegativeButton(
            config.Destructive.Text,
            new EventHandler<DialogClickEventArgs>(
                (s, a) => config.Destructive.Action?.Invoke()
            )
        );

      if (config.Cancel != null)
        builder.SetNeutralButton(
            config.Cancel.Text,
            new EventHandler<DialogClickEventArgs>(
                (s, a) => config.Cancel.Action?.Invoke()
            )
        );

      return builder;
    }
  }
}
