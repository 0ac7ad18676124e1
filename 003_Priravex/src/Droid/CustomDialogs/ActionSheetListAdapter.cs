/*
 * Renders action sheet rows and adds a leading drawable to each row whose option has an icon. That
 * drawable is a colored square taken from CustomUserDialog.Colors when the list has entries, and
 * the option's own icon otherwise.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Priravex.Interface;
using Splat;
using System.Linq;
using Xamarin.Forms.Platform.Android;

namespace Priravex.Droid.CustomDialogs
{
  public class ActionSheetListAdapter : ArrayAdapter<ActionSheetOption>
  {
    private readonly ActionSheetConfig config;
    public ActionSheetListAdapter(Context context, int resource, int textViewResourceId, ActionSheetConfig config) : base(context, resource, textViewResourceId, config.Options)
    {
      this.config = config;
    
    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
      var view = base.GetView(position, convertView, parent);
      var item = view.FindViewById<TextView>(Android.Resource.Id.Text1);
      var option = config.Options.ElementAt(position);

      item.Text = option.Text;

      if (option.ItemIcon != null)
      {
        // UserDialogs.Instance must be a CustomUserDialog for this cast to work. Colors is indexed
        // by row position, so row 3 needs at least four colors.
        if (((CustomUserDialog)UserDialogs.Instance).Colors.Count > 0)
        {
          ShapeDrawable rect = new ShapeDrawable(new RectShape());
          rect.SetIntrinsicWidth(80);
          rect.SetIntrinsicHeight(80);
          rect.Paint.Color = ((CustomUserDialog)UserDialogs.Instance).Colors[position].ToAndroid();
          item.SetCompoundDrawablesWithIntrinsicBounds(rect, null, null, null);
        }
        else
        {
          item.SetCompoundDrawablesWithIntrinsicBounds(option.ItemIcon.ToNative(), null, null, null);
        }
      }
      // Converts 10 dp to pixels rounded to the nearest whole pixel: density 2.0 gives 20.5,
      // truncated to 20, and density 2.625 gives 26.75, truncated to 26.
      var drawablePadding = (int)(10 * parent.Context.Resources.DisplayMetrics.Density + 0.5f);
      item.CompoundDrawablePadding = drawablePadding;

      return view;
    }
  }
}
