// The phone's stand-in: the renderer. It shows the current page as plain text (class, title, texts of
// labels, buttons, entries and list rows), sends Appearing/Disappearing as pages come and go, shows
// DisplayAlert and DisplayPromptAsync dialogs, finishes ScrollView scrolls, and acts as the finger and the back button.
// ListView rows are shown and tapped like the platform's list (NotifyRowTapped).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Input;
using Shared.Background.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public sealed class Screen
    {
        // A page shows alerts only once a renderer has enabled it; the setter is internal.
        static readonly PropertyInfo platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled",
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        readonly UiThread ui;
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly List<PromptArguments> prompts = new List<PromptArguments>();
        string answer = "";
        readonly ConditionalWeakTable<ScrollView, object> hooked = new ConditionalWeakTable<ScrollView, object>();
        readonly List<UiThread.Flow> awaited = new List<UiThread.Flow>();
        static bool queueRunning;
        static UiThread.Flow queueFlow;
        List<Page> shown = new List<Page>();
        string lastText;
        long lastWork = -1;

        internal Screen(UiThread ui)
        {
            this.ui = ui;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, prompt) =>
            {
                prompts.Add(prompt);
                answer = prompt.InitialValue ?? "";
            });
            ui.AfterEach = Track;
        }

        /// <summary>The running app.</summary>
        public Application App { get; internal set; }

        /// <summary>The page on top (modal, else the NavigationPage's current page, else MainPage).</summary>
        public Page CurrentPage => ui.Invoke(() => Chain().LastOrDefault(), true);

        /// <summary>The current page (or the open alert) as text, as the Host prints it.</summary>
        public string Text => ui.Invoke(Render, true);

        /// <summary>Runs code on the UI thread (e.g. to read view models) and waits for it.</summary>
        public T OnUi<T>(Func<T> func) => ui.Invoke(func);

        public void OnUi(Action action) => ui.Invoke(action);

        /// <summary>Taps the first visible element whose text equals (else contains) text; false if none.</summary>
        public bool Tap(string text)
        {
            var action = ui.Invoke(() => FindTap(text), true);
            if (action == null)
                return false;
            Act(action);
            return true;
        }

        /// <summary>Swipes the first visible row whose text equals (else contains) text, in its recognizer's direction; false if none.</summary>
        public bool Swipe(string text)
        {
            var action = ui.Invoke(() =>
            {
                var candidates = Visible().Select(e => (Element: e, Text: OwnText(e))).Where(c => c.Text != null).ToList();
                foreach (var exact in new[] { true, false })
                    foreach (var candidate in candidates.Where(c => exact ? Same(c.Text, text) : Contains(c.Text, text)))
                        for (var e = candidate.Element; e != null && !(e is Page); e = e.Parent)
                            if (e is View view && view.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault() is SwipeGestureRecognizer swipe)
                                return (Action)(() => swipe.SendSwiped(view, swipe.Direction));
                return null;
            }, true);
            if (action == null)
                return false;
            Act(action);
            return true;
        }

        /// <summary>Types text into the open prompt, else into the Entry/Editor/SearchBar whose x:Name or Placeholder is name.</summary>
        public bool Enter(string name, string text)
        {
            if (ui.Invoke(() => prompts.Count > 0, true))
            {
                ui.Invoke(() => answer = text);
                return true;
            }
            var input = ui.Invoke(() => Visible().OfType<InputView>().FirstOrDefault(v =>
                v.IsEnabled && (Same(Name(v), name) || Same(v.Placeholder, name))), true);
            if (input == null)
                return false;
            // Typing ends with the return key, which runs an Entry's ReturnCommand.
            Act(() =>
            {
                input.Text = text;
                (input as Entry)?.SendCompleted();
            });
            return true;
        }

        /// <summary>The camera's renderer: reports a read of code to the shown camera view; false if none shows.</summary>
        public bool Scan(string code)
        {
            var camera = ui.Invoke(() => Visible().OfType<CameraScan.CameraScanView>().FirstOrDefault(), true);
            if (camera == null)
                return false;
            Act(() => camera.ReportScanResults(new CameraScan.ScanResult { Value = code, Format = "UPC", Timestamp = DateTime.Now }));
            return true;
        }

        /// <summary>
        /// An app link, as the Android head gets it: the activity starts anew, loads a new app, hands
        /// it the link (Application.SendOnAppLinkRequestReceived), then starts it.
        /// </summary>
        public void Link(string uri)
        {
            Act(() =>
            {
                App = new ELRANEX4.ApplicationFactory().Create();
                Application.Current = App;
                App.SendOnAppLinkRequestReceived(new Uri(uri));
                App.SendStart();
            });
        }

        /// <summary>The hardware back button.</summary>
        public void Back()
        {
            Act(() =>
            {
                var main = App.MainPage;
                var modals = main?.Navigation.ModalStack;
                if (prompts.Count > 0)
                    Answer(prompts.Last(), null);
                else if (alerts.Count > 0)
                    Close(alerts.Last(), false);
                else if (modals?.Count > 0)
                {
                    if (!modals.Last().SendBackButtonPressed())
                        main.Navigation.PopModalAsync();
                }
                else if (main != null && !main.SendBackButtonPressed())
                    HostPlatform.Log("(back not handled: the app would close)");
            });
        }

        /// <summary>The page text, marked as printed.</summary>
        public string Show() => lastText = Text;

        /// <summary>The page text if the UI worked and the text differs from the last printed one, else null.</summary>
        public string Changed()
        {
            var work = ui.WorkCount;
            if (work == lastWork)
                return null;
            lastWork = work;
            var text = Text;
            if (text == lastText)
                return null;
            return lastText = text;
        }

        /// <summary>True when the UI thread has had nothing to do for 300 ms.</summary>
        public bool IsQuiet => ui.IsQuiet(300);

        /// <summary>If set, WaitIdle hands it the page text each time it sees the page changed.</summary>
        public Action<string> OnChange { get; set; }

        /// <summary>
        /// Runs action on the UI thread as a user action (with wait, synchronously, rethrowing its
        /// exception), then waits until the app has settled.
        /// </summary>
        internal void Act(Action action, bool wait = false)
        {
            // A finger is slower than the app's tap threshold, within which a TapCommand ignores a
            // second tap: while one of the shown page's commands ran that recently, the action waits.
            for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 2000 && ui.Invoke(TappedRecently, true);)
                Thread.Sleep(50);
            awaited.Add(ui.Begin(action, wait));
            WaitIdle();
        }

        /// <summary>
        /// Waits until the app has settled: no UI work for 100 ms and nothing left of the work that
        /// the actions since the last settling began (their async void methods, near timers and the
        /// continuations these post), or an alert waits for the user. Work left longer (an await that
        /// never ends, a loop that polls the service) counts as background work after 2.5 s without a
        /// work item of those actions, or 5 s without a change of the page text; at most 60 s.
        /// </summary>
        public void WaitIdle()
        {
            if (ui.IsCurrent)
                throw new InvalidOperationException("WaitIdle cannot run on the UI thread");
            var clock = Stopwatch.StartNew();
            string text = null;
            long textSince = 0, nextRender = 0;
            while (clock.ElapsedMilliseconds < 60000)
            {
                Thread.Sleep(20);
                if (ui.IsQuiet(100))
                {
                    Report();
                    awaited.RemoveAll(flow => flow.Done);
                    if (awaited.Count == 0 || ui.Invoke(() => alerts.Count + prompts.Count > 0, true))
                        return;
                }
                if (awaited.Count > 0 && awaited.All(flow => ui.IsIdle(flow, 2500)))
                    break;
                if (clock.ElapsedMilliseconds >= nextRender)
                {
                    var now = Text;
                    if (now != text)
                    {
                        text = now;
                        textSince = clock.ElapsedMilliseconds;
                    }
                    else if (clock.ElapsedMilliseconds - textSince >= 5000)
                        break;
                    nextRender = clock.ElapsedMilliseconds + 250;
                }
            }
            awaited.Clear();
            Report();
        }

        // The TapCommands of the shown page's visible elements, their gestures and binding contexts.
        bool TappedRecently() =>
            Visible().SelectMany(e => new object[] { e, e.BindingContext }.Concat((e as View)?.GestureRecognizers ?? Enumerable.Empty<object>()))
                .Where(o => o != null).Distinct()
                .SelectMany(o => o.GetType().GetProperties().Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                    .Select(p => p.GetValue(o)).Concat(o.GetType().GetFields().Where(f => typeof(ICommand).IsAssignableFrom(f.FieldType)).Select(f => f.GetValue(o))))
                .OfType<Shared.Commands.TapCommand>().Any(c => c.HappenedRecently);

        void Report()
        {
            var changed = OnChange == null ? null : Changed();
            if (changed != null)
                OnChange(changed);
        }

        /// <summary>Waits until the page text contains text (case-insensitive); false on timeout.</summary>
        public bool WaitFor(string text, int timeoutMs = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0)
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(50);
            }
            WaitIdle();
            return true;
        }

        internal void Detach()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            if (ui.AfterEach == Track)
                ui.AfterEach = null;
        }

        // The shown pages, outermost first: the top modal (else MainPage) and its current pages.
        List<Page> Chain()
        {
            var chain = new List<Page>();
            var main = App?.MainPage;
            if (main == null)
                return chain;
            var modals = main.Navigation.ModalStack;
            for (var page = modals.Count > 0 ? modals.Last() : main; page != null && chain.Count < 10;
                page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        // After each UI work item: Appearing/Disappearing for pages that came or went, scroll hooks, and
        // the app's background queue: its loop runs for as long as the app does, so it is no work of
        // the flow that started it.
        void Track()
        {
            if (BackgroundTaskHandler.IsRunning != queueRunning)
            {
                queueRunning = !queueRunning;
                if (queueFlow != null)
                    queueFlow.Background--;
                queueFlow = queueRunning ? ui.Current : null;
                if (queueFlow != null)
                    queueFlow.Background++;
            }
            for (int i = 0; i < 10; i++)
            {
                var chain = Chain();
                if (chain.SequenceEqual(shown))
                    break;
                var old = shown;
                shown = chain;
                foreach (var page in Enumerable.Reverse(old).Where(p => !chain.Contains(p)))
                    page.SendDisappearing();
                foreach (var page in chain)
                {
                    platformEnabled.SetValue(page, true);
                    page.SendAppearing();
                }
            }
            if (shown.Count > 0)
                foreach (var scroll in All(shown.Last(), false).OfType<ScrollView>())
                    if (!hooked.TryGetValue(scroll, out _))
                    {
                        hooked.Add(scroll, null);
                        IScrollViewController controller = scroll;
                        controller.ScrollToRequested += (s, e) => ui.Post(() =>
                        {
                            controller.SetScrolledPosition(e.ScrollX, e.ScrollY);
                            controller.SendScrollFinished();
                        });
                    }
        }

        string Render()
        {
            var text = new StringBuilder();
            if (prompts.Count > 0)
            {
                var prompt = prompts.Last();
                text.Append("== prompt \"").Append(prompt.Title).Append("\"\n");
                Lines(text, prompt.Message);
                text.Append("<answer: ").Append(OneLine(answer)).Append(">\n");
                foreach (var button in new[] { prompt.Accept, prompt.Cancel }.Where(b => b != null))
                    text.Append('[').Append(button).Append("]\n");
                return text.ToString();
            }
            if (alerts.Count > 0)
            {
                var alert = alerts.Last();
                text.Append("== alert \"").Append(alert.Title).Append("\"\n");
                Lines(text, alert.Message);
                foreach (var button in new[] { alert.Accept, alert.Cancel }.Where(b => b != null))
                    text.Append('[').Append(button).Append("]\n");
                return text.ToString();
            }
            var page = Chain().LastOrDefault();
            if (page == null)
                return "== (no page)\n";
            text.Append("== ").Append(page.GetType().FullName).Append(" \"").Append(page.Title).Append("\"\n");
            foreach (var element in Visible())
            {
                if (element is Button button)
                    text.Append('[').Append(OneLine(button.Text)).Append("]\n");
                else if (element is ImageButton imageButton)
                    text.Append('[').Append(Name(imageButton) ?? "image button").Append("]\n");
                else if (NamedTappable(element))
                    text.Append('[').Append(Name(element)).Append("]\n");
                else if (element is InputView input)
                    text.Append('<').Append(Name(input) ?? input.Placeholder ?? "entry").Append(": ")
                        .Append(OneLine(input.Text)).Append(">\n");
                else if (element is Label label)
                    Lines(text, LabelText(label));
            }
            return text.ToString();
        }

        Action FindTap(string text)
        {
            if (prompts.Count > 0)
            {
                var prompt = prompts.Last();
                if (Same(prompt.Accept, text) || Contains(prompt.Accept, text))
                    return () => Answer(prompt, answer);
                if (Same(prompt.Cancel, text) || Contains(prompt.Cancel, text))
                    return () => Answer(prompt, null);
                return null;
            }
            if (alerts.Count > 0)
            {
                var alert = alerts.Last();
                var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToList();
                var hit = buttons.FirstOrDefault(b => Same(b, text)) ?? buttons.FirstOrDefault(b => Contains(b, text));
                return hit == null ? null : (Action)(() => Close(alert, hit == alert.Accept));
            }
            var candidates = Visible().Where(e => !(e is VisualElement visual) || visual.IsEnabled)
                .Select(e => (Element: e, Text: OwnText(e))).Where(c => c.Text != null).ToList();
            foreach (var exact in new[] { true, false })
                foreach (var candidate in candidates)
                    if (exact ? Same(candidate.Text, text) : Contains(candidate.Text, text))
                    {
                        var action = TapAction(candidate.Element);
                        if (action != null)
                            return action;
                    }
            return null;
        }

        static Action TapAction(Element element)
        {
            if (element is Button button)
                return () => { button.SendPressed(); button.SendReleased(); button.SendClicked(); };
            if (element is ImageButton imageButton)
                return () => { imageButton.SendPressed(); imageButton.SendReleased(); imageButton.SendClicked(); };
            for (var e = element; e != null && !(e is Page); e = e.Parent)
                if (e is Cell row && e.Parent is ListView list)
                    return () => list.NotifyRowTapped(list.TemplatedItems.IndexOf(row), row);
                else if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                    return () => tap.SendTapped(view);
            return null;
        }

        void Answer(PromptArguments prompt, string result)
        {
            prompts.Remove(prompt);
            prompt.SetResult(result);
        }

        void Close(AlertArguments alert, bool result)
        {
            alerts.Remove(alert);
            alert.SetResult(result);
        }

        // Visible elements of the current page in reading order (empty while an alert is open).
        IEnumerable<Element> Visible()
        {
            var page = Chain().LastOrDefault();
            return page == null || alerts.Count + prompts.Count > 0 ? Enumerable.Empty<Element>() : All(page, true);
        }

        static IEnumerable<Element> All(Element element, bool visibleOnly)
        {
            if (visibleOnly && element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            IEnumerable<Element> children = element is ViewCell cell
                ? new Element[] { cell.View }.Where(v => v != null)
                : element is ListView list ? list.TemplatedItems
                : ((IElementController)element).LogicalChildren;
            if (element is Grid)
                children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
            foreach (var child in children.ToList())
                foreach (var e in All(child, visibleOnly))
                    yield return e;
        }

        static string OwnText(Element element) =>
            element is Button button ? button.Text
            : element is ImageButton imageButton ? Name(imageButton)
            : element is Label label ? LabelText(label)
            : NamedTappable(element) ? Name(element)
            : null;

        // An icon made tappable by a gesture (no text of its own) that has a name.
        static bool NamedTappable(Element element) =>
            element is View view && Name(view) != null && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string LabelText(Label label) => label.FormattedText != null ? label.FormattedText.ToString() : label.Text;

        static string Name(Element element) => string.IsNullOrEmpty(element.StyleId) ? element.AutomationId : element.StyleId;

        static void Lines(StringBuilder text, string value)
        {
            foreach (var line in (value ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                text.Append(line).Append('\n');
        }

        static string OneLine(string value) => (value ?? "").Replace("\r", "").Replace('\n', ' ');

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static bool Contains(string a, string b) => a != null && a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
