// A stand-in for the Forms renderer and the touch screen on this machine: the page on show is
// printed as text (title, toolbar, tabs, labels, buttons, switches, entries, pickers, date and
// time pickers, pictures, list rows; toasts and dialogs as lines), and the commands tap, type,
// hold, swipe, doubletap, pinch and back act on it as a finger would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Lantedor.Mobile.UI.Core.Effects;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    public sealed partial class TextScreen
    {
        private static readonly object s_nothingShown = new object();
        // The view made for each item of a list, kept as the renderer keeps it while the item stands.
        private static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> s_itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private readonly TextWriter _output;
        private readonly List<Dialog> _dialogs = new List<Dialog>();
        // As long as a page's closing animates on the phone.
        private static readonly TimeSpan s_closing = TimeSpan.FromMilliseconds(250);
        private object _shown = s_nothingShown;
        private Page _closed;
        private Page _underMenu;
        private string _printed;

        public TextScreen(TextWriter output)
        {
            _output = output;
        }

        /// <summary>
        /// The device's back button, as the activity handles it.
        /// </summary>
        public Action BackPressed { get; set; }

        public void WriteLine(string line)
        {
            lock (_output)
                _output.WriteLine(line);
        }

        /// <summary>
        /// Alerts, action sheets and prompts of the pages come here, as they come to the platform.
        /// </summary>
        public void Attach()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                Show(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, pressed => a.SetResult(pressed != null && pressed == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
                Show(new Dialog(a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }), a.SetResult)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, a) =>
            {
                var value = a.InitialValue;
                Show(new Dialog(a.Title, a.Message, new[] { a.Accept, a.Cancel }, pressed => a.SetResult(pressed == a.Accept ? value ?? string.Empty : null))
                {
                    Field = string.IsNullOrEmpty(a.Placeholder) ? "input" : a.Placeholder,
                    SetValue = v => value = v,
                    GetValue = () => value
                });
            });
        }

        public void Show(Dialog dialog)
        {
            _dialogs.Add(dialog);
            foreach (var line in dialog.Lines())
                WriteLine(line);
        }

        /// <summary>
        /// Shows the page that came on screen since the last frame, as a renderer would.
        /// </summary>
        public void Refresh()
        {
            var mainPage = Application.Current?.MainPage;
            foreach (var root in PopupNavigation.Instance.PopupStack.Concat(mainPage?.Navigation.ModalStack ?? Enumerable.Empty<Page>()).Append(mainPage))
            {
                EnablePlatform(root);
                // Pages fill the screen, in density-independent units.
                if (root != null && root.Height < 0)
                    root.Layout(new Rectangle(0, 0, Lantedor.Mobile.Core.Services.DeviceMetricsService.Instance.DeviceWidth, Lantedor.Mobile.Core.Services.DeviceMetricsService.Instance.DeviceHeight));
            }

            var page = DisplayedPage();
            if (page == _shown)
                return;

            // Opening or closing the side menu neither hides nor shows the page under it, as on the
            // phone; the app tells the menu itself.
            // A page chosen in the side menu takes the place of the one the menu opened over.
            var from = _shown as Page;
            if (from?.Parent is MasterDetailPage master && master.Master == from && page != _underMenu)
                from = _underMenu;
            // A popup is an overlay: the page under it stays on screen while it opens and closes.
            if (!MenuToggled(from, page))
            {
                if (!(page is PopupPage popup && PopupNavigation.Instance.PopupStack.Contains(popup)))
                    from?.SendDisappearing();
                Application.Current?.MainPage?.SendAppearing();
                // The page a closed modal page uncovers appears as the closing's animation ends.
                if (from != null && from == _closed)
                    Device.StartTimer(s_closing, () => { if (page == _shown) page?.SendAppearing(); return false; });
                else
                    page?.SendAppearing();
            }
            _underMenu = from;
            _shown = page;
            PrintPage();
        }

        /// <summary>
        /// A page closed (a modal page or a popup) disappears as it goes, as the renderer tells it,
        /// before whatever its closing runs next.
        /// </summary>
        public void Closed(Page page)
        {
            _closed = Shown(page);
            _closed?.SendDisappearing();
        }

        private static bool MenuToggled(Page from, Page to) =>
            (from?.Parent as MasterDetailPage ?? to?.Parent as MasterDetailPage) is MasterDetailPage menu
            && (menu.Master == from && Under(to, menu.Detail) || menu.Master == to && Under(from, menu.Detail));

        private static bool Under(Element element, Element root)
        {
            for (; element != null; element = element.Parent)
                if (element == root)
                    return true;
            return false;
        }

        /// <summary>
        /// Shows the page again when a command changed what it says.
        /// </summary>
        public void RefreshIfChanged()
        {
            if (DisplayedPage() != _shown)
                Refresh();
            else if (Render() != _printed)
                PrintPage();
        }

        /// <summary>
        /// The page on show, and the dialogs over it.
        /// </summary>
        public void Print()
        {
            PrintPage();
            foreach (var line in _dialogs.SelectMany(d => d.Lines()))
                WriteLine(line);
        }

        private void PrintPage()
        {
            _printed = Render();
            WriteLine(_printed);
        }

        /// <summary>
        /// Taps the dialog button, toolbar item, tab, button, switch, list row or tappable text named
        /// text.
        /// </summary>
        public void Tap(string text)
        {
            var dialog = _dialogs.LastOrDefault();
            if (dialog != null)
            {
                var pressed = dialog.Buttons.FirstOrDefault(b => Same(b, text));
                if (pressed == null)
                    WriteLine($"(the dialog has no {text})");
                else
                    Close(dialog, pressed);
                return;
            }

            var items = Items().Where(i => i.Tap != null).ToList();
            var target = items.FirstOrDefault(i => i.Names.Any(n => Same(n, text)))
                ?? Unique(items.Where(i => i.Names.Any(n => n.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0)));
            if (target != null)
                target.Tap();
            else if (!MapScreen.Tap(text))
                WriteLine($"(nothing to tap named {text})");
        }

        /// <summary>
        /// Types into the entry whose placeholder or automation id starts the arguments; the rest
        /// is the text.
        /// </summary>
        public void Type(string arguments)
        {
            var fields = _dialogs.Count > 0
                ? new[] { _dialogs.Last() }.Where(d => d.Field != null).Select(d => Item.Field(null, d.SetValue, d.Field)).ToList()
                : Items().Where(i => i.Type != null).ToList();
            var match = fields
                .SelectMany(f => f.Names.Where(n => !string.IsNullOrEmpty(n)).Select(n => (Field: f, Name: n)))
                .Where(m => arguments.StartsWith(m.Name, StringComparison.OrdinalIgnoreCase)
                    && (arguments.Length == m.Name.Length || arguments[m.Name.Length] == ' '))
                .OrderByDescending(m => m.Name.Length)
                .FirstOrDefault();
            if (match.Field == null)
                WriteLine($"(no field named at the start of \"{arguments}\")");
            else
                match.Field.Type(arguments.Substring(match.Name.Length).Trim());
        }

        /// <summary>
        /// Long-presses the view whose name starts the arguments, the rest going to the view, or
        /// else the map on show at the "latitude,longitude" the arguments give.
        /// </summary>
        public void Hold(string arguments)
        {
            var match = Items().Where(i => i.Hold != null)
                .SelectMany(i => i.Names.Select(n => (Item: i, Name: n)))
                .Where(m => arguments.StartsWith(m.Name, StringComparison.OrdinalIgnoreCase)
                    && (arguments.Length == m.Name.Length || arguments[m.Name.Length] == ' '))
                .OrderByDescending(m => m.Name.Length)
                .FirstOrDefault();
            if (match.Item != null)
                match.Item.Hold(arguments.Substring(match.Name.Length).Trim());
            else if (!MapScreen.Hold(arguments))
                WriteLine($"(nothing to hold named at the start of \"{arguments}\", nor a map at it)");
        }

        /// <summary>
        /// Drags a finger up, down, left or right the view on show that follows pans (the widget
        /// drawer's grip, a timeline, a zoomed video), or the one whose text holds the rest of the
        /// arguments; sideways, a carousel turns to its next (left) or previous (right) item.
        /// </summary>
        public void Swipe(string arguments)
        {
            var space = arguments.IndexOf(' ');
            var direction = space < 0 ? arguments : arguments.Substring(0, space);
            var (x, y) = direction == "up" ? (0, -60) : direction == "down" ? (0, 60) : direction == "left" ? (-60, 0) : direction == "right" ? (60, 0) : (0, 0);
            var target = x == 0 && y == 0 ? null : GestureTarget(arguments.Substring(direction.Length).Trim(),
                v => v.GetValue(PanEffect.PanUpdatedCommandProperty) != null || x != 0 && v is CarouselView carousel && carousel.IsSwipeEnabled);
            if (target is CarouselView turned)
            {
                var position = turned.Position + (x < 0 ? 1 : -1);
                if (position >= 0 && position < (turned.ItemsSource?.Cast<object>().Count() ?? 0))
                    turned.Position = position;
                return;
            }

            var command = (ICommand)target?.GetValue(PanEffect.PanUpdatedCommandProperty);
            if (command == null)
            {
                WriteLine($"(nothing to swipe {arguments})");
                return;
            }

            command.Execute(new PanUpdatedEventArgs(GestureStatus.Started, 0));
            for (var moved = 1; moved <= 4; moved++)
                command.Execute(new PanUpdatedEventArgs(GestureStatus.Running, 0, moved * x, moved * y));
            command.Execute(new PanUpdatedEventArgs(GestureStatus.Completed, 0));
        }

        /// <summary>
        /// Spreads two fingers on the view on show that follows pinches (a zoomable video), or the
        /// one whose text holds the arguments, to the scale the last argument gives (2 if none).
        /// </summary>
        public void Pinch(string arguments)
        {
            var space = arguments.LastIndexOf(' ');
            var last = arguments.Substring(space + 1);
            var given = double.TryParse(last, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var scale);
            var text = given ? arguments.Substring(0, Math.Max(space, 0)).Trim() : arguments;
            scale = given ? scale : 2;
            var command = (ICommand)GestureTarget(text, v => v.GetValue(PinchEffect.PinchUpdatedCommandProperty) != null)?.GetValue(PinchEffect.PinchUpdatedCommandProperty);
            if (command == null)
            {
                WriteLine($"(nothing to pinch {arguments})");
                return;
            }

            // Each update gives the scale since the one before, about the middle of the view.
            var middle = new Point(0.5, 0.5);
            command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Started, 1, middle));
            for (var step = 1; step <= 4; step++)
                command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Running, Math.Pow(scale, 0.25), middle));
            command.Execute(new PinchGestureUpdatedEventArgs(GestureStatus.Completed, 1, middle));
        }

        /// <summary>
        /// Taps twice on the view on show that takes double taps, or the one whose text holds text.
        /// </summary>
        public void DoubleTap(string text)
        {
            var command = (ICommand)GestureTarget(text, v => v.GetValue(MultiTapEffect.DoubleTapCommandProperty) != null)?.GetValue(MultiTapEffect.DoubleTapCommandProperty);
            if (command == null)
                WriteLine($"(nothing to double-tap {text})");
            else
                command.Execute(new TouchArgs(Point.Zero));
        }

        private static View GestureTarget(string text, Func<View, bool> takes)
        {
            var views = new List<View>();
            void Find(Element element)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return;
                if (element is View view && takes(view))
                    views.Add(view);
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Find(child);
            }

            if (DisplayedPage() is Page page)
                Find(page);
            var target = text.Length == 0 ? views.FirstOrDefault() : views.FirstOrDefault(v =>
            {
                var inner = new List<Item>();
                Walk(v, inner);
                return Same(v.AutomationId, text) || inner.Any(i => i.Names.Any(n => n.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
            });
            return target;
        }

        public void Back()
        {
            var dialog = _dialogs.LastOrDefault();
            if (dialog != null)
                Close(dialog, null);
            else
                BackPressed?.Invoke();
        }

        private void Close(Dialog dialog, string pressed)
        {
            _dialogs.Remove(dialog);
            dialog.Choose(pressed);
        }

        /// <summary>
        /// Marks pages as drawn, as their renderers do: their alerts and prompts then come through.
        /// </summary>
        private static void EnablePlatform(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
                EnablePlatform(child);
        }

        /// <summary>
        /// The top popup, else the top modal page, else the main page; inside it the current page
        /// of a navigation or tabbed page, and the menu or the detail of a master-detail page.
        /// </summary>
        private static Page DisplayedPage()
        {
            Page page = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var mainPage = Application.Current?.MainPage;
            return Shown(page ?? mainPage?.Navigation.ModalStack.LastOrDefault() ?? mainPage);
        }

        private static Page Shown(Page page)
        {
            while (true)
            {
                switch (page)
                {
                    case MasterDetailPage masterDetail:
                        page = masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail;
                        break;
                    case IPageContainer<Page> container when container.CurrentPage != null:
                        page = container.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        private string Render()
        {
            var page = DisplayedPage();
            if (page == null)
                return "(no page)";

            var lines = new List<string> { $"== {(string.IsNullOrEmpty(page.Title) ? "(untitled)" : page.Title)} ==" };
            var toolbar = ToolbarItems(page).Select(i => i.Text).ToList();
            if (toolbar.Count > 0)
                lines.Add("toolbar: " + string.Join(" ", toolbar));
            var tabs = Tabs(page).Select(i => i.Text).ToList();
            if (tabs.Count > 0)
                lines.Add("tabs: " + string.Join(" ", tabs));
            lines.AddRange(Items(page, withToolbar: false).Select(i => i.Text));
            return string.Join(Environment.NewLine, lines);
        }

        private IEnumerable<Item> Items() => DisplayedPage() is Page page ? Items(page, withToolbar: true) : Enumerable.Empty<Item>();

        private static List<Item> Items(Page page, bool withToolbar)
        {
            var items = withToolbar ? ToolbarItems(page).Concat(Tabs(page)).ToList() : new List<Item>();
            var lines = new List<Item>();
            Walk(page, lines);
            // Each line under the title and toolbar is also named by its number, for the rows and
            // fields whose text is empty: "#1" is the first.
            items.AddRange(lines.Select((item, i) => item.Also("#" + (i + 1))));
            return items;
        }

        /// <summary>
        /// The toolbar of the page and of the pages holding it, with the menu button of a
        /// master-detail page whose menu is closed; "toolbar 2" is the second, for items whose text
        /// is empty (an icon).
        /// </summary>
        private static List<Item> ToolbarItems(Page page)
        {
            var items = new List<Item>();
            for (Element element = page; element != null; element = element.Parent)
            {
                if (element is MasterDetailPage masterDetail && !masterDetail.IsPresented && masterDetail.Detail != null)
                    items.Insert(0, new Item("[menu]", () => masterDetail.IsPresented = true, "menu"));
                if (element is Page holder)
                    items.AddRange(holder.ToolbarItems.Select(t => t.IsEnabled
                        ? new Item($"[{t.Text}]", () => ((IMenuItemController)t).Activate(), t.Text, t.AutomationId)
                        : new Item($"[{t.Text}] (disabled)", null, t.Text, t.AutomationId)));
            }

            return items.Select((item, i) => item.Also("toolbar " + (i + 1))).ToList();
        }

        /// <summary>
        /// The tabs of the tabbed page holding the page, the one on show marked with *; a tap
        /// chooses one; "tab 2" is the second.
        /// </summary>
        private static List<Item> Tabs(Page page)
        {
            for (Element element = page; element != null; element = element.Parent)
                if (element.Parent is TabbedPage tabbed)
                    return tabbed.Children.Select((tab, i) => new Item(tab == tabbed.CurrentPage ? $"[{tab.Title}]*" : $"[{tab.Title}]",
                        () => tabbed.CurrentPage = tab, tab.Title, tab.AutomationId, "tab " + (i + 1))).ToList();
            return new List<Item>();
        }

        private static void Walk(Element element, List<Item> items)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element is ScrollView scroll)
                AnswerScrolls(scroll);

            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (TapsOf(label) is Action tapLabel)
                        items.Add(new Item("> " + text, tapLabel, text));
                    else if (!string.IsNullOrWhiteSpace(text))
                        items.Add(new Item(text, null, text));
                    return;
                case Button button:
                    items.Add(new Item(button.IsEnabled ? $"[{button.Text}]" : $"[{button.Text}] (disabled)", button.IsEnabled ? button.SendClicked : (Action)null, button.Text, button.AutomationId)
                        { Hold = button.IsEnabled ? seconds => Press(button, seconds) : null });
                    return;
                case Switch toggle:
                    var state = $"[{toggle.AutomationId ?? "switch"}: {(toggle.IsToggled ? "on" : "off")}]";
                    // A switch that lets touches through only shows its state.
                    items.Add(toggle.InputTransparent ? new Item(state, null)
                        : toggle.IsEnabled ? new Item(state, () => toggle.IsToggled = !toggle.IsToggled, "switch", toggle.AutomationId) : new Item(state + " (disabled)", null));
                    return;
                case InputView input:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder;
                    var value = input is Entry entry && entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : input.Text;
                    items.Add(Item.Field($"<{placeholder ?? input.AutomationId}: {value}>", v => TypeInto(input, v), placeholder, input.AutomationId));
                    return;
                case Plugin.Segmented.Control.SegmentedControl segments:
                    // Its options, as tabs: the one chosen marked with *; a tap chooses one.
                    items.AddRange(segments.Children.Select((option, i) => new Item(i == segments.SelectedSegment ? $"[{option.Text}]*" : $"[{option.Text}]",
                        () => segments.SelectedSegment = i, option.Text, option.StyleId)));
                    return;
                case Picker picker:
                    // Typing one of the choices picks it.
                    items.Add(Item.Field($"<{picker.Title ?? picker.AutomationId}: {picker.SelectedItem}>", v => picker.SelectedIndex = picker.Items.IndexOf(v), picker.Title, picker.AutomationId));
                    return;
                case DatePicker datePicker:
                    // Typing a date picks it, as the calendar dialog does.
                    items.Add(Item.Field($"<date: {datePicker.Date.ToString(datePicker.Format)}>", v => { if (DateTime.TryParse(v, out var date)) datePicker.Date = date.Date; }, "date", datePicker.AutomationId));
                    return;
                case TimePicker timePicker:
                    // Typing a time of day picks it, as the clock dialog does.
                    items.Add(Item.Field($"<time: {DateTime.Today.Add(timePicker.Time).ToString(timePicker.Format)}>", v => { if (DateTime.TryParse(v, out var time)) timePicker.Time = time.TimeOfDay; }, "time", timePicker.AutomationId));
                    return;
                case Lantedor.Mobile.UI.Core.Components.GenVideoPlayer player:
                    // A tap on the video goes to it, as does a long press; a zoomed video says how far.
                    var video = VideoDecoderFactoryStandIn.Describe(player) + (player.Scale > 1 ? $", zoomed {player.Scale:0.#}x" : "");
                    items.Add(new Item(video, TapsOf(player), video) { Hold = HoldOf(player) });
                    return;
                case Image image when image.Source is StreamImageSource picture:
                    // A picture made from bytes (a thumbnail, a photo, the camera's preview) is not drawn here; its size stands for it.
                    using (var stream = picture.Stream(System.Threading.CancellationToken.None).Result)
                    using (var codec = SkiaSharp.SKCodec.Create(stream))
                    {
                        // A picture that takes taps (one that opens full screen) is tapped by its size.
                        var size = $"picture {codec?.Info.Width}x{codec?.Info.Height}";
                        items.Add(TapsOf(image) is Action tapPicture ? new Item("> " + size, tapPicture, size) : new Item(size, null));
                    }
                    return;
                case WebView web:
                    // The page is not drawn here; its address stands for it, and a page given as HTML
                    // shows its text, a line for each block.
                    items.Add(new Item("web: " + (web.Source as UrlWebViewSource)?.Url, null));
                    if (web.Source is HtmlWebViewSource html && html.Html != null)
                        items.AddRange(System.Text.RegularExpressions.Regex.Replace(html.Html, @"<(head|script|style)[\s\S]*?</\1>|<[^>]*>", "\n")
                            .Split('\n').Select(l => System.Net.WebUtility.HtmlDecode(l).Trim()).Where(l => l.Length > 0).Select(l => new Item(l, null)));
                    return;
                case Xamarin.Forms.Maps.Map map:
                    items.AddRange(MapScreen.Lines(map).Select(line => new Item(line.Text, line.Tap, line.Name)));
                    return;
                case Lantedor.Mobile.Windows.Controls.Extended.ExtendedStreetView streetView:
                    items.Add(new Item(string.Format(System.Globalization.CultureInfo.InvariantCulture, "street view: {0:0.#####},{1:0.#####}", streetView.Location?.Latitude, streetView.Location?.Longitude), null));
                    return;
                case ListView list:
                    AddRows(list, items);
                    return;
                case CarouselView carousel:
                    // Only the item at its position is on show, whole, as a view and not as a row.
                    var current = carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
                    if (current != null && ItemView(carousel, current) is View page)
                        Walk(page, items);
                    return;
                case ItemsView itemsView:
                    AddRows(itemsView, items);
                    return;
                case TableView table:
                    var model = ((ITableViewController)table).Model;
                    for (var section = 0; section < table.Root.Count; section++)
                        for (var row = 0; row < table.Root[section].Count; row++)
                        {
                            var (s, r) = (section, row);
                            AddRow(table.Root[s][r], () => model.RowSelected(s, r), items);
                        }
                    return;
            }

            if (element is View view && (TapsOf(view) != null || HoldOf(view) != null))
            {
                var inner = new List<Item>();
                WalkChildren(view, inner);
                var text = string.Join(" | ", inner.Select(i => i.Text));
                // A text of a tappable view inside names that view, not this one: the finger lands on the innermost.
                items.Add(new Item("> " + text, TapsOf(view), new[] { text }.Concat(inner.Where(i => i.Tap == null).Select(i => i.Names.FirstOrDefault())).ToArray()) { Hold = HoldOf(view) });
                items.AddRange(inner.Where(i => i.Tap != null || i.Type != null));
                return;
            }

            WalkChildren(element, items);
        }

        /// <summary>
        /// Scrolls a scroll view when the app asks, as its renderer does, so that ScrollToAsync ends.
        /// </summary>
        private static void AnswerScrolls(ScrollView scroll)
        {
            scroll.ScrollToRequested -= OnScrollToRequested;
            scroll.ScrollToRequested += OnScrollToRequested;
        }

        private static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scroll = (ScrollView)sender;
            var position = e.Mode == ScrollToMode.Element
                ? scroll.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            scroll.SetScrolledPosition(position.X, position.Y);
            scroll.SendScrollFinished();
        }

        private static void WalkChildren(Element element, List<Item> items)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, items);
        }

        private static Action TapsOf(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().Select(t => (Action)(() => t.SendTapped(view))).ToList();
            if (MultiTapEffect.GetSingleTapCommand(view) is ICommand tap)
                taps.Add(() => tap.Execute(new TouchArgs(Centre(view))));
            return taps.Count == 0 ? null : () => taps.ForEach(t => t());
        }

        /// <summary>
        /// A long press on the view, as the tap effect reports it, at the view's centre.
        /// </summary>
        private static Action<string> HoldOf(View view) =>
            MultiTapEffect.GetLongPressCommand(view) is ICommand hold ? _ => hold.Execute(new TouchArgs(Centre(view))) : null;

        /// <summary>
        /// Holds the button down for the seconds given (one if none), as a finger pressing it and
        /// letting go, without the click.
        /// </summary>
        private static void Press(Button button, string seconds)
        {
            button.SendPressed();
            Device.StartTimer(TimeSpan.FromSeconds(double.TryParse(seconds, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) ? s : 1), () =>
            {
                button.SendReleased();
                return false;
            });
        }

        private static Point Centre(View view) => new Point(Math.Max(view.Width, 0) / 2, Math.Max(view.Height, 0) / 2);

        /// <summary>
        /// Typing as with the soft keyboard: the field takes the focus, gets the text and loses the
        /// focus when the keyboard closes.
        /// </summary>
        private static void TypeInto(InputView input, string text)
        {
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            input.Text = text;
            input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        private static void AddRows(ListView list, List<Item> items)
        {
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (var i = 0; i < templated.Count; i++)
                {
                    var (row, cell) = (i, templated[i]);
                    AddRow(cell, () => list.NotifyRowTapped(row, cell), items);
                }

                return;
            }

            for (var g = 0; g < templated.Count; g++)
            {
                var group = templated.GetGroup(g);
                if (group.HeaderContent != null)
                    items.Add(new Item(CellText(group.HeaderContent, new List<Item>()), null));
                for (var i = 0; i < group.Count; i++)
                {
                    var (groupIndex, row, cell) = (g, i, group[i]);
                    AddRow(cell, () => list.NotifyRowTapped(groupIndex, row, cell), items);
                }
            }
        }

        /// <summary>
        /// Each item in its template, as the renderer makes it once for the item and keeps it (a
        /// video in it goes on playing); a tap selects the item.
        /// </summary>
        private static void AddRows(ItemsView itemsView, List<Item> items)
        {
            var source = itemsView.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
            if (itemsView is GroupableItemsView groupable && groupable.IsGrouped)
                source = source.SelectMany(g => (g as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>());

            foreach (var item in source.ToList())
            {
                var inner = new List<Item>();
                var content = ItemView(itemsView, item);
                if (content != null)
                    Walk(content, inner);

                var text = content == null ? item?.ToString() : string.Join(" | ", inner.Select(i => i.Text.TrimStart('>', ' ')));
                Action tap = itemsView is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None
                    ? () => selectable.SelectedItem = item
                    : (content != null ? TapsOf(content) : null);
                items.Add(new Item("- " + text, tap, new[] { text }.Concat(inner.Select(i => i.Names.FirstOrDefault())).ToArray()));
                items.AddRange(Inside(content, inner));
            }
        }

        /// <summary>
        /// The view made for the item in the list's template, kept for as long as the item stands.
        /// </summary>
        private static View ItemView(ItemsView itemsView, object item)
        {
            var views = s_itemViews.GetValue(itemsView, _ => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
            if (item == null || !views.TryGetValue(item, out var content))
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                content = template?.CreateContent() as View;
                if (content != null && item != null)
                    views[item] = content;
            }
            if (content != null)
            {
                content.Parent = itemsView;
                content.BindingContext = item;
            }
            return content;
        }

        private static void AddRow(Cell cell, Action tap, List<Item> items)
        {
            var inner = new List<Item>();
            var text = CellText(cell, inner);
            // A cell whose view takes taps itself gets them before the list does, as on the phone.
            tap = (cell as ViewCell)?.View is View view && TapsOf(view) is Action viewTap ? viewTap : tap;
            // So does a picture in it that takes taps: its line follows the row's.
            var pictures = inner.Where(i => i.Tap != null && i.Text.StartsWith("> picture ")).ToList();
            items.Add(new Item("- " + text, cell.IsEnabled ? tap : null, new[] { text }.Concat(inner.Except(pictures).Select(i => i.Names.FirstOrDefault())).ToArray()));
            items.AddRange(Inside((cell as ViewCell)?.View, inner));
        }

        /// <summary>
        /// What stands under a row's line: its buttons, switches and fields, and the views inside it
        /// that take taps or long presses of their own (the tiles of a grid's row).
        /// </summary>
        private static IEnumerable<Item> Inside(View row, List<Item> inner) =>
            inner.Skip(row != null && (TapsOf(row) != null || HoldOf(row) != null) ? 1 : 0)
                .Where(i => i.Tap != null && i.Text.StartsWith("[") || (i.Tap != null || i.Hold != null) && i.Text.StartsWith(">") || i.Type != null);

        private static string CellText(Cell cell, List<Item> inner)
        {
            switch (cell)
            {
                case TextCell textCell:
                    inner.Add(new Item(textCell.Text, null, textCell.Text));
                    return string.IsNullOrEmpty(textCell.Detail) ? textCell.Text : $"{textCell.Text} | {textCell.Detail}";
                case SwitchCell switchCell:
                    return $"{switchCell.Text} ({(switchCell.On ? "on" : "off")})";
                case EntryCell entryCell:
                    inner.Add(Item.Field(null, v => entryCell.Text = v, entryCell.Label, entryCell.Placeholder));
                    return $"{entryCell.Label} <{entryCell.Placeholder}: {entryCell.Text}>";
                case ViewCell viewCell when viewCell.View != null:
                    Walk(viewCell.View, inner);
                    return string.Join(" | ", inner.Where(i => i.Text != null).Select(i => i.Text.TrimStart('>', ' ')));
                default:
                    return cell?.ToString();
            }
        }

        private static Item Unique(IEnumerable<Item> items)
        {
            var found = items.Take(2).ToList();
            return found.Count == 1 ? found[0] : null;
        }

        private static bool Same(string name, string text) =>
            name != null && string.Equals(name.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// One thing on the screen: its line, what a tap or typing does to it, and the names it is
        /// found by.
        /// </summary>
        private sealed class Item
        {
            public Item(string text, Action tap, params string[] names)
            {
                Text = text;
                Tap = tap;
                Names = names.Where(n => !string.IsNullOrEmpty(n)).ToArray();
            }

            public static Item Field(string text, Action<string> type, params string[] names) =>
                new Item(text, null, names) { Type = type };

            public string Text { get; }

            public Action Tap { get; }

            public Action<string> Type { get; private set; }

            /// <summary>
            /// A long press, given what follows the name in the hold command.
            /// </summary>
            public Action<string> Hold { get; set; }

            public string[] Names { get; private set; }

            public Item Also(string name)
            {
                Names = Names.Append(name).ToArray();
                return this;
            }
        }
    }

    /// <summary>
    /// An alert, action sheet or prompt on show: its buttons, and the field of a prompt.
    /// </summary>
    public sealed class Dialog
    {
        public Dialog(string title, string message, IEnumerable<string> buttons, Action<string> choose)
        {
            Title = title;
            Message = message;
            Buttons = buttons.Where(b => !string.IsNullOrEmpty(b)).ToList();
            Choose = choose;
        }

        public string Title { get; }

        public string Message { get; }

        public IReadOnlyList<string> Buttons { get; }

        /// <summary>
        /// Called with the button pressed, or null when the dialog is dismissed.
        /// </summary>
        public Action<string> Choose { get; }

        public string Field { get; set; }

        public Action<string> SetValue { get; set; }

        public Func<string> GetValue { get; set; }

        public IEnumerable<string> Lines()
        {
            if (!string.IsNullOrEmpty(Title))
                yield return "! " + Title;
            if (!string.IsNullOrEmpty(Message))
                yield return "! " + Message;
            if (Field != null)
                yield return $"! <{Field}: {GetValue?.Invoke()}>";
            yield return "! " + string.Join(" ", Buttons.Select(b => $"[{b}]"));
        }
    }
}
