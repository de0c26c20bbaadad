// Stand-in for the phone's renderers, without drawing: it shows the page on screen as text, gives
// pages their Appearing and Disappearing, answers alerts, plays the web view, and turns typed
// commands into taps, typing, picks and slides. The start command and the tests both drive the app
// through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ItemsControl;
using SolneDex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public sealed class Screen : IDisposable
    {
        class Target
        {
            public string Text;
            public Action Act;
            public bool Enabled = true;
        }

        class Browser
        {
            public List<string> History = new List<string>();
            public int Index = -1;
            public WebViewSource Source;
        }

        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly Dictionary<WebView, Browser> browsers = new Dictionary<WebView, Browser>();
        List<Target> targets = new List<Target>();
        List<VisualElement> inputs = new List<VisualElement>();
        Page shown;

        public MainLoop Loop { get; } = new MainLoop();

        public App App { get; private set; }

        /// <summary>Starts the app as the phone does, with its data in dataDirectory.</summary>
        public static Screen Start(string dataDirectory)
        {
            Directory.CreateDirectory(dataDirectory);
            DeviceFiles.DataDirectory = dataDirectory;
            var screen = new Screen();
            Device.PlatformServices = new PlatformServices(screen.Loop);
            // Animations tick on this screen's loop, not on that of an earlier screen in this process.
            Ticker.SetDefault(null);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IFileHelper, DeviceFiles>();
            DependencyService.Register<ISoundPlayerFactory, SoundPlayerFactory>();
            DependencyService.Register<IEmailSender, EmailSender>();
            MessagingCenter.Subscribe<Page, AlertArguments>(screen, Page.AlertSignalName, (page, alert) => screen.alerts.Add(alert));
            screen.Loop.Add(TimeSpan.Zero, () =>
            {
                screen.App = new App();
                screen.Update();
                screen.App.SendStart();
            }, false);
            screen.Settle();
            return screen;
        }

        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

        MasterDetailPage Menu => App.MainPage as MasterDetailPage;

        IReadOnlyList<Page> Modals => App.MainPage.Navigation.ModalStack;

        bool IsMenuOpen => Modals.Count == 0 && Menu != null && Menu.IsPresented;

        /// <summary>The top modal page, else the current page of the detail, else the main page.</summary>
        public Page PageOnScreen
        {
            get
            {
                Page page = Modals.Count > 0 ? Modals[Modals.Count - 1] : App.MainPage;
                while (true)
                {
                    if (page is MasterDetailPage master)
                        page = master.Detail;
                    else if (page is NavigationPage navigation && navigation.CurrentPage != null)
                        page = navigation.CurrentPage;
                    else
                        return page;
                }
            }
        }

        /// <summary>Runs one typed command, then prints the screen.</summary>
        public string Run(string command)
        {
            string message = null;
            Loop.Add(TimeSpan.Zero, () => message = Do(command.Trim()), false);
            Settle();
            var screen = Render();
            return message == null ? screen : message + "\n" + screen;
        }

        string Do(string command)
        {
            var parts = command.Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap":
                    return Tap(rest);
                case "type":
                    return Input<Entry>(rest, (entry, text) => { ((IElementController)entry).SetValueFromRenderer(Entry.TextProperty, text); return true; });
                case "pick":
                    return Input<Picker>(rest, (picker, text) =>
                    {
                        var index = picker.Items.IndexOf(text);
                        if (index >= 0)
                            ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                        return index >= 0;
                    });
                case "slide":
                    return Input<Slider>(rest, (slider, text) =>
                    {
                        if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                            return false;
                        ((IElementController)slider).SetValueFromRenderer(Slider.ValueProperty, value);
                        return true;
                    });
                case "menu":
                    if (Menu == null || Modals.Count > 0)
                        return "(no menu here)";
                    Menu.IsPresented = true;
                    return null;
                case "back":
                    return Back();
                case "link":
                    var view = browsers.Keys.FirstOrDefault(web => IsOnScreen(web));
                    if (view == null)
                        return "(no web view on screen)";
                    var browser = browsers[view];
                    var current = browser.Index >= 0 ? browser.History[browser.Index] : "";
                    var url = Regex.IsMatch(rest, "^[a-z]+:") || rest.StartsWith("/") ? rest : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(current), rest));
                    Navigate(view, url, WebNavigationEvent.NewPage);
                    return null;
                case "wait":
                    if (int.TryParse(rest, out var milliseconds))
                    {
                        Loop.Add(TimeSpan.Zero, () => Loop.Run(TimeSpan.FromMilliseconds(milliseconds)), false);
                        return null;
                    }
                    return "(wait takes milliseconds)";
                default:
                    return "(unknown command: " + command + ")";
            }
        }

        string Tap(string text)
        {
            var match = Regex.Match(text, @"^(.*) #(\d+)$");
            var nth = match.Success ? int.Parse(match.Groups[2].Value) : 1;
            if (match.Success)
                text = match.Groups[1].Value;
            if (alerts.Count > 0)
            {
                var alert = alerts[0];
                if (text != alert.Accept && text != alert.Cancel)
                    return "(an alert is open: tap one of its buttons)";
                alerts.RemoveAt(0);
                alert.SetResult(text == alert.Accept);
                return null;
            }
            Render();
            var found = targets.Where(target => target.Text == text).Skip(nth - 1).FirstOrDefault();
            if (found == null)
                return "(nothing to tap: " + text + ")";
            if (!found.Enabled)
                return "(disabled: " + text + ")";
            if (targets.Any(target => target.Text == "(busy)"))
                return "(busy)";
            found.Act();
            return null;
        }

        string Input<T>(string rest, Func<T, string, bool> set) where T : VisualElement
        {
            var parts = rest.Split(' ', 2);
            Render();
            var all = inputs.OfType<T>().ToList();
            if (!int.TryParse(parts[0], out var n) || n < 1 || n > all.Count)
                return $"(no {typeof(T).Name.ToLowerInvariant()} {parts[0]} on screen)";
            return set(all[n - 1], parts.Length > 1 ? parts[1] : "") ? null : "(no such value: " + rest + ")";
        }

        string Back()
        {
            if (Modals.Count > 0)
            {
                if (!Modals[Modals.Count - 1].SendBackButtonPressed())
                    App.MainPage.Navigation.PopModalAsync();
            }
            else if (IsMenuOpen)
                Menu.IsPresented = false;
            else if (!App.MainPage.SendBackButtonPressed())
                return "(back would leave the app)";
            return null;
        }

        /// <summary>Runs the app's work until it rests, sending Appearing to a newly shown page.</summary>
        public void Settle()
        {
            for (var i = 0; i < 20; i++)
            {
                Loop.Settle();
                if (!Loop.Invoke(Update))
                    return;
            }
        }

        bool Update()
        {
            if (App == null)
                return false;
            var page = PageOnScreen;
            if (page == shown)
                return false;
            shown?.SendDisappearing();
            shown = page;
            for (Element element = page; element != null; element = element.Parent)
                if (element is VisualElement visual)
                    visual.IsPlatformEnabled = true;
            foreach (var web in Descendants(page).OfType<WebView>())
                Attach(web);
            page.SendAppearing();
            return true;
        }

        void Attach(WebView web)
        {
            if (browsers.ContainsKey(web))
                return;
            browsers[web] = new Browser();
            web.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WebView.Source))
                    Loop.Add(TimeSpan.Zero, () => Load(web), false);
            };
            ((IWebViewController)web).GoBackRequested += (sender, e) => Step(web, -1, WebNavigationEvent.Back);
            ((IWebViewController)web).GoForwardRequested += (sender, e) => Step(web, 1, WebNavigationEvent.Forward);
        }

        void Load(WebView web)
        {
            var browser = browsers[web];
            if (web.Source == browser.Source || !(web.Source is UrlWebViewSource source))
                return;
            browser.Source = source;
            // A new source starts a new history, as a freshly loaded web view has.
            browser.History.Clear();
            browser.Index = -1;
            Navigate(web, source.Url, WebNavigationEvent.NewPage);
        }

        void Step(WebView web, int by, WebNavigationEvent navigationEvent)
        {
            var browser = browsers[web];
            var index = browser.Index + by;
            if (index < 0 || index >= browser.History.Count)
                return;
            if (Send(web, browser.History[index], navigationEvent))
                browser.Index = index;
            Sent(web, navigationEvent);
        }

        void Navigate(WebView web, string url, WebNavigationEvent navigationEvent)
        {
            var browser = browsers[web];
            if (Send(web, url, navigationEvent))
            {
                browser.History.RemoveRange(browser.Index + 1, browser.History.Count - browser.Index - 1);
                browser.History.Add(url);
                browser.Index++;
            }
            Sent(web, navigationEvent);
        }

        bool Send(WebView web, string url, WebNavigationEvent navigationEvent)
        {
            var args = new WebNavigatingEventArgs(navigationEvent, new UrlWebViewSource { Url = url }, url);
            ((IWebViewController)web).SendNavigating(args);
            return !args.Cancel;
        }

        void Sent(WebView web, WebNavigationEvent navigationEvent)
        {
            var browser = browsers[web];
            var controller = (IWebViewController)web;
            controller.CanGoBack = browser.Index > 0;
            controller.CanGoForward = browser.Index < browser.History.Count - 1;
            var url = browser.Index >= 0 ? browser.History[browser.Index] : null;
            controller.SendNavigated(new WebNavigatedEventArgs(navigationEvent, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
        }

        bool IsOnScreen(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element == shown || (IsMenuOpen && element == Menu.Master))
                    return true;
                if (element is VisualElement visual && !Visible(visual))
                    return false;
            }
            return false;
        }

        static IEnumerable<Element> Children(Element element) => ((IElementController)element).LogicalChildren;

        static IEnumerable<Element> Descendants(Element element) => Children(element).SelectMany(child => new[] { child }.Concat(Descendants(child)));

        static bool Visible(VisualElement element) => element.IsVisible && element.Opacity > 0 && element.Scale > 0;

        /// <summary>The screen as text: title, then what is visible in tree order, then an open alert.</summary>
        public string Render()
        {
            targets = new List<Target>();
            inputs = new List<VisualElement>();
            var lines = new List<string>();
            var page = IsMenuOpen ? Menu.Master : PageOnScreen;
            lines.Add($"== {page.Title} ==");
            lines.AddRange(Lines(page));
            if (alerts.Count > 0)
            {
                var alert = alerts[0];
                lines.Add($"!! {alert.Title}: {alert.Message}");
                lines.Add("!! " + string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(button => button != null).Select(button => $"[{button}]")));
            }
            return string.Join("\n", lines);
        }

        List<string> Lines(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && !Visible(visual))
                return lines;
            switch (element)
            {
                case SolneDex.Views.BusyBlocker _:
                    lines.Add("(busy)");
                    targets.Add(new Target { Text = "(busy)", Enabled = false });
                    return lines;
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(span => span.Text)) : label.Text;
                    if (!string.IsNullOrEmpty(text))
                        lines.Add(text);
                    AddLabelTargets(label, text);
                    return lines;
                case Button button:
                    lines.Add($"[{button.Text}]" + (button.IsEnabled ? "" : " (disabled)"));
                    targets.Add(new Target { Text = button.Text, Enabled = button.IsEnabled, Act = () => ((IButtonController)button).SendClicked() });
                    return lines;
                case Entry entry:
                    inputs.Add(entry);
                    lines.Add($"entry {inputs.OfType<Entry>().Count()}: \"{entry.Text}\"");
                    return lines;
                case Picker picker:
                    inputs.Add(picker);
                    lines.Add($"picker {inputs.OfType<Picker>().Count()}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "-")} (of {string.Join(" | ", picker.Items)})");
                    return lines;
                case Slider slider:
                    inputs.Add(slider);
                    lines.Add($"slider {inputs.OfType<Slider>().Count()}: {slider.Value.ToString("0.##", CultureInfo.InvariantCulture)}");
                    return lines;
                case Image image:
                    if (image.Source is FileImageSource file && !string.IsNullOrEmpty(file.File))
                        lines.Add($"(image {file.File})");
                    return lines;
                case WebView web:
                    var url = browsers.TryGetValue(web, out var browser) && browser.Index >= 0 ? browser.History[browser.Index] : null;
                    lines.Add("web: " + url);
                    if (url != null && File.Exists(url))
                        lines.Add("links: " + string.Join(" ", Regex.Matches(File.ReadAllText(url), "href=\"([^\"]+)\"").Select(m => m.Groups[1].Value)));
                    return lines;
                case ListView list:
                    foreach (var item in list.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                    {
                        var cell = (ViewCell)list.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        var row = string.Join(" | ", Lines(cell.View));
                        lines.Add((Equals(item, list.SelectedItem) ? "* " : "") + row);
                        targets.Add(new Target { Text = row, Act = () => list.SelectedItem = item });
                    }
                    return lines;
            }
            foreach (var child in Children(element))
                lines.AddRange(Lines(child));
            if (element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal && lines.Count > 1)
                lines = new List<string> { string.Join("  ", lines) };
            else if (element is Layout && lines.Count > 1 && lines.All(line => line.StartsWith("(image ")))
                lines = new List<string> { string.Join(" ", lines) };
            if (element is View view && view.BindingContext is SelectableWrapper wrapper && wrapper.IsSelected && lines.Count > 0
                && view.Parent?.Parent is SelectableItemsControl)
                lines[0] = "* " + lines[0];
            return lines;
        }

        /// <summary>A label taps its span's recognizer, else those of the nearest view that has one.</summary>
        void AddLabelTargets(Label label, string text)
        {
            foreach (var span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                    targets.Add(new Target { Text = span.Text, Act = () => tap.SendTapped(label) });
            for (Element element = label; element is View view; element = element.Parent)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (taps.Count > 0)
                {
                    targets.Add(new Target { Text = text, Act = () => taps.ForEach(tap => tap.SendTapped(view)) });
                    return;
                }
            }
        }
    }
}
