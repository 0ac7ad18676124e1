/*
 * The same pattern for plain support fragments: CreateDialog makes a new TBuilder, passes it the
 * hosting Activity and this.Config, and returns the built dialog. TBuilder needs a public
 * parameterless constructor.
 */
using Android.Content;
using Android.OS;
using Acr.UserDialogs.Builders;
using Acr.UserDialogs.Fragments;
using Android.App;
using Android.Support.V4.App;

namespace Priravex.Droid.CustomDialogs
{
  public abstract class AbstractBuilderDialogFragment<TConfig, TBuilder> : AbstractDialogFragment<TConfig>
  where TConfig : class
  where TBuilder : IAlertDialogBuilder<TConfig>, new()
  {
    protected override Dialog CreateDialog(TConfig config)
    {
      var builder = new TBuilder();

      return builder.Build(this.Activity, this.Config).Create();
    }
  }
}
