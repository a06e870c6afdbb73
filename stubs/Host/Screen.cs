// Stand-in for the phone's screen: after each step it prints the current page (top of the modal or
// navigation stack, an open popup above it, an open alert last) as an indented outline in which each
// usable element is numbered, and it carries out the user's commands on those numbers:
// tap N, hold N, type N TEXT, pick N VALUE, back, go N URL, notify PAGENAME CP_NAME STRPARAMETER,
// yes / no / answer TEXT, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using OneSignalSDK.Xamarin;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRating.XForms;
using Syncfusion.SfRotator.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObneVan.Host
{
    public sealed class Screen
    {
        readonly HostPlatform platform;
        readonly List<object> alerts = new List<object>();
        readonly List<(Element element, string kind, object extra)> numbered = new List<(Element, string, object)>();
        Page shown;

        public Screen(HostPlatform platform)
        {
            this.platform = platform;
            platform.Invoke(() =>
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => alerts.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => alerts.Add(a));
            });
        }

        /// <summary>The alert or action sheet waiting for an answer, if any.</summary>
        public object OpenAlert => alerts.LastOrDefault();

        /// <summary>The page the user sees now.</summary>
        public Page CurrentPage
        {
            get
            {
                Page page = Application.Current?.MainPage;
                if (page == null) return null;
                var modal = page.Navigation.ModalStack;
                if (modal.Count > 0) page = modal[modal.Count - 1];
                while (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
                return page;
            }
        }

        /// <summary>Sends Disappearing/Appearing when the page on top has changed, as the platform does.</summary>
        public void Update()
        {
            platform.Invoke(() =>
            {
                var main = Application.Current?.MainPage;
                if (main != null) foreach (var p in new[] { main }.Concat(main.Navigation.ModalStack)) Enable(p);
                var page = CurrentPage;
                if (ReferenceEquals(page, shown)) return;
                shown?.SendDisappearing();
                shown = page;
                page?.SendAppearing();
            });
        }

        static readonly System.Reflection.PropertyInfo platformEnabled =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

        /// <summary>A page on the screen has its platform part, as a renderer gives it: its alerts can show; it fills the screen.</summary>
        static void Enable(Page page)
        {
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                if (!(bool)platformEnabled.GetValue(page)) platformEnabled.SetValue(page, true);
                if (page.Width <= 0) page.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            }
        }

        /// <summary>Lets the app settle after a step; the page on top has had Appearing and has settled since.</summary>
        public void Settle()
        {
            for (int i = 0; i < 20; i++)
            {
                platform.Settle(userToAnswer: () => OpenAlert != null);
                var before = shown;
                Update();
                if (ReferenceEquals(before, shown)) return;
                passed.Add((shown, Render()));
            }
        }

        /// <summary>Pages shown while the app settled, as they looked when they appeared.</summary>
        readonly List<(Page page, string screen)> passed = new List<(Page, string)>();

        /// <summary>Writes the pages the app passed through (but the one it stays on), then the screen.</summary>
        void Show(TextWriter output)
        {
            foreach (var (page, screen) in passed)
                if (!ReferenceEquals(page, shown)) output.Write(screen);
            passed.Clear();
            output.Write(Render());
        }

        /// <summary>Draws the screen as text.</summary>
        public string Render()
        {
            string text = null;
            platform.Invoke(() => text = RenderNow());
            return text;
        }

        string RenderNow()
        {
            numbered.Clear();
            var sb = new StringBuilder();
            var page = CurrentPage;
            sb.AppendLine("== " + (page == null ? "(no page)" : page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"")));
            var title = page == null ? null : NavigationPage.GetTitleView(page);
            if (title != null) Walk(title, sb, 1);
            if (page is ContentPage cp && cp.Content != null) Walk(cp.Content, sb, 1);
            foreach (var popup in SfPopupLayout.OpenPopups)
            {
                sb.AppendLine("-- popup");
                if (popup.ShownContent != null) Walk(popup.ShownContent, sb, 1);
            }
            if (OpenAlert is AlertArguments a)
                sb.AppendLine($"-- alert: {a.Title}: {a.Message} [{(a.Accept == null ? "" : "yes: " + a.Accept + (a.Cancel == null ? "" : ", "))}{(a.Cancel == null ? "" : "no: " + a.Cancel)}]");
            else if (OpenAlert is ActionSheetArguments s)
                sb.AppendLine($"-- choose ({s.Title}): {string.Join(" | ", s.Buttons ?? Enumerable.Empty<string>())} [no: {s.Cancel}]");
            return sb.ToString();
        }

        /// <summary>Above zero inside a list item: its text is already on the item's line.</summary>
        int interactiveOnly;

        int Number(Element e, string kind, object extra = null)
        {
            numbered.Add((e, kind, extra));
            return numbered.Count;
        }

        static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>A view takes taps only when it and the views around it are enabled, as on a phone.</summary>
        static bool Enabled(Element e) => e == null || (!(e is VisualElement v) || v.IsEnabled) && Enabled(e.Parent);

        static string Off(Element e) => Enabled(e) ? "" : " (off)";

        void Walk(Element e, StringBuilder sb, int depth)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            string pad = new string(' ', depth * 2);
            switch (e)
            {
                case SfTabView tabs:
                    for (int i = 0; i < tabs.Items.Count; i++)
                        sb.AppendLine($"{pad}[{Number(tabs, "tab", i)}] tab {(i == tabs.SelectedIndex ? "*" : "")}{(tabs.Items[i].HeaderContent == null ? tabs.Items[i].Title : Text(tabs.Items[i].HeaderContent))}");
                    if (tabs.Content != null) Walk(tabs.Content, sb, depth + 1);
                    return;
                case SfListView list:
                    sb.AppendLine($"{pad}list ({list.DisplayItems.Count} items{(list.LayoutManager is GridLayout layout && layout.SpanCount > 1 ? $", {layout.SpanCount} columns" : "")})");
                    foreach (View child in list.Children)
                    {
                        list.ItemTypes.TryGetValue(child, out var type);
                        sb.AppendLine($"{pad}  [{Number(child, "item", list)}] {(type == ItemType.Record ? "item" : type.ToString())}: {Text(child)}");
                        // What can be used inside an item (its buttons, links, a list of its own) gets numbers too.
                        interactiveOnly++;
                        Walk(child, sb, depth + 2);
                        interactiveOnly--;
                    }
                    return;
                case SfRotator rotator:
                    int n = 0;
                    foreach (var item in rotator.ItemsSource ?? new object[0])
                        sb.AppendLine($"{pad}[{Number(rotator, "banner", n++)}] banner: {Describe(item)}");
                    return;
                case SfButton b:
                    sb.AppendLine($"{pad}[{Number(b, "tap")}] button: {b.Text}{Off(b)}");
                    return;
                case Button b:
                    sb.AppendLine($"{pad}[{Number(b, "tap")}] button: {b.Text}{Off(b)}");
                    return;
                case SfCheckBox c:
                    sb.AppendLine($"{pad}[{Number(c, "tap")}] [{(c.IsChecked == true ? "x" : " ")}] {c.Text}");
                    return;
                case RadioButton rb:
                    sb.AppendLine($"{pad}[{Number(rb, "tap")}] ({(rb.IsChecked ? "o" : " ")}) {rb.Content}");
                    return;
                case CheckBox c:
                    sb.AppendLine($"{pad}[{Number(c, "tap")}] [{(c.IsChecked ? "x" : " ")}]");
                    return;
                case Switch s:
                    sb.AppendLine($"{pad}[{Number(s, "tap")}] switch {(s.IsToggled ? "on" : "off")}");
                    return;
                case InputView input when input is Entry || input is Editor:
                    string value = input is Entry en ? en.Text : ((Editor)input).Text;
                    string hint = input is Entry en2 ? en2.Placeholder : ((Editor)input).Placeholder;
                    sb.AppendLine($"{pad}[{Number(input, "type")}] field {(string.IsNullOrEmpty(hint) ? "" : "(" + hint + ") ")}\"{value}\"");
                    return;
                case WebView web:
                    sb.AppendLine($"{pad}[{Number(web, "web")}] web: {(web.Source as UrlWebViewSource)?.Url}");
                    return;
                case SfRating r:
                    sb.AppendLine($"{pad}[{Number(r, "pick")}] rating {r.Value}/{r.ItemCount}");
                    return;
                case Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox num:
                    sb.AppendLine($"{pad}[{Number(num, "pick")}] number {num.Value}");
                    return;
                case Syncfusion.SfChart.XForms.SfChart chart:
                    foreach (var series in chart.Series)
                        sb.AppendLine($"{pad}chart {series.GetType().Name} {series.Label}: {Describe(series.ItemsSource)}");
                    return;
                case Syncfusion.XForms.ProgressBar.StepView step:
                    sb.AppendLine($"{pad}step ({step.Status}): {step.PrimaryFormattedText} {step.SecondaryFormattedText}".TrimEnd());
                    return;
                case Syncfusion.XForms.ProgressBar.SfLinearProgressBar bar:
                    sb.AppendLine($"{pad}progress {bar.Progress:0}%");
                    return;
                case Syncfusion.SfDataGrid.XForms.SfDataGrid grid:
                    var rows = grid.Rows;
                    sb.AppendLine($"{pad}grid ({rows.Count} rows): {string.Join(" | ", grid.Columns.Select(c => c.HeaderText ?? c.MappingName))}");
                    foreach (var row in rows)
                        sb.AppendLine($"{pad}  {string.Join(" | ", grid.Columns.Select(c => Cell(row, c)))}");
                    return;
                case Syncfusion.XForms.Pickers.SfDatePicker date:
                    sb.AppendLine($"{pad}[{Number(date, "pick")}] date {date.Date:yyyy-MM-dd}");
                    return;
                case Syncfusion.SfCalendar.XForms.SfCalendar calendar:
                    sb.AppendLine($"{pad}[{Number(calendar, "pick")}] calendar {calendar.SelectedDate:yyyy-MM-dd}");
                    return;
                case Syncfusion.SfDataGrid.XForms.DataPager.SfDataPager pager:
                    sb.AppendLine($"{pad}[{Number(pager, "pick")}] pager: page {pager.PageIndex + 1} of {pager.Pages}");
                    return;
                case Syncfusion.SfPdfViewer.XForms.SfPdfViewer pdf:
                    sb.AppendLine($"{pad}pdf: {pdf.PageCount} page(s)");
                    return;
                case Label l:
                    string text = Shown(l);
                    if (Tappable(l)) sb.AppendLine($"{pad}[{Number(l, "tap")}] {(string.IsNullOrWhiteSpace(text) ? "(icon)" : text)}{Off(l)}");
                    else if (!string.IsNullOrWhiteSpace(text) && interactiveOnly == 0) sb.AppendLine($"{pad}{text}");
                    return;
                case ImageButton ib:
                    sb.AppendLine($"{pad}[{Number(ib, "tap")}] image button {Shown(ib.Source)}{Off(ib)}");
                    return;
                case Image img:
                    string src = Shown(img.Source);
                    if (Tappable(img)) sb.AppendLine($"{pad}[{Number(img, "tap")}] image {src}{Off(img)}");
                    else if (!string.IsNullOrEmpty(src) && interactiveOnly == 0) sb.AppendLine($"{pad}image {src}");
                    return;
            }
            if (e is View v && Tappable(v))
            {
                // A tappable frame or layout shows its text on its own line; inside it only what can be used.
                string text = Text(v);
                sb.AppendLine($"{pad}[{Number(v, "tap")}] {(text.Length > 0 ? text : e.GetType().Name)}{Off(v)}");
                interactiveOnly++;
                foreach (var child in Children(e)) Walk(child, sb, depth + 1);
                interactiveOnly--;
                return;
            }
            if (e is Syncfusion.XForms.TextInputLayout.SfTextInputLayout field && !string.IsNullOrEmpty(field.Hint) && interactiveOnly == 0)
                sb.AppendLine($"{pad}{field.Hint}:");
            foreach (var child in Children(e))
                Walk(child, sb, depth);
        }

        static IEnumerable<Element> Children(Element e)
        {
            var children = ((IElementController)e).LogicalChildren.ToList();
            if (e is ContentView cv && cv.Content != null && !children.Contains(cv.Content)) children.Add(cv.Content);
            return children;
        }

        /// <summary>Every element below <paramref name="root"/>, as the screen walks them.</summary>
        public static IEnumerable<Element> Descendants(Element root) =>
            Children(root).SelectMany(c => new[] { c }.Concat(Descendants(c)));

        static string Text(Element e)
        {
            var parts = new List<string>();
            void Collect(Element x)
            {
                if (x is VisualElement v && !v.IsVisible) return;
                if (x is Label l && !string.IsNullOrWhiteSpace(Shown(l))) parts.Add(Shown(l).Trim());
                else if (x is SfButton b && !string.IsNullOrWhiteSpace(b.Text)) parts.Add(b.Text.Trim());
                else if (x is Entry en && !string.IsNullOrWhiteSpace(en.Text)) parts.Add(en.Text.Trim());
                foreach (var c in Children(x)) Collect(c);
            }
            Collect(e);
            return string.Join(" | ", parts);
        }

        /// <summary>A grid cell as its template draws it, else the row's value by column name, or by position where the name is "[n]".</summary>
        static string Cell(object row, Syncfusion.SfDataGrid.XForms.GridColumn column)
        {
            if (column is Syncfusion.SfDataGrid.XForms.GridTemplateColumn t && t.CellTemplate?.CreateContent() is View cell)
            {
                cell.BindingContext = row;
                return Text(cell);
            }
            string name = column.MappingName ?? "";
            if (row is IDictionary d)
            {
                if (name.StartsWith("[") && int.TryParse(name.Trim('[', ']'), out int n))
                    return d.Values.Cast<object>().ElementAtOrDefault(n)?.ToString();
                return d.Contains(name) ? d[name]?.ToString() : "";
            }
            return row?.GetType().GetProperty(name)?.GetValue(row)?.ToString();
        }

        /// <summary>A label's text without icon-font glyphs (the private use area), which a text screen can't show.</summary>
        static string Shown(Label l)
        {
            string text = l.FormattedText?.ToString() ?? l.Text;
            return text == null ? null : new string(text.Where(c => c < '\ue000' || c > '\uf8ff').ToArray());
        }

        /// <summary>Where a picture comes from: its address or file.</summary>
        static string Shown(ImageSource source) => (source as UriImageSource)?.Uri?.ToString() ?? (source as FileImageSource)?.File;

        static string Describe(object o)
        {
            if (o is IDictionary d) return string.Join(", ", d.Keys.Cast<object>().Take(4).Select(k => k + "=" + d[k]));
            if (o is IEnumerable list && !(o is string)) return string.Join("; ", list.Cast<object>().Take(6).Select(Describe));
            if (o == null) return "";
            var props = o.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Take(3);
            return string.Join(", ", props.Select(p => p.Name + "=" + p.GetValue(o)));
        }

        /// <summary>Carries out one command line; returns false on quit.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return true;
            string command = parts[0].ToLowerInvariant();
            if (command == "quit") return false;
            platform.Invoke(() => Run(command, parts));
            Settle();
            return true;
        }

        void Run(string command, string[] parts)
        {
            switch (command)
            {
                case "yes": Answer(true, null); return;
                case "no": Answer(false, null); return;
                case "answer": Answer(true, string.Join(" ", parts.Skip(1))); return;
                case "back": Back(); return;
                case "notify":
                    var p = (string.Join(" ", parts.Skip(1)) ).Split(' ', 3);
                    OneSignal.Default.Open(new Dictionary<string, object>
                    {
                        ["PAGENAME"] = p.ElementAtOrDefault(0) ?? "",
                        ["CP_NAME"] = p.ElementAtOrDefault(1) ?? "",
                        ["STRPARAMETER"] = p.ElementAtOrDefault(2) ?? "",
                    });
                    return;
            }
            if (parts.Length < 2 || !int.TryParse(parts[1], out int n) || n < 1 || n > numbered.Count)
            {
                Console.WriteLine("[host] no element with that number");
                return;
            }
            var (element, kind, extra) = numbered[n - 1];
            string arg = parts.Length > 2 ? parts[2] : "";
            switch (command)
            {
                case "tap": Tap(element, kind, extra); break;
                case "hold":
                    if (kind == "item" && extra is SfListView list) { list.ItemTypes.TryGetValue((View)element, out var t); list.HoldItem(element.BindingContext, t); }
                    break;
                case "type": Type(element, arg); break;
                case "pick": Pick(element, arg); break;
                case "go":
                    if (element is WebView web) Go(web, arg);
                    break;
                default: Console.WriteLine("[host] unknown command " + command); break;
            }
        }

        void Answer(bool yes, string line)
        {
            var open = OpenAlert;
            if (open == null) { Console.WriteLine("[host] no alert is open"); return; }
            alerts.Remove(open);
            if (open is AlertArguments a) a.SetResult(yes);
            else if (open is ActionSheetArguments s) s.SetResult(line ?? (yes ? s.Buttons?.FirstOrDefault() : s.Cancel));
        }

        public static void Tap(Element element, string kind = "tap", object extra = null)
        {
            if (!Enabled(element)) return;
            switch (element)
            {
                case SfTabView tabs when kind == "tab": tabs.SelectedIndex = (int)extra; return;
                case SfRotator rotator when kind == "banner": rotator.Tap((int)extra); return;
                case View item when kind == "item" && extra is SfListView list:
                    list.ItemTypes.TryGetValue(item, out var type);
                    list.TapItem(item.BindingContext, type);
                    return;
                case SfButton b: b.Tap(); return;
                case SfCheckBox c: c.Tap(); return;
                // Only Clicked is sent here. The Android button renderer also raises Pressed when
                // the finger goes down and Released when it lifts, and this stub raises neither.
                case Button b: ((IButtonController)b).SendClicked(); return;
                case ImageButton ib: ((IButtonController)ib).SendClicked(); return;
                case CheckBox c: c.IsChecked = !c.IsChecked; return;
                case RadioButton rb: rb.IsChecked = true; return;
                case Switch s: s.IsToggled = !s.IsToggled; return;
            }
            for (var e = element; e != null; e = e.Parent)
                if (e is View v && Tappable(v))
                {
                    // Every recognizer fires on one tap here, whatever its NumberOfTapsRequired.
                    // On Android, a recognizer that requires two taps fires only on a double tap.
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return;
                }
        }

        public static void Type(Element element, string text)
        {
            Focus(element, true);
            // The whole text is set at once, so TextChanged is raised once rather than once per
            // keystroke. Completed is sent every time, whereas Android sends it only when the
            // keyboard's return key is pressed.
            if (element is Entry entry) { entry.Text = text; entry.SendCompleted(); }
            else if (element is Editor editor) { editor.Text = text; }
            Focus(element, false);
        }

        static readonly BindablePropertyKey focusedKey = (BindablePropertyKey)typeof(VisualElement)
            .GetField("IsFocusedPropertyKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(null);

        /// <summary>The field the user types in or picks from has the focus meanwhile (Focused, then Unfocused).</summary>
        static void Focus(Element element, bool focused)
        {
            if (element is VisualElement v) ((IVisualElementController)v).SetValueFromRenderer(focusedKey, focused);
        }

        public static void Pick(Element element, string value)
        {
            Focus(element, true);
            PickValue(element, value);
            Focus(element, false);
        }

        static void PickValue(Element element, string value)
        {
            switch (element)
            {
                case SfRating r: r.Pick(double.Parse(value, CultureInfo.InvariantCulture)); break;
                case Syncfusion.SfNumericTextBox.XForms.SfNumericTextBox num: num.Pick(double.Parse(value, CultureInfo.InvariantCulture)); break;
                case Syncfusion.XForms.Pickers.SfDatePicker date: date.Pick(DateTime.Parse(value, CultureInfo.InvariantCulture)); break;
                case Syncfusion.SfDataGrid.XForms.DataPager.SfDataPager pager: pager.MoveToPage(int.Parse(value) - 1); break;
                case Syncfusion.SfCalendar.XForms.SfCalendar cal: cal.Tap(DateTime.Parse(value, CultureInfo.InvariantCulture)); break;
                case Syncfusion.SfPicker.XForms.SfPicker picker:
                    picker.Pick(new System.Collections.ObjectModel.ObservableCollection<object>(value.Split(':', ' ').Cast<object>()));
                    break;
                case DatePicker dp: dp.Date = DateTime.Parse(value, CultureInfo.InvariantCulture); break;
                case Picker pk: pk.SelectedItem = pk.ItemsSource?.Cast<object>().FirstOrDefault(i => i?.ToString() == value); break;
            }
        }

        static void Go(WebView web, string url)
        {
            var controller = (IWebViewController)web;
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            controller.SendNavigating(args);
            if (args.Cancel) return;
            // Nothing is loaded: the WebView's content is never fetched, and Navigated always
            // reports Success. Android's WebView really loads the page and can report a failure.
            web.Source = url;
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
        }

        void Back()
        {
            var popups = SfPopupLayout.OpenPopups;
            if (popups.Count > 0) { popups[popups.Count - 1].IsOpen = false; return; }
            var page = CurrentPage;
            if (page == null || page.SendBackButtonPressed()) return;
            var main = Application.Current.MainPage;
            if (main.Navigation.ModalStack.Count > 0) main.Navigation.PopModalAsync();
            else if (page.Parent is NavigationPage nav && nav.StackDepth > 1) nav.PopAsync();
        }

        /// <summary>Reads commands from the input until quit or its end, showing the screen after each.</summary>
        public void RunLoop(TextReader input, TextWriter output)
        {
            Settle();
            Show(output);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                if (!Execute(line)) break;
                Show(output);
            }
        }
    }
}
