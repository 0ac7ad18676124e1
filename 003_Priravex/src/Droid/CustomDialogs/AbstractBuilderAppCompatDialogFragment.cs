/*
 * Generic base for AppCompat dialog fragments: CreateDialog makes a new TBuilder on each call,
 * builds it against the AppCompat activity and this.Config, and returns the created dialog.
 */
using Android.Content;
using Android.OS;
using Acr.UserDialogs.Builders;
using Acr.UserDialogs.Fragments;
using Android.App;

namespace Priravex.Droid.CustomDialogs
{
  public abstract class AbstractBuilderAppCompatDialogFragment<TConfig, TBuilder> : AbstractAppCompatDialogFragment<TConfig>
  where TConfig : class
  where TBuilder : IAlertDialogBuilder<TConfig>, new()
  {
    protected override Dialog CreateDialog(TConfig config)
    {
      var builder = new TBuilder();

      return builder.Build(this.AppCompatActivity, this.Config).Create();
    }
  }
}
