// Part of the host stand-in (see Program.cs): starts the app as the Android head does, brings each
// page to the front, keeps the alerts the app shows, and does what a person's touches do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using IntelliAbb.Xamarin.Controls;
using QuasaNex.Mobile.Controls;
using QuasaNex.Mobile.DependencyService;
using QuasaNex.Mobile.Effects;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace QuasaNex.Mobile.Host
{
    public class Phone
    {
        public const int ScreenWidth = 411;
        public const int ScreenHeight = 731;

        private readonly List<(string Text, Action<string> Act)> _items = new List<(string, Action<string>)>();
        private Page _page;
        private Page _modal;

        public Phone()
        {
            // Threads blocked while waiting for the app must not delay its network answers.
            ThreadPool.SetMinThreads(32, 32);
            MainThread = new MainThread();
            MainThread.WorkDone += BringFrontPage;
        }

        public MainThread MainThread { get; }
        public App App { get; private set; }
        public LoadingIndicator Loading { get; } = new LoadingIndicator();
        public DeviceCalendar Calendar { get; } = new DeviceCalendar();

        /// <summary>
        /// The alert waiting for an answer, if any.
        /// </summary>
        public AlertArguments Alert { get; private set; }

        public Page FrontPage => MainThread.Invoke(GetFrontPage);

        public void Start()
        {
            MainThread.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(MainThread);
                Xamarin.Forms.DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
                Xamarin.Forms.DependencyService.RegisterSingleton<ILodingIndicatorDependencyService>(Loading);
                Xamarin.Forms.DependencyService.RegisterSingleton<IAdInterstitialDependencyService>(new AdInterstitial());
                Xamarin.Forms.DependencyService.RegisterSingleton<IAddEventCalendarDependencyService>(Calendar);
                Xamarin.Forms.DependencyService.RegisterSingleton<IPushNotificationsService>(new PushNotifications());
                MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
                // Android's Xamarin.Forms platform answers this message with a dialog. Here the
                // arguments are only kept in Alert until Answer posts the result, and an alert
                // that arrives before then replaces the unanswered one.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, alert) => Alert = alert);
                App.ScreenWidth = ScreenWidth;
                App.ScreenHeight = ScreenHeight;
                App = new App();
                Loading.InitLoadingPage(new CustomLoadingIndicator());
                App.SendStart();
                return true;
            });
            Settle();
        }

        /// <summary>
        /// Waits until an alert waits for an answer, or the app is quiet with no loading page in
        /// front.
        /// </summary>
        public void Settle(int timeoutMilliseconds = 60000)
        {
            var started = Environment.TickCount64;
            while (Environment.TickCount64 - started < timeoutMilliseconds)
            {
                if (Alert != null || (MainThread.IsQuiet(300) && !Loading.IsShown))
                {
                    return;
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the alert with the button whose text or number (1 accept, 2 cancel) is given;
        /// a one-button alert closes whatever is given.
        /// </summary>
        public void Answer(string button)
        {
            var alert = Alert ?? throw new InvalidOperationException("No alert is shown.");
            var accept = alert.Accept != null && (button == "1" || string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase));
            Alert = null;
            MainThread.Post(_ => alert.SetResult(accept), null);
            Settle();
        }

        /// <summary>
        /// The page in front, numbered as the text screen shows it.
        /// </summary>
        public string Render() => MainThread.Invoke(() =>
        {
            _items.Clear();
            var page = GetFrontPage();
            var text = new StringBuilder();
            text.AppendLine($"=== {page.Title ?? page.GetType().Name} ({page.GetType().Name}) ===");
            var toolbar = page.ToolbarItems.Count > 0 ? page.ToolbarItems : (page.Parent as Page)?.ToolbarItems;
            foreach (var item in toolbar ?? new List<ToolbarItem>())
            {
                AddItem(text, $"[toolbar] {item.Text ?? item.Name}", _ => ((IMenuItemController)item).Activate());
            }
            Walk(page, text);
            return text.ToString();
        });

        /// <summary>
        /// Runs a text-screen command: tap N, type N TEXT, set N VALUE, drag N DY, back.
        /// </summary>
        public void Do(string command)
        {
            var parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return;
            }
            if (parts[0] == "back")
            {
                MainThread.Post(_ =>
                {
                    // Android would finish the activity when neither the front page nor the main
                    // page handles back. Here a line is only printed, and the app keeps running.
                    if (!GetFrontPage().SendBackButtonPressed() && !App.MainPage.SendBackButtonPressed())
                    {
                        Console.WriteLine("(the app would close)");
                    }
                }, null);
            }
            else
            {
                if (_items.Count == 0)
                {
                    Render();
                }
                var index = int.Parse(parts[1], CultureInfo.InvariantCulture) - 1;
                var argument = parts[0] == "tap" ? null : parts.Length > 2 ? parts[2] : string.Empty;
                var (text, act) = _items[index];
                if (parts[0] == "drag" && !text.StartsWith("[sheet]"))
                {
                    throw new ArgumentException($"{index + 1} cannot be dragged: {text}");
                }
                MainThread.Post(_ => act(parts[0] + " " + argument), null);
                if (parts[0] == "drag")
                {
                    // The finger lifts once the sheet has followed it.
                    Settle();
                    MainThread.Post(_ => act("release"), null);
                }
            }
            _items.Clear();
            Settle();
        }

        /// <summary>
        /// The number of the first element whose text holds the given text.
        /// </summary>
        public int Find(string text)
        {
            Render();
            var index = _items.FindIndex(i => i.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index + 1 : throw new InvalidOperationException($"Nothing shows \"{text}\":\n{Render()}");
        }

        public void Tap(string text) => Do($"tap {Find(text)}");

        public void Type(string text, string value) => Do($"type {Find(text)} {value}");

        public void Set(string text, string value) => Do($"set {Find(text)} {value}");

        private Page GetFrontPage()
        {
            var navigation = App.MainPage.Navigation;
            return navigation.ModalStack.LastOrDefault() ?? (App.MainPage as NavigationPage)?.CurrentPage ?? App.MainPage;
        }

        /// <summary>
        /// After each work item: the page that came to the front appears, the one that left it
        /// disappears. Headless, nothing else raises them. Modal pages here are overlays (the
        /// loading page, popups), drawn over the page beneath as the phone does, so that page
        /// does not disappear under them.
        /// </summary>
        private void BringFrontPage()
        {
            if (App?.MainPage == null)
            {
                return;
            }
            var page = (App.MainPage as NavigationPage)?.CurrentPage ?? App.MainPage;
            var modal = App.MainPage.Navigation.ModalStack.LastOrDefault();
            if (page != _page)
            {
                _page?.SendDisappearing();
                _page = page;
                if (modal == null)
                {
                    Show(page);
                }
            }
            if (modal != _modal)
            {
                _modal?.SendDisappearing();
                _modal = modal;
                Show(modal ?? page);
            }
        }

        private void Show(Page page)
        {
            // Headless, no renderer enables the pages or lays them out, so both are done here on
            // the fixed 411 by 731 screen just before Appearing.
            App.MainPage.IsPlatformEnabled = true;
            page.IsPlatformEnabled = true;
            page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
            page.SendAppearing();
        }

        private void AddItem(StringBuilder text, string line, Action<string> act)
        {
            _items.Add((line, act));
            text.AppendLine($"{_items.Count,3}. {line}");
        }

        private void Walk(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var tooltip = element is View tip && TooltipEffect.GetHasTooltip(tip) && TooltipEffect.GetShouldTriggerTooltip(tip)
                ? $"   << tooltip: {TooltipEffect.GetText(tip)}" : string.Empty;
            switch (element)
            {
                case Label label when label.FormattedText != null:
                    foreach (var span in label.FormattedText.Spans)
                    {
                        var tap = span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                        if (tap != null)
                        {
                            AddItem(text, $"[link] {span.Text}", _ => tap.Command?.Execute(tap.CommandParameter));
                        }
                        else if (!string.IsNullOrEmpty(span.Text))
                        {
                            text.AppendLine($"     {span.Text}");
                        }
                    }
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        text.AppendLine($"     {label.Text}");
                    }
                    return;
                case Button button:
                    AddItem(text, $"[button] {button.Text}{tooltip}", _ => button.SendClicked());
                    return;
                case Entry entry:
                    var shown = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    AddItem(text, $"[entry] {entry.Placeholder}: {shown}{tooltip}", command =>
                    {
                        // A person's typing changes the text key by key. Here the whole argument
                        // replaces it in one change, and then Completed is raised as the
                        // keyboard's done key would raise it: "type 4 hello world" reaches here as
                        // "type hello world" and sets "hello world".
                        entry.Text = command.Substring(command.IndexOf(' ') + 1);
                        entry.SendCompleted();
                    });
                    return;
                case DatePicker picker:
                    AddItem(text, $"[date] {picker.Date:yyyy-MM-dd}{tooltip}", command =>
                        picker.Date = DateTime.Parse(command.Substring(command.IndexOf(' ') + 1), CultureInfo.InvariantCulture));
                    return;
                case Slider slider:
                    AddItem(text, $"[slider] {slider.Value} ({slider.Minimum}-{slider.Maximum}){tooltip}", command =>
                    {
                        slider.Value = double.Parse(command.Substring(command.IndexOf(' ') + 1), CultureInfo.InvariantCulture);
                        ((ISliderController)slider).SendDragCompleted();
                    });
                    return;
                case ListView list:
                    var row = 0;
                    foreach (var cell in list.TemplatedItems)
                    {
                        var index = row++;
                        var cellView = (cell as ViewCell)?.View;
                        var words = cellView == null ? cell.BindingContext?.ToString()
                            : string.Join(" ", Descendants(cellView).OfType<Label>().Select(l => l.Text));
                        var check = cellView == null ? null : Descendants(cellView).OfType<Checkbox>().FirstOrDefault();
                        var box = check == null ? string.Empty : check.IsChecked ? "[x] " : "[ ] ";
                        AddItem(text, $"[row] {box}{words}", _ => list.NotifyRowTapped(index, null));
                    }
                    return;
                case Image image when image.Source is StreamImageSource:
                    text.AppendLine("     [image]");
                    return;
                case Map map:
                    if (map.VisibleRegion != null)
                    {
                        text.AppendLine($"     map region: {map.VisibleRegion.Center} radius {map.VisibleRegion.Radius.Miles:0.##} mi");
                    }
                    foreach (var pin in map.Pins.ToList())
                    {
                        AddItem(text, $"[pin] {pin.Label} at {pin.Position}", _ => map.SendPinClicked(pin));
                    }
                    return;
            }
            if (element is View pannable && pannable.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault() is PanGestureRecognizer pan)
            {
                var place = pannable.TranslationY < 0 ? $"raised {(-pannable.TranslationY).ToString("0.#", CultureInfo.InvariantCulture)}" : "at rest";
                AddItem(text, $"[sheet] drag to move ({place}){tooltip}", command =>
                {
                    var controller = (IPanGestureController)pan;
                    if (command.StartsWith("drag"))
                    {
                        controller.SendPanStarted(pannable, 1);
                        // A finger sends many pan updates. Here one update carries the whole DY as
                        // the total movement, so "drag 3 -200" reports -200 in a single step, and
                        // completion comes only with the later release.
                        controller.SendPan(pannable, 0, double.Parse(command.Substring(command.IndexOf(' ') + 1), CultureInfo.InvariantCulture), 1);
                    }
                    else
                    {
                        controller.SendPanCompleted(pannable, 1);
                    }
                });
            }
            else if (tooltip.Length > 0)
            {
                text.AppendLine($"     ({element.GetType().Name}){tooltip}");
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child, text);
            }
        }

        private static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
    }
}
