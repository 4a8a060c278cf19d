// Stand-in for the phone itself: starts the app's own App on the stand-in platform and does what a
// device does for it (pages appear and disappear, alerts show, the focused entry gets the scans,
// taps reach the buttons). The console program and the tests drive the app through this class.
using BrinoNex.Mobile;
using BrinoNex.Mobile.Api;
using BrinoNex.Mobile.Caches;
using BrinoNex.Mobile.Controls;
using BrinoNex.Mobile.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrinoNex.MobileHost
{
    public sealed class Alert
    {
        internal AlertArguments Arguments;

        public string Title => Arguments.Title;
        public string Message => Arguments.Message;
        public string Accept => Arguments.Accept;
        public string Cancel => Arguments.Cancel;

        public override string ToString() => $"!! {Title}: {Message}" + (Accept != null ? $" [{Accept}]" : "") + (Cancel != null ? $" [{Cancel}]" : "");
    }

    public sealed class Phone : IDisposable
    {
        static MainThread main;
        static readonly object subscriber = new object();
        static Phone current;

        readonly List<Alert> alerts = new List<Alert>();
        readonly HashSet<VisualElement> hooked = new HashSet<VisualElement>();
        Entry focused;

        /// <summary>
        /// What the phone shows besides the screen: alerts, beeps and errors, as they happen.
        /// </summary>
        public event Action<string> Output;

        public App App { get; private set; }

        public List<string> Errors { get; } = new List<string>();

        public int Beeps { get; private set; }

        public MainThread Main => main;

        Phone()
        {
        }

        /// <summary>
        /// Starts the app as the phone does: the ApiUrl setting first, then new App() and its
        /// start. Settings live in settingsFile.
        /// </summary>
        public static Phone Start(string apiUrl, bool phoneIdiom, string settingsFile)
        {
            if (main == null)
            {
                main = new MainThread();
                Device.PlatformServices = new PlatformServices(main);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                DependencyService.RegisterSingleton<IKeyboardHelper>(new KeyboardHelper());
                main.Error += e => current?.Report("(error) " + e);
                Console.SetOut(TextWriter.Synchronized(new ConsoleTap(Console.Out)));
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, args) => current?.ShowAlert(page, args));
            }
            Device.SetIdiom(phoneIdiom ? TargetIdiom.Phone : TargetIdiom.Tablet);
            Xamarin.Essentials.Preferences.FilePath = settingsFile;
            if (apiUrl != null)
            {
                Xamarin.Essentials.Preferences.Set("ApiUrl", apiUrl);
            }
            var phone = new Phone();
            current = phone;
            main.Invoke(() =>
            {
                // A new process: nothing is left of an app started before.
                ApiClient.Clear();
                App.SelectedPrinter = null;
                LocationCache.Instance.Locations = new List<ApiModels.ApiLocation>();
                phone.App = new App();
                phone.App.ModalPushed += (sender, e) => phone.Shown(phone.PageBelow(e.Modal), e.Modal);
                phone.App.ModalPopped += (sender, e) => phone.Shown(e.Modal, phone.TopPage);
                var navigation = (NavigationPage)phone.App.MainPage;
                navigation.Pushed += (sender, e) => phone.Shown(phone.PageBelow(e.Page), e.Page);
                navigation.Popped += (sender, e) => phone.Shown(e.Page, phone.TopPage);
                navigation.PoppedToRoot += (sender, e) => phone.Shown(null, phone.TopPage);
                navigation.IsPlatformEnabled = true;
                phone.App.SendStart();
                phone.Shown(null, navigation.CurrentPage);
                return 0;
            });
            return phone;
        }

        public void Dispose()
        {
            if (current == this)
            {
                current = null;
            }
        }

        void Report(string text)
        {
            if (text.StartsWith("(error)"))
            {
                Errors.Add(text);
            }
            Output?.Invoke(text);
        }

        /// <summary>
        /// The page on top: the last modal page, else the navigation's current page.
        /// </summary>
        public Page TopPage
        {
            get
            {
                var modals = App.MainPage.Navigation.ModalStack;
                return modals.Count > 0 ? modals[modals.Count - 1] : ((NavigationPage)App.MainPage).CurrentPage;
            }
        }

        Page PageBelow(Page page)
        {
            var modals = App.MainPage.Navigation.ModalStack.Where(x => x != page).ToList();
            if (modals.Count > 0)
            {
                return modals[modals.Count - 1];
            }
            return ((NavigationPage)App.MainPage).Navigation.NavigationStack.LastOrDefault(x => x != page);
        }

        void Shown(Page gone, Page shown)
        {
            if (!main.IsCurrent)
            {
                main.Enqueue(() => Shown(gone, shown));
                return;
            }
            gone?.SendDisappearing();
            if (shown != null)
            {
                shown.IsPlatformEnabled = true;
                Hook(shown);
                shown.SendAppearing();
            }
        }

        void Hook(Element element)
        {
            foreach (var view in Descendants(element).OfType<VisualElement>())
            {
                if (hooked.Add(view))
                {
                    view.FocusChangeRequested += (sender, e) =>
                    {
                        e.Result = true;
                        if (e.Focus && sender is Entry entry)
                        {
                            focused = entry;
                        }
                        else if (!e.Focus && focused == sender)
                        {
                            focused = null;
                        }
                    };
                }
            }
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        void ShowAlert(Page page, AlertArguments args)
        {
            // An app started before this one has no screen any more.
            Element root = page;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            if (root is Application && root != App)
            {
                return;
            }

            var alert = new Alert { Arguments = args };
            lock (alerts)
            {
                alerts.Add(alert);
            }
            Output?.Invoke(alert.ToString());
        }

        public List<Alert> Alerts
        {
            get { lock (alerts) { return alerts.ToList(); } }
        }

        /// <summary>
        /// Answers the oldest open alert: its accept button, or its cancel button.
        /// </summary>
        public bool Answer(bool accept)
        {
            Alert alert;
            lock (alerts)
            {
                alert = alerts.FirstOrDefault();
                if (alert == null)
                {
                    return false;
                }
                alerts.Remove(alert);
            }
            main.Enqueue(() => alert.Arguments.SetResult(accept));
            return true;
        }

        /// <summary>
        /// The entry that has focus on the page on top, if any.
        /// </summary>
        public Entry FocusedEntry => main.Invoke(() => focused != null && OnTopPage(focused) ? focused : null);

        bool OnTopPage(Element element)
        {
            var top = TopPage;
            for (var e = element; e != null; e = e.Parent)
            {
                if (e == top)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A scan: the scanner types the code into the focused entry and ends it with Enter.
        /// </summary>
        public bool Scan(string code)
        {
            return main.Invoke(() =>
            {
                if (!Type(code))
                {
                    return false;
                }
                FocusedEntry.SendCompleted();
                return true;
            });
        }

        /// <summary>
        /// Types text into the focused entry with the soft keyboard, without Enter.
        /// </summary>
        public bool Type(string text)
        {
            return main.Invoke(() =>
            {
                var entry = FocusedEntry;
                if (entry == null || !entry.IsEnabled)
                {
                    return false;
                }
                entry.Text = text;
                return true;
            });
        }

        /// <summary>
        /// Taps the first visible button on the page on top with that text.
        /// </summary>
        public bool Tap(string text)
        {
            return main.Invoke(() =>
            {
                var button = VisibleViews(TopPage).OfType<Button>().FirstOrDefault(x => string.Equals(x.Text, text, StringComparison.OrdinalIgnoreCase));
                if (button == null || !button.IsEnabled)
                {
                    return false;
                }
                var controller = (IButtonController)button;
                controller.SendPressed();
                controller.SendReleased();
                controller.SendClicked();
                return true;
            });
        }

        /// <summary>
        /// Picks row (from 1) of the list-th (from 1) visible list or picker on the page on top.
        /// </summary>
        public bool Pick(int row, int list = 1)
        {
            return main.Invoke(() =>
            {
                var view = VisibleViews(TopPage).Where(x => x is ListView || x is Picker).ElementAtOrDefault(list - 1);
                if (view is Picker picker && row >= 1 && row <= picker.Items.Count)
                {
                    picker.SelectedIndex = row - 1;
                    return true;
                }
                var items = (view as ListView)?.ItemsSource?.Cast<object>().ToList();
                if (items == null || row < 1 || row > items.Count)
                {
                    return false;
                }
                ((ListView)view).SelectedItem = items[row - 1];
                return true;
            });
        }

        /// <summary>
        /// Gives focus to the visible entry with that placeholder, as a tap on it does.
        /// </summary>
        public bool Focus(string placeholder)
        {
            return main.Invoke(() =>
            {
                var entry = VisibleViews(TopPage).OfType<Entry>().FirstOrDefault(x => string.Equals(x.Placeholder, placeholder, StringComparison.OrdinalIgnoreCase));
                return entry != null && entry.Focus();
            });
        }

        /// <summary>
        /// Waits until condition, checked on the main thread, holds; false after timeout.
        /// </summary>
        public bool WaitUntil(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < end)
            {
                if (main.Invoke(condition))
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// Waits until the main thread has had nothing to do for quietMilliseconds.
        /// </summary>
        public void Settle(int quietMilliseconds = 800, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < end && !(main.IsIdle && DateTime.UtcNow - main.LastActivity > TimeSpan.FromMilliseconds(quietMilliseconds)))
            {
                Thread.Sleep(50);
            }
        }

        public static IEnumerable<View> VisibleViews(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            if (element is View view)
            {
                yield return view;
            }
            if (element is ListView)
            {
                yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in VisibleViews(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// The screen on top as text: header, labels, entries, buttons and list rows.
        /// </summary>
        public string Screen()
        {
            return main.Invoke(() => string.Join(Environment.NewLine, new ScreenWriter(FocusedEntry).Render(TopPage)));
        }

        /// <summary>
        /// Watches the console for the beeper's "(beep)".
        /// </summary>
        sealed class ConsoleTap : TextWriter
        {
            readonly TextWriter inner;

            public ConsoleTap(TextWriter inner)
            {
                this.inner = inner;
            }

            public override System.Text.Encoding Encoding => inner.Encoding;

            public override void Write(char value) => inner.Write(value);

            public override void WriteLine(string value)
            {
                if (value == "(beep)" && current != null)
                {
                    current.Beeps++;
                }
                inner.WriteLine(value);
            }
        }
    }
}
