// Stand-in for Acr.UserDialogs on Android: UserDialogsImpl shows its dialogs, toasts and loading as Android dialogs; builder and fragment bases.
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs.Fragments;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Widget;
using AlertDialog = Android.App.AlertDialog;
using AppCompatAlertDialog = Android.Support.V7.App.AlertDialog;

namespace Acr.UserDialogs
{
    public class UserDialogsImpl : IUserDialogs
    {
        IProgressDialog loading;

        public UserDialogsImpl(Func<Activity> getTopActivity)
        {
            TopActivityFunc = getTopActivity;
        }

        protected Func<Activity> TopActivityFunc { get; }

        static DisposableAction Show(Dialog dialog)
        {
            Looper.MainLooper.Post(dialog.Show);
            return new DisposableAction(() => Looper.MainLooper.Post(dialog.Dismiss));
        }

        protected IDisposable Show(Activity activity, AlertDialog.Builder builder) => Show(builder.Create());

        protected IDisposable ShowDialog<TFragment, TConfig>(AppCompatActivity activity, TConfig config) where TFragment : AbstractAppCompatDialogFragment<TConfig>, new() where TConfig : class =>
            ShowDialog<TFragment, TConfig>((FragmentActivity)activity, config);

        protected IDisposable ShowDialog<TFragment, TConfig>(FragmentActivity activity, TConfig config) where TFragment : AbstractDialogFragment<TConfig>, new() where TConfig : class
        {
            var fragment = new TFragment { Config = config };
            Looper.MainLooper.Post(() => fragment.Show(activity));
            return new DisposableAction(() => Looper.MainLooper.Post(fragment.Dismiss));
        }

        public virtual IDisposable Alert(string message, string title = null, string okText = null) =>
            Show(new AlertDialog.Builder(TopActivityFunc()).SetTitle(title).SetMessage(message).SetPositiveButton(okText ?? "OK", null).Create());

        public virtual IDisposable ActionSheet(ActionSheetConfig config)
        {
            var builder = new AlertDialog.Builder(TopActivityFunc()).SetTitle(config.Title)
                .SetItems(config.Options.Select(o => o.Text).ToArray(), (s, a) => config.Options[a.Which].Action?.Invoke());
            if (config.Cancel != null)
                builder.SetNeutralButton(config.Cancel.Text, (s, a) => config.Cancel.Action?.Invoke());
            return Show(builder.Create());
        }

        /// <summary>
        /// The inputType argument is ignored here, whereas Acr.UserDialogs sets the EditText's
        /// input type from it.
        /// </summary>
        public virtual Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default)
        {
            var result = new TaskCompletionSource<PromptResult>();
            var activity = TopActivityFunc();
            var input = new EditText(activity) { Hint = placeholder };
            var dialog = new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message).SetView(input)
                .SetPositiveButton(okText ?? "OK", (s, a) => result.TrySetResult(new PromptResult(true, input.Text)))
                .SetNegativeButton(cancelText ?? "Cancel", (s, a) => result.TrySetResult(new PromptResult(false, input.Text)))
                .Create();
            dialog.SetCancelable(false);
            Show(dialog);
            return result.Task;
        }

        public virtual IDisposable Toast(ToastConfig config)
        {
            var toast = Android.Widget.Toast.MakeText(TopActivityFunc(), config.Message, config.Duration.TotalMilliseconds > 2000 ? ToastLength.Long : ToastLength.Short);
            toast.Show();
            return new DisposableAction(toast.Cancel);
        }

        /// <summary>
        /// The maskType argument is ignored here, whereas Acr.UserDialogs uses it for the mask
        /// behind the loading display. With show false, this stub returns an object that can never
        /// show the dialog, while Acr.UserDialogs returns a progress dialog that its Show call
        /// brings up later.
        /// </summary>
        public virtual IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(TopActivityFunc());
            dialog.SetMessage(title);
            dialog.SetCancelable(false);
            if (onCancel != null)
            {
                dialog.Buttons[-2] = cancelText ?? "Cancel";
                dialog.Clicks[-2] = (s, a) => onCancel();
            }
            if (!show)
                return new DisposableAction(null);
            HideLoading();
            return loading = Show(dialog);
        }

        // One loading, success or error display at a time: the next one takes the place of the one shown.
        public virtual void ShowLoading(string title = null, MaskType? maskType = null) => Loading(title, null, null, true, maskType);

        public virtual void HideLoading()
        {
            loading?.Dispose();
            loading = null;
        }

        /// <summary>
        /// Success and error appear here as a plain toast, short or long depending on
        /// timeoutMillis, where Acr.UserDialogs shows its own success or error display for
        /// timeoutMillis.
        /// </summary>
        public virtual void ShowSuccess(string message, int timeoutMillis = 2000) => ShowToast(message, timeoutMillis);

        public virtual void ShowError(string message, int timeoutMillis = 2000) => ShowToast(message, timeoutMillis);

        void ShowToast(string message, int timeoutMillis)
        {
            HideLoading();
            Android.Widget.Toast.MakeText(TopActivityFunc(), message, timeoutMillis > 2000 ? ToastLength.Long : ToastLength.Short).Show();
        }
    }

    sealed class DisposableAction : IProgressDialog
    {
        Action action;

        public DisposableAction(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            action?.Invoke();
            action = null;
        }
    }
}

namespace Acr.UserDialogs.Builders
{
    public interface IAlertDialogBuilder<T>
    {
        AlertDialog.Builder Build(Activity activity, T config);
        AppCompatAlertDialog.Builder Build(AppCompatActivity activity, T config);
    }

    public abstract class AbstractAlertDialogBuilder<T> : IAlertDialogBuilder<T>
    {
        public abstract AlertDialog.Builder Build(Activity activity, T config);

        public abstract AppCompatAlertDialog.Builder Build(AppCompatActivity activity, T config);

        protected virtual AlertDialog.Builder CreateBaseBuilder(Activity activity, int? styleId) => new AlertDialog.Builder(activity, styleId ?? 0);

        protected virtual AppCompatAlertDialog.Builder CreateBaseBuilder(AppCompatActivity activity, int? styleId) => new AppCompatAlertDialog.Builder(activity, styleId ?? 0);
    }
}

namespace Acr.UserDialogs.Fragments
{
    public abstract class AbstractDialogFragment<T> : DialogFragment where T : class
    {
        public T Config { get; set; }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = CreateDialog(Config);
            SetDialogDefaults(dialog);
            return dialog;
        }

        protected abstract Dialog CreateDialog(T config);

        protected virtual void SetDialogDefaults(Dialog dialog) { }

        protected virtual void OnKeyPress(object sender, DialogKeyEventArgs args) { }
    }

    public abstract class AbstractAppCompatDialogFragment<T> : AbstractDialogFragment<T> where T : class
    {
        public AppCompatActivity AppCompatActivity => (AppCompatActivity)Activity;
    }

    public class BottomSheetDialogFragment : AbstractAppCompatDialogFragment<ActionSheetConfig>
    {
        protected override Dialog CreateDialog(ActionSheetConfig config) => new AppCompatAlertDialog.Builder(AppCompatActivity).SetTitle(config.Title)
            .SetItems(config.Options.Select(o => o.Text).ToArray(), (s, a) => config.Options[a.Which].Action?.Invoke()).Create();
    }
}
