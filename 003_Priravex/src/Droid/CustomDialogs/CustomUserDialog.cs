/*
 * UserDialogs implementation that keeps a shared list of icon colors for action sheet rows and
 * sends ActionSheet calls to the custom fragments in this folder.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Priravex.Interface;
using static Android.Support.V4.Widget.DrawerLayout;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

namespace Priravex.Droid.CustomDialogs
{
  public class CustomUserDialog : UserDialogsImpl, ICustomUserDialog
  {
    /// <summary>
    /// ActionSheetListAdapter reads this list by row index, so insertion order decides which row
    /// gets which color.
    /// </summary>
    public List<Color> Colors = new List<Color>();

    public CustomUserDialog(Func<Android.App.Activity> getTopActivity) : base(getTopActivity)
    {}

    public void AddIconColor (int r, int g, int b)
    {
      var newItem = Color.FromRgb (r, g, b);

      // A color equal in R, G and B to one already stored is not added, so a repeated color does
      // not take a new index.
      if (!Colors.Exists(item => item.R == newItem.R && item.G == newItem.G && item.B == newItem.B)) 
      {
        Colors.Add(newItem);
      }
      
    }

    public override IDisposable ActionSheet(ActionSheetConfig config)
    {
  
      var activity = this.TopActivityFunc();

      // AppCompatActivity derives from FragmentActivity, so this check must come before the
      // FragmentActivity one. An activity of neither kind gets the builder's dialog shown
      // directly.
      if (activity is Android.Support.V7.App.AppCompatActivity)
      {
        if (config.UseBottomSheet)
          return this.ShowDialog<Acr.UserDialogs.Fragments.BottomSheetDialogFragment, ActionSheetConfig>((Android.Support.V7.App.AppCompatActivity)activity, config);

        return this.ShowDialog<ActionSheetAppCompatDialogFragment, ActionSheetConfig>((Android.Support.V7.App.AppCompatActivity)activity, config);

      }
      else if (activity is Android.Support.V4.App.FragmentActivity)
      {
        return this.ShowDialog<ActionSheetDialogFragment, ActionSheetConfig>((Android.Support.V4.App.FragmentActivity)activity, config);

      } else
      {
        
        return this.Show(activity, new ActionSheetBuilder().Build(activity, config));
      }
    }
  }
}
