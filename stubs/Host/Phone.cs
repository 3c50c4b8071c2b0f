// Stand-in for the phone platform (the Android and iOS heads, their renderers and the device),
// which can't run here: it starts the app as a platform head does, sends appearing and
// disappearing as a platform does, shows alerts and action sheets and takes their answers, shows
// the current screen as plain text, and takes the user's taps and typing as actions.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Plugin.Messaging;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Velvozo;
using Velvozo.Activities;
using Velvozo.DependecyServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Switch = Xamarin.Forms.Switch;

namespace Host
{
    public class Phone
    {
        static UiThread ui;
        static readonly List<object> dialogs = new();
        static readonly List<string> events = new();
        static readonly HashSet<Page> hooked = new();

        /// <summary>Addresses the app opened, push tags it registered, numbers dialled, mails composed.</summary>
        public static List<string> OpenedUris { get; } = new();
        public static List<string> HubTags { get; } = new();

        public App App { get; private set; }
        public List<Exception> Errors => ui.Errors;

        /// <summary>Starts the app as a platform head does, keeping its properties in the given file.</summary>
        public static Phone Start(string propertiesFile)
        {
            if (ui == null)
            {
                ui = new UiThread();
                // Blocked waits must not starve the backend and the network of threads.
                ThreadPool.SetMinThreads(64, 64);
                Device.PlatformServices = new Platform(ui, uri => { OpenedUris.Add(uri); Event("opened " + uri); });
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<IDeserializer, PropertiesFile>();
                DependencyService.Register<IPackageName, AppVersion>();
                DependencyService.Register<IRegistrationHubNotification, PushService>();
                MessagingCenter.Subscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName, (page, alert) => dialogs.Add(alert));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName, (page, sheet) => dialogs.Add(sheet));
                PopupNavigation.Pushing += (s, popup) => Enable(popup);
                HttpWatch.Start();
            }
            PropertiesFile.Path = propertiesFile;
            var phone = new Phone();
            ui.Invoke(() =>
            {
                PopupNavigation.Clear();
                dialogs.Clear();
                ui.Errors.Clear();
                phone.App = new App();
                Hook(phone.App);
                Show(phone.App.MainPage);
                phone.App.SendStart();
            });
            phone.Settle();
            return phone;
        }

        static void Event(string text)
        {
            lock (events)
                events.Add(text);
        }

        /// <summary>What the device was asked since the last call: addresses, calls, mails.</summary>
        public List<string> TakeEvents()
        {
            lock (events)
            {
                foreach (var number in PhoneCallTask.Numbers.Skip(seenCalls)) events.Add("dialled " + number);
                foreach (var mail in EmailTask.Messages.Skip(seenMails)) events.Add($"mail to {mail[0]}: {mail[1]}");
                seenCalls = PhoneCallTask.Numbers.Count;
                seenMails = EmailTask.Messages.Count;
                var taken = events.ToList();
                events.Clear();
                return taken;
            }
        }
        int seenCalls = PhoneCallTask.Numbers.Count, seenMails = EmailTask.Messages.Count;

        class AppVersion : IPackageName
        {
            public string PackageName => typeof(App).Assembly.GetName().Version.ToString();
        }

        class PushService : IRegistrationHubNotification
        {
            public void HubNotification(string tag)
            {
                HubTags.Add(tag);
            }
        }

        // Appearing and disappearing, as a platform sends them.
        static void Hook(Application app)
        {
            app.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) app.MainPage?.SendDisappearing(); };
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Show(app.MainPage); };
            app.ModalPushed += (s, e) =>
            {
                var stack = app.MainPage.Navigation.ModalStack;
                (stack.Count > 1 ? stack[stack.Count - 2] : app.MainPage).SendDisappearing();
                Show(e.Modal);
            };
            app.ModalPopped += (s, e) =>
            {
                e.Modal.SendDisappearing();
                var stack = app.MainPage.Navigation.ModalStack;
                (stack.Count > 0 ? stack[stack.Count - 1] : app.MainPage).SendAppearing();
            };
            app.DescendantAdded += (s, e) => { if (e.Element is Page page) Enable(page); };
        }

        static void Show(Page page)
        {
            if (page == null)
                return;
            Enable(page);
            page.SendAppearing();
        }

        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            if (hooked.Add(page))
            {
                if (page is NavigationPage navigation)
                {
                    navigation.Pushed += (s, e) =>
                    {
                        var stack = navigation.Navigation.NavigationStack;
                        if (stack.Count > 1)
                            stack[stack.Count - 2].SendDisappearing();
                        Show(e.Page);
                    };
                    navigation.Popped += (s, e) =>
                    {
                        e.Page.SendDisappearing();
                        navigation.CurrentPage.SendAppearing();
                    };
                }
                if (page is TabbedPage tabs)
                {
                    tabs.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(TabbedPage.CurrentPage)) tabs.CurrentPage?.SendDisappearing(); };
                    tabs.CurrentPageChanged += (s, e) => tabs.CurrentPage?.SendAppearing();
                }
            }
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
                Enable(child);
        }

        Page Top()
        {
            var modals = App.MainPage.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
        }

        /// <summary>Waits until the main thread and the network have been quiet for a moment.</summary>
        public void Settle(int timeoutMs = 20000)
        {
            var clock = Stopwatch.StartNew();
            var quietSince = 0L;
            while (clock.ElapsedMilliseconds < timeoutMs)
            {
                if (!ui.Idle || HttpWatch.InFlight > 0)
                    quietSince = clock.ElapsedMilliseconds;
                else if (clock.ElapsedMilliseconds - quietSince >= 100)
                    return;
                Thread.Sleep(5);
            }
        }

        /// <summary>Waits up to the given time for the screen to show a text.</summary>
        public bool WaitFor(string text, int timeoutMs = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (!Screen.Contains(text))
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(50);
                Settle();
            }
            return true;
        }

        // The screen, as plain text.
        class Item
        {
            public Element Element;
            public string Name, Text, Line;
            public int Depth, Row = -1;
            public ListView List;
            public Page Tab;
            public ToolbarItem Toolbar;
        }

        public string Screen => ui.Invoke(() =>
        {
            var text = new StringBuilder();
            foreach (var (title, items) in Groups())
            {
                text.AppendLine(title);
                foreach (var item in items)
                    text.Append(' ', item.Depth * 2).AppendLine(item.Line);
            }
            if (dialogs.Count > 0)
                text.AppendLine(Describe(dialogs[dialogs.Count - 1]));
            return text.ToString();
        });

        static string Describe(object dialog) => dialog switch
        {
            AlertArguments a => $"--- alert ---\n{a.Title}\n{a.Message}\n" + string.Join(" ", new[] { a.Accept, a.Cancel }.Where(b => b != null).Select(b => $"[{b}]")),
            ActionSheetArguments s => $"--- action sheet ---\n{s.Title}\n" + string.Join(" ", (s.Buttons ?? Enumerable.Empty<string>()).Append(s.Destruction).Append(s.Cancel).Where(b => b != null).Select(b => $"[{b}]")),
            _ => "",
        };

        List<(string, List<Item>)> Groups()
        {
            var groups = new List<(string, List<Item>)>();
            var page = Top();
            var items = new List<Item>();
            var title = RenderPage(page, items);
            groups.Add(("== " + title + " ==", items));
            foreach (var popup in PopupNavigation.PopupStack)
            {
                items = new List<Item>();
                RenderPage(popup, items);
                groups.Add(("--- popup " + popup.GetType().Name + " ---", items));
            }
            return groups;
        }

        static string RenderPage(Page page, List<Item> items)
        {
            var names = new Dictionary<Element, string>();
            var title = page.Title + " (" + page.GetType().Name + ")";
            while (true)
            {
                foreach (var tool in page.ToolbarItems)
                    items.Add(new Item { Element = tool, Toolbar = tool, Text = tool.Text ?? tool.IconImageSource?.ToString().Replace("File: ", ""), Line = "toolbar [" + (tool.Text ?? tool.IconImageSource?.ToString().Replace("File: ", "")) + "]" });
                if (page is NavigationPage navigation)
                {
                    page = navigation.CurrentPage;
                    title = page.Title + " (" + page.GetType().Name + ")";
                }
                else if (page is TabbedPage tabs)
                {
                    foreach (var tab in tabs.Children)
                        items.Add(new Item { Element = tab, Tab = tab, Text = tab.Title, Line = "tab " + (tab == tabs.CurrentPage ? "[" + tab.Title + "]" : tab.Title) });
                    page = tabs.CurrentPage;
                }
                else
                    break;
            }
            foreach (var field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (field.IsDefined(typeof(GeneratedCodeAttribute)) && field.GetValue(page) is Element element)
                    names[element] = field.Name;
            if (page is ContentPage content)
                Render(content.Content, items, names, 0, null, -1);
            return title;
        }

        static void Render(Element element, List<Item> items, Dictionary<Element, string> names, int depth, ListView list, int row)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
                return;
            names.TryGetValue(element, out var name);
            void Add(string kind, string text, string suffix = "")
            {
                items.Add(new Item { Element = element, Name = name, Text = text, Depth = depth, List = list, Row = row, Line = kind + (name != null ? " " + name : "") + " \"" + text + "\"" + suffix });
            }
            switch (element)
            {
                case Label label:
                    var grey = label.TextColor != Color.Default && label.TextColor.Luminosity >= 0.6 && label.TextColor.Luminosity < 1;
                    Add("label", label.Text ?? "", grey ? " (greyed)" : "");
                    return;
                case Entry entry:
                    Add("entry", entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text ?? "");
                    return;
                case Editor editor:
                    Add("editor", editor.Text ?? "");
                    return;
                case SearchBar search:
                    Add("search", search.Text ?? "");
                    return;
                case Switch toggle:
                    Add("switch", toggle.IsToggled ? "on" : "off");
                    return;
                case Button button:
                    Add("button", !string.IsNullOrEmpty(button.Text) ? button.Text : button.ImageSource?.ToString().Replace("File: ", "") ?? "", button.IsEnabled ? "" : " (disabled)");
                    return;
                case Image image:
                    if (image.Source != null)
                        Add("image", image.Source.ToString().Replace("File: ", "").Replace("Uri: ", ""));
                    return;
                case ProgressBar progress:
                    Add("progress", progress.Progress.ToString("0.00"));
                    return;
                case Lottie.Forms.AnimationView:
                    Add("animation", "loading");
                    return;
                case ListView listView:
                    var count = listView.TemplatedItems.Count;
                    items.Add(new Item { Element = listView, Name = name, Depth = depth, List = listView, Line = "list" + (name != null ? " " + name : "") + $" ({count} rows)" });
                    if (listView.Header is View header)
                        Render(header, items, names, depth + 1, null, -1);
                    for (var i = 0; i < count; i++)
                    {
                        var cell = listView.TemplatedItems[i];
                        items.Add(new Item { Element = cell, Depth = depth + 1, List = listView, Row = i, Line = $"row {i + 1}:" });
                        if (cell is TextCell textCell)
                        {
                            items.Add(new Item { Element = cell, Text = textCell.Text, Depth = depth + 2, List = listView, Row = i, Line = "text \"" + textCell.Text + "\"" });
                        }
                        else if (cell is ViewCell viewCell)
                            Render(viewCell.View, items, names, depth + 2, listView, i);
                    }
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Render(child, items, names, depth, list, row);
        }

        // The user's actions. Each settles before it returns.
        string Act(Func<string> action)
        {
            var result = ui.Invoke(action);
            Settle();
            return result;
        }

        Item Find(string target, int occurrence)
        {
            var groups = Groups();
            groups.Reverse();
            var all = groups.SelectMany(g => g.Item2).Where(i => i.Text != null || i.Name != null).ToList();
            var found = all.Where(i => i.Name == target || i.Text == target).ToList();
            if (found.Count == 0)
                found = all.Where(i => i.Text != null && i.Text.Contains(target, StringComparison.OrdinalIgnoreCase)).ToList();
            return found.Count >= occurrence ? found[occurrence - 1] : null;
        }

        /// <summary>Taps the view with this name or text: a button, a view's tap gestures, a list row, a toolbar item or a tab.</summary>
        public string Tap(string target, int occurrence = 1) => Act(() =>
        {
            var item = Find(target, occurrence);
            if (item == null)
                return $"nothing shows \"{target}\"";
            if (item.Toolbar != null)
                ((IMenuItemController)item.Toolbar).Activate();
            else if (item.Tab != null)
                ((TabbedPage)item.Tab.Parent).CurrentPage = item.Tab;
            else if (item.Element is Button button)
            {
                if (!button.IsEnabled)
                    return $"\"{target}\" can't be tapped";
                ((IButtonController)button).SendClicked();
            }
            else
            {
                for (var element = item.Element; element != null && !(element is Cell) && !(element is Page); element = element.Parent)
                {
                    // Fires the first tap recognizer found on the view or its nearest ancestor,
                    // exactly once, whatever its NumberOfTapsRequired is. On a device, a
                    // recognizer that asks for two taps does not fire on one.
                    var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null)
                    {
                        tap.SendTapped((View)element);
                        return null;
                    }
                }
                if (item.List == null || item.Row < 0)
                    return $"\"{target}\" does nothing when tapped";
                item.List.NotifyRowTapped(item.Row, item.List.TemplatedItems[item.Row]);
            }
            return null;
        });

        /// <summary>Picks row N (from 1) of the named list, or of the top list shown.</summary>
        public string Pick(int row, string list = null) => Act(() =>
        {
            var named = list == null ? null : Find(list, 1)?.Element;
            var groups = Groups();
            groups.Reverse();
            var view = groups.SelectMany(g => g.Item2).Select(i => i.Element).OfType<ListView>()
                .FirstOrDefault(l => list == null || named == l);
            if (view == null || row < 1 || row > view.TemplatedItems.Count)
                return "no such row";
            view.NotifyRowTapped(row - 1, view.TemplatedItems[row - 1]);
            return null;
        });

        /// <summary>Types the text into the named entry, editor or search box.</summary>
        public string Type(string name, string text) => Act(() =>
        {
            switch (Find(name, 1)?.Element)
            {
                // The whole text is set in one assignment, and a disabled entry is filled too. On
                // a device, a disabled entry takes no typing, and typing changes the text once per
                // keystroke.
                case InputView input: input.Text = text; return null;
                default: return $"no entry named {name}";
            }
        });

        public string Toggle(string name) => Act(() =>
        {
            if (Find(name, 1)?.Element is not Switch toggle)
                return $"no switch named {name}";
            // A disabled switch is flipped here as well, while on a device the user cannot flip
            // it.
            toggle.IsToggled = !toggle.IsToggled;
            return null;
        });

        /// <summary>Answers the open alert or action sheet with one of its buttons.</summary>
        public string Answer(string button) => Act(() =>
        {
            var dialog = dialogs.LastOrDefault();
            switch (dialog)
            {
                case AlertArguments alert when button == alert.Accept || button == alert.Cancel:
                    dialogs.Remove(dialog);
                    alert.SetResult(button == alert.Accept);
                    return null;
                case ActionSheetArguments sheet when button == sheet.Cancel || button == sheet.Destruction || (sheet.Buttons?.Contains(button) ?? false):
                    dialogs.Remove(dialog);
                    sheet.SetResult(button);
                    return null;
                default:
                    return dialog == null ? "no alert is open" : $"the alert has no button \"{button}\"";
            }
        });

        /// <summary>The back button: the top popup gets it first, then a modal page, then the navigation stack.</summary>
        public string Back() => Act(() =>
        {
            if (dialogs.Count > 0)
                return "answer the alert first";
            var popups = PopupNavigation.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    PopupNavigation.PopAsync();
                return null;
            }
            // No page gets a back-button call here. On an Android device, the main page's
            // OnBackButtonPressed runs first and can keep the page from being popped.
            var navigation = App.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0)
                navigation.PopModalAsync();
            else if (navigation.NavigationStack.Count > 1)
                navigation.PopAsync();
            else
                return "nothing to go back to";
            return null;
        });

        /// <summary>The picture the camera and the gallery return next; null cancels them.</summary>
        public void Picture(string path) => Plugin.Media.Media.PictureFile = path;

        /// <summary>Opens the home of a property, as choosing it does once its licence check passes.</summary>
        public string OpenProperty(long idPropiedad) => Act(() =>
        {
            App.MainPage.Navigation.PushAsync(new Principal(idPropiedad));
            return null;
        });

        public const string Commands = "tap <name or text> [@n] | type <name> <text> | toggle <name> | pick [<list>] <n> | answer <button> | back | picture [<file>] | property <id> | wait [seconds] | screen";

        /// <summary>Runs one typed command and returns what to print: its message, the device's events and the screen.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            string message;
            try
            {
            switch (words.FirstOrDefault())
            {
                case "tap":
                    var at = rest.LastIndexOf(" @", StringComparison.Ordinal);
                    message = at > 0 && int.TryParse(rest.Substring(at + 2), out var n) ? Tap(rest.Substring(0, at), n) : Tap(rest);
                    break;
                case "type":
                    var parts = rest.Split(' ', 2);
                    message = Type(parts[0], parts.Length > 1 ? parts[1] : "");
                    break;
                case "toggle":
                    message = Toggle(rest);
                    break;
                case "pick":
                    var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    message = args.Length > 0 && int.TryParse(args[^1], out var row) ? Pick(row, args.Length > 1 ? args[0] : null) : "pick needs a row number";
                    break;
                case "answer":
                    message = Answer(rest);
                    break;
                case "back":
                    message = Back();
                    break;
                case "picture":
                    Picture(rest == "" ? null : rest);
                    message = rest == "" ? "the camera and the gallery will cancel" : "the camera and the gallery will return " + rest;
                    break;
                case "property":
                    message = long.TryParse(rest, out var id) ? OpenProperty(id) : "property needs an id";
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(rest, out var seconds) ? seconds : 1));
                    Settle();
                    message = null;
                    break;
                case "screen":
                    message = null;
                    break;
                default:
                    return "unknown command; commands: " + Commands;
            }
            }
            catch (Exception e)
            {
                message = "the app failed: " + e.Message;
            }
            var output = new StringBuilder();
            if (message != null)
                output.AppendLine(message);
            foreach (var e in TakeEvents())
                output.AppendLine("(" + e + ")");
            return output.Append(Screen).ToString();
        }
    }
}
