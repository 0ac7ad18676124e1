// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity and its platform (shown pages, Appearing, renderers, alerts), renderer bases, ToAndroid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AAlertDialog = Android.App.AlertDialog;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var metrics = activity.Resources.DisplayMetrics;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(metrics);
            Device.SetIdiom(Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public AndroidDeviceInfo(DisplayMetrics metrics)
            {
                PixelScreenSize = new Size(metrics.WidthPixels, metrics.HeightPixels);
                ScalingFactor = metrics.Density;
                ScaledScreenSize = new Size(metrics.WidthPixels / ScalingFactor, metrics.HeightPixels / ScalingFactor);
            }

            public override Size PixelScreenSize { get; }
            public override Size ScaledScreenSize { get; }
            public override double ScalingFactor { get; }
        }

        sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class AndroidTicker : Ticker
        {
            int generation;

            protected override void EnableTimer()
            {
                var g = ++generation;
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (g == generation)
                        SendSignals();
                    return g == generation;
                });
            }

            protected override void DisableTimer() => generation++;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

            /// <summary>
            /// Always Light here, while Xamarin.Forms on Android reports Dark when the system's
            /// night mode is on.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public string GetMD5Hash(string input) => GetHash(input);

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Caption => 12,
                NamedSize.Title => 24,
                NamedSize.Header => 96,
                _ => 16
            };

            /// <summary>
            /// Gives Color.Default for every name, while Xamarin.Forms on Android resolves its
            /// named platform colors to system colors.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws here, whereas Xamarin.Forms on Android returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// Throws here, while Xamarin.Forms on Android opens the URI by starting a view intent.
            /// </summary>
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick()
                {
                    if (callback())
                        Looper.MainLooper.Post(Tick, (long)interval.TotalMilliseconds);
                }
                Looper.MainLooper.Post(Tick, (long)interval.TotalMilliseconds);
            }

            public void QuitApplication() => (Forms.Context as Activity)?.Finish();

            // The renderer's desired size in pixels, in units.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // widthConstraint and heightConstraint are ignored here, while Xamarin.Forms
                // passes them on to the renderer's measure.
                var density = Context.Resources.DisplayMetrics.Density;
                var size = (Context as FormsAppCompatActivity)?.Platform?.GetRenderer(view)?.GetDesiredSize() ?? Size.Zero;
                return new SizeRequest(new Size(size.Width / density, size.Height / density));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        bool started;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        public AppCompat.Platform Platform { get; private set; }

        protected void LoadApplication(Application application) =>
            Platform = new AppCompat.Platform(this, application ?? throw new ArgumentNullException(nameof(application)));

        protected override void OnStart()
        {
            base.OnStart();
            if (started)
                Platform?.Application.SendResume();
            else
                Platform?.Application.SendStart();
            started = Platform != null;
        }

        protected override void OnStop()
        {
            base.OnStop();
            Platform?.Application.SendSleep();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
        Size GetDesiredSize();
    }

    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>
        /// Zero here, while Xamarin.Forms renderers measure their native view against the given
        /// constraints.
        /// </summary>
        public virtual Size GetDesiredSize() => Size.Zero;
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        // The control is laid out over the whole element, in pixels, and measures to its background.
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            void Lay() => (control.Width, control.Height) = ((int)(Element.Width * Resources.DisplayMetrics.Density), (int)(Element.Height * Resources.DisplayMetrics.Density));
            Lay();
            Element.SizeChanged += (s, e) => Lay();
        }

        public override Size GetDesiredSize() => new Size(Math.Max(0, Control?.Background?.IntrinsicWidth ?? 0), Math.Max(0, Control?.Background?.IntrinsicHeight ?? 0));
    }

    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new ImageView(Context));
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new AButton(Context));
        }
    }

    /// <summary>
    /// Draws nothing and has no native control here, unlike Xamarin.Forms's BoxRenderer, which
    /// paints the BoxView's color.
    /// </summary>
    public class BoxRenderer : VisualElementRenderer<BoxView> { }

    public class TimePickerRenderer : ViewRenderer<TimePicker, EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                SetNativeControl(new EditText(Context));
        }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => new AColor((int)(255 * self.R), (int)(255 * self.G), (int)(255 * self.B), (int)(255 * self.A));
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    // The platform of a FormsAppCompatActivity (main thread): shows the top modal page or MainPage, sends Appearing and
    // Disappearing as the shown pages change, creates the exported renderer of each element on them and lays them out
    // on the screen, shows DisplayAlert and DisplayActionSheet as dialogs, and a picker dialog when a picker is focused.
    public class Platform
    {
        readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        readonly ConditionalWeakTable<Page, object> hooked = new ConditionalWeakTable<Page, object>();
        readonly List<TaskCompletionSource<bool>> navigations = new List<TaskCompletionSource<bool>>();
        List<Page> shown = new List<Page>();
        int syncPosted, drawPosted;

        internal Platform(FormsAppCompatActivity activity, Application application)
        {
            Activity = activity;
            Application = application;
            Application.SetCurrentApplication(application);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Invalidate(); };
            application.ModalPushed += (s, e) => Invalidate();
            application.ModalPopped += (s, e) => Invalidate();
            application.DescendantAdded += (s, e) => PostDraw();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => OnMain(() => ShowAlert(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => OnMain(() => ShowActionSheet(args)));
            Invalidate();
        }

        public FormsAppCompatActivity Activity { get; }
        public Application Application { get; }

        // The shown pages, outermost first: the top modal page or MainPage, then the current page of each container.
        public IReadOnlyList<Page> ShownPages => shown;

        public IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var r) ? r : null;

        static void OnMain(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        void Invalidate()
        {
            if (Interlocked.Exchange(ref syncPosted, 1) == 0)
                Looper.MainLooper.Post(Sync);
        }

        void PostDraw()
        {
            if (Interlocked.Exchange(ref drawPosted, 1) == 0)
                Looper.MainLooper.Post(Draw);
        }

        void Sync()
        {
            syncPosted = 0;
            var chain = new List<Page>();
            for (var page = Application.NavigationProxy.ModalStack.LastOrDefault() ?? Application.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            foreach (var page in Enumerable.Reverse(shown).Except(chain).ToList())
                page.SendDisappearing();
            shown = chain;
            foreach (var page in chain)
                Hook(page);
            Draw();
            foreach (var page in chain)
                page.SendAppearing();
            Draw();
            TaskCompletionSource<bool>[] done;
            lock (navigations)
            {
                done = navigations.ToArray();
                navigations.Clear();
            }
            foreach (var tcs in done)
                tcs.TrySetResult(true);
        }

        void Hook(Page page)
        {
            if (hooked.TryGetValue(page, out _))
                return;
            hooked.Add(page, null);
            page.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(NavigationPage.CurrentPage)) Invalidate(); };
            if (page is INavigationPageController navigation)
            {
                navigation.PushRequested += OnNavigation;
                navigation.PopToRootRequested += OnNavigation;
                // A pop completes on the next main-loop turn without animation, whatever Animated
                // says, while Xamarin.Forms's navigation renderer animates the pop when asked.
                navigation.PopRequested += (s, e) =>
                {
                    var tcs = new TaskCompletionSource<bool>();
                    e.Task = tcs.Task;
                    Looper.MainLooper.Post(() => tcs.TrySetResult(true));
                };
            }
        }

        // A push or pop to root completes once the new page has appeared.
        void OnNavigation(object sender, NavigationRequestedEventArgs e)
        {
            var tcs = new TaskCompletionSource<bool>();
            lock (navigations)
                navigations.Add(tcs);
            e.Task = tcs.Task;
            Invalidate();
        }

        // Gives each element of the shown pages its renderer, then lays the pages out on the screen.
        void Draw()
        {
            drawPosted = 0;
            foreach (var page in shown)
                Realize(page);
            if (shown.Count > 0)
            {
                var metrics = Activity.Resources.DisplayMetrics;
                shown[0].Layout(new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density));
            }
        }

        void Realize(Element element)
        {
            if (element is VisualElement visual && !renderers.TryGetValue(visual, out _))
            {
                visual.IsPlatformEnabled = true;
                var type = Registrar.Registered.GetHandlerType(visual.GetType());
                var renderer = type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type) ? (IVisualElementRenderer)Activator.CreateInstance(type) : null;
                renderers.Add(visual, renderer);
                if (visual is DatePicker || visual is TimePicker)
                    visual.FocusChangeRequested += OnFocusChangeRequested;
                if (visual is ITemplatedItemsView<Cell> items)
                    items.TemplatedItems.CollectionChanged += (s, e) => PostDraw();
                renderer?.SetElement(visual);
            }
            if (element is ITemplatedItemsView<Cell> list)
            {
                foreach (var cell in list.TemplatedItems.OfType<ViewCell>().ToList())
                    if (cell.View != null)
                        Realize(cell.View);
            }
            else if (element is ContentPage || !(element is Page))
            {
                foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                    Realize(child);
            }
        }

        // A focused picker opens its dialog: the one its renderer's field opens when clicked, else a plain one.
        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var element = (VisualElement)sender;
            if (!e.Focus)
                return;
            var count = Dialog.Showing.Count;
            var renderer = GetRenderer(element);
            var field = renderer?.GetType().GetProperty("Control")?.GetValue(renderer) as AView;
            if (field == null || !field.PerformClick() || Dialog.Showing.Count == count)
            {
                if (element is DatePicker date)
                    new DatePickerDialog(Activity, (s, a) => date.Date = a.Date, date.Date.Year, date.Date.Month - 1, date.Date.Day).Show();
                else if (element is TimePicker time)
                    new TimePickerDialog(Activity, (s, a) => time.Time = new TimeSpan(a.HourOfDay, a.Minute, 0), time.Time.Hours, time.Time.Minutes, true).Show();
            }
            if (Dialog.Showing.Count == count)
                return;
            var dialog = Dialog.Showing[Dialog.Showing.Count - 1];
            ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            dialog.DismissEvent += (s, a) => ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            e.Result = true;
        }

        void ShowAlert(AlertArguments args)
        {
            var builder = new AAlertDialog.Builder(Activity).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            var dialog = builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false)).Create();
            dialog.CancelEvent += (s, e) => args.SetResult(false);
            dialog.Show();
        }

        void ShowActionSheet(ActionSheetArguments args)
        {
            var buttons = (args.Buttons ?? Enumerable.Empty<string>()).ToArray();
            var builder = new AAlertDialog.Builder(Activity).SetTitle(args.Title).SetItems(buttons, (s, e) => args.SetResult(buttons[e.Which]));
            if (args.Destruction != null)
                builder.SetPositiveButton(args.Destruction, (s, e) => args.SetResult(args.Destruction));
            if (args.Cancel != null)
                builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            var dialog = builder.Create();
            dialog.CancelEvent += (s, e) => args.SetResult(args.Cancel);
            dialog.Show();
        }
    }
}
