// Stands in for the shared API of Acr.UserDialogs; the Android stand-in implements IUserDialogs and sets UserDialogs.Instance.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Splat;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        IDisposable ActionSheet(ActionSheetConfig config);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);
        IDisposable Toast(ToastConfig config);
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        void ShowSuccess(string message, int timeoutMillis = 2000);
        void ShowError(string message, int timeoutMillis = 2000);
    }

    public interface IProgressDialog : IDisposable
    {
    }

    /// <summary>
    /// This stub's MaskType has no members, whereas Acr.UserDialogs defines mask kinds such as
    /// Black and Clear.
    /// </summary>
    public enum MaskType { }

    public enum InputType { Default }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message) { Message = message; }

        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3);

        public ToastConfig SetDuration(int millis)
        {
            Duration = TimeSpan.FromMilliseconds(millis);
            return this;
        }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, IBitmap icon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = icon;
        }

        public string Text { get; set; }
        public Action Action { get; set; }
        public IBitmap ItemIcon { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();
        public ActionSheetOption Cancel { get; set; }
        public ActionSheetOption Destructive { get; set; }
        public IBitmap ItemIcon { get; set; }
        public bool UseBottomSheet { get; set; }
        public int? AndroidStyleId { get; set; }

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig SetUseBottomSheet(bool useBottomSheet)
        {
            UseBottomSheet = useBottomSheet;
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null)
        {
            // When both arguments are null, this stub sets no cancel option, whereas
            // Acr.UserDialogs still creates one with its default cancel text.
            Cancel = text == null && action == null ? null : new ActionSheetOption(text, action);
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null, IBitmap icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon));
            return this;
        }
    }
}
