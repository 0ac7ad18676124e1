// The screen of the phone stand-in: the shown page and the dialogs above it as plain lines; each thing a finger can use gets a number.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Widget;
using Priravex.Control;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing.Net.Mobile.Forms;
using AppCompatPlatform = Xamarin.Forms.Platform.Android.AppCompat.Platform;
using AView = Android.Views.View;
using Button = Xamarin.Forms.Button;
using FormsImageButton = Xamarin.Forms.ImageButton;
using ImageButton = Priravex.Control.ImageButton;

namespace Priravex.Stubs.AndroidHost
{
    sealed record Target(object Item, string Name, string Text);
    sealed record Tab(TabbedPage Owner, Page Page);
    sealed record Up(NavigationPage Navigation);
    sealed record Row(ListView List, int Index, Cell Cell);
    sealed record Option(AlertDialog Dialog, int Which);
    sealed record Answer(PermissionRequest Request, bool Allow);

    static class Screen
    {
        static StringBuilder text;
        static bool blocked;

        public static List<Target> Targets { get; private set; } = new List<Target>();

        /// <summary>
        /// Activity.Top is not part of Android's Activity. Here it gives the activity on top, and
        /// Pages is empty while that is not a FormsAppCompatActivity.
        /// </summary>
        public static AppCompatPlatform Platform => (Activity.Top as FormsAppCompatActivity)?.Platform;

        public static IReadOnlyList<Page> Pages => Platform?.ShownPages ?? Array.Empty<Page>();

        public static string Show()
        {
            text = new StringBuilder();
            Targets = new List<Target>();
            // Dialog.Showing, PermissionRequest.Pending and Toast.Showing exist only in the stubs;
            // Android exposes no list of shown dialogs, toasts or permission prompts.
            blocked = Dialog.Showing.Count > 0 || PermissionRequest.Pending.Count > 0;
            try
            {
                var pages = Pages.Where(p => !(p is NavigationPage)).ToList();
                text.AppendLine("== " + (pages.Count == 0 ? Activity.Top?.GetType().Name : string.Join(" > ", pages.Select(p => p.GetType().Name + (string.IsNullOrEmpty(p.Title) ? "" : " " + Q(p.Title))))) + " ==");
                foreach (var navigation in Pages.OfType<NavigationPage>().Where(n => n.StackDepth > 1 && NavigationPage.GetHasNavigationBar(n.CurrentPage) && NavigationPage.GetHasBackButton(n.CurrentPage)))
                    Line(0, "toolbar back", new Up(navigation), null, "back");
                foreach (var tabbed in pages.OfType<TabbedPage>())
                    foreach (var child in tabbed.Children)
                        Line(0, "tab " + Q(child.Title) + (child == tabbed.CurrentPage ? " *" : ""), new Tab(tabbed, child), child.GetType().Name, child.Title);
                foreach (var item in pages.SelectMany(p => p.ToolbarItems))
                    Line(0, "toolbar " + Q(item.Text) + " " + Source(item.IconImageSource), item, null, item.Text);
                if (pages.LastOrDefault() is ContentPage page && page.Content != null)
                    Walk(page.Content, 0);
                blocked = false;
                foreach (var dialog in Dialog.Showing.ToList())
                    Show(dialog);
                if (PermissionRequest.Pending.Count > 0)
                {
                    var request = PermissionRequest.Pending[0];
                    Line(0, "-- dialog: permission " + string.Join(" ", request.Permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + " --");
                    Line(0, "button \"Allow\"", new Answer(request, true), null, "Allow");
                    Line(0, "button \"Deny\"", new Answer(request, false), null, "Deny");
                }
                foreach (var toast in Toast.Showing)
                    Line(0, "-- toast " + Q(toast.Text) + " --");
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
            {
                text.AppendLine("(the screen is changing)"); // a list changed under the walk, off the main thread
            }
            return text.AppendLine().ToString();
        }

        // Lines are indented two spaces for each nested layout; a layout has a line only when it takes taps.
        static void Walk(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ListView list)
            {
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems.ToList();
                Line(depth, "ListView" + Name(list) + " " + cells.Count + " rows");
                for (var i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i] as TextCell;
                    Line(depth + 1, "row " + (i + 1) + (cell == null ? "" : " " + Q(cell.Text) + " " + Q(cell.Detail)), new Row(list, i, cells[i]), null, cell?.Text);
                    if (cells[i] is ViewCell viewCell && viewCell.View != null)
                        Walk(viewCell.View, depth + 2);
                }
            }
            else if (element is Layout layout)
            {
                var inner = element.Parent is Page || element.Parent is Cell ? depth : depth + 1;
                if (layout.GestureRecognizers.Count > 0)
                    Line(depth, layout.GetType().Name + Name(layout), layout, layout.StyleId, null);
                foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                    Walk(child, inner);
            }
            else if (element is View view)
            {
                var usable = view is Button || view is FormsImageButton || view is InputView || view is Switch || view is Slider || view is Stepper
                    || view is Picker || view is DatePicker || view is TimePicker || view.GestureRecognizers.Count > 0 || Platform?.GetRenderer(view) != null;
                Line(depth, view.GetType().Name + Name(view) + Value(view) + (view.IsEnabled ? "" : " disabled"), usable ? view : null, view.StyleId, Shown(view));
            }
        }

        static string Value(View view) => view switch
        {
            Label label => " " + Q(label.FormattedText?.ToString() ?? label.Text),
            ImageButton button => " " + Q(button.Text) + (button.SourceName == null ? "" : " " + button.SourceName),
            Button button => " " + Q(button.Text),
            FormsImageButton button => " " + Source(button.Source),
            Entry entry when entry.IsPassword => " " + Q(new string('*', entry.Text?.Length ?? 0)),
            InputView input => " " + Q(input.Text) + (string.IsNullOrEmpty(input.Text) && !string.IsNullOrEmpty(input.Placeholder) ? " placeholder " + Q(input.Placeholder) : ""),
            Switch toggle => toggle.IsToggled ? " on" : " off",
            Slider slider => Inv($" {slider.Value:0.##} ({slider.Minimum:0.##}-{slider.Maximum:0.##})"),
            Stepper stepper => Inv($" {stepper.Value:0.##}"),
            Picker picker => " " + Q(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + " (" + string.Join("|", picker.Items) + ")",
            DatePicker date => Inv($" {date.Date:yyyy-MM-dd}"),
            TimePicker time => Inv($" {time.Time.Hours:00}:{time.Time.Minutes:00}"),
            Image image => " " + Source(image.Source),
            RoundedBox box => " " + Rgb(box.Color) + (box.BorderWidth > 0 ? Inv($" border {box.BorderWidth:0.#}") : ""),
            BoxView box => " " + Rgb(box.Color),
            ProgressBar bar => Inv($" {bar.Progress:0.00}"),
            ActivityIndicator spinner => spinner.IsRunning ? " running" : " stopped",
            ColorWheel wheel => " " + wheel.SourceName,
            ZXingScannerView camera => camera.IsScanning ? " scanning" : " off",
            _ => ""
        };

        static string Shown(View view) => view switch
        {
            Label label => label.FormattedText?.ToString() ?? label.Text,
            ImageButton button => string.IsNullOrEmpty(button.Text) ? button.SourceName : button.Text,
            Button button => button.Text,
            _ => null
        };

        static void Show(Dialog dialog)
        {
            var alert = dialog as AlertDialog;
            var kind = dialog switch
            {
                ProgressDialog _ => "loading",
                TimePickerDialog _ => "time",
                DatePickerDialog _ => "date",
                AlertDialog a when a.View is EditText => "prompt",
                AlertDialog a when a.Items != null || a.Adapter != null => "action sheet",
                AlertDialog _ => "alert",
                _ => "dialog"
            };
            Line(0, "-- dialog: " + kind + (alert?.Title == null ? "" : " " + Q(alert.Title)) + " --");
            if (alert == null)
                return;
            if (alert.Message != null)
                Line(0, "text " + Q(alert.Message));
            if (alert is TimePickerDialog time)
                Line(0, Inv($"time {time.Hour:00}:{time.Minute:00}"), time, null, null);
            if (alert is DatePickerDialog date)
                Line(0, Inv($"date {date.Year:0000}-{date.Month + 1:00}-{date.Day:00}"), date, null, null);
            if (alert.View is EditText field)
                Line(0, "EditText " + Q(field.Text) + (string.IsNullOrEmpty(field.Text) && !string.IsNullOrEmpty(field.Hint) ? " placeholder " + Q(field.Hint) : ""), field, null, null);
            for (var i = 0; i < (alert.Items?.Length ?? 0); i++)
                Line(0, "item " + Q(alert.Items[i]), new Option(alert, i), null, alert.Items[i]);
            for (var i = 0; i < (alert.Adapter?.Count ?? 0); i++)
            {
                // Android's ViewGroup is abstract and cannot be built like this. The stubbed one
                // is created directly to serve as the parent.
                var item = alert.Adapter.GetView(i, null, new Android.Views.ViewGroup(alert.Context)) as TextView;
                var icon = item?.GetCompoundDrawables()[0] switch
                {
                    ShapeDrawable shape => $" {shape.Paint.Color.R} {shape.Paint.Color.G} {shape.Paint.Color.B}",
                    null => "",
                    _ => " icon"
                };
                Line(0, "item " + Q(item?.Text) + icon, new Option(alert, i), null, item?.Text);
            }
            foreach (var which in new[] { -1, -2, -3 })
                if (alert.Buttons.TryGetValue(which, out var button))
                    Line(0, "button " + Q(button), new Option(alert, which), null, button);
        }

        static void Line(int depth, string line, object item = null, string name = null, string shown = null)
        {
            text.Append(' ', depth * 2);
            if (item != null && !blocked)
            {
                Targets.Add(new Target(item, name, shown));
                text.Append('[').Append(Targets.Count).Append("] ");
            }
            text.AppendLine(line);
        }

        static string Name(Element element) => string.IsNullOrEmpty(element.StyleId) ? "" : " " + element.StyleId;

        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        static string Inv(FormattableString s) => s.ToString(CultureInfo.InvariantCulture);

        static string Rgb(Color c) => c.IsDefault ? "default" : Inv($"{(int)Math.Round(c.R * 255)} {(int)Math.Round(c.G * 255)} {(int)Math.Round(c.B * 255)}");

        static string Source(ImageSource source) => (source as FileImageSource)?.File ?? "";

        // The native views of an element's renderer, the innermost first.
        public static IEnumerable<AView> NativeViews(VisualElement element)
        {
            var renderer = Platform?.GetRenderer(element);
            if (renderer?.GetType().GetProperty("Control")?.GetValue(renderer) is AView control)
                yield return control;
            if (renderer is AView view)
                yield return view;
        }
    }
}
