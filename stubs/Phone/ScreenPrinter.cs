// The stand-in phone's screen as text: the page on top with its tabs, toolbar and popup, then its
// visible content in order. Whatever the user can act on gets a number [n].
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;

namespace StandIn;

/// <summary>A tab of a tabbed page, as numbered on the screen.</summary>
sealed record Tab(MultiPage<Page> Owner, Page Page);

/// <summary>A row of a ListView (with its cell), CollectionView or CarouselView.</summary>
sealed record Row(View List, int Index, object? Item, Cell? Cell);

sealed class ScreenPrinter
{
    // A CollectionView's item views, kept while their items stay, so they keep their state.
    readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new();
    StringBuilder _text = new();
    List<object> _targets = new();
    int _depth;

    /// <summary>Prints the pages from the root to the one on top, the top popup if any, then the footer.</summary>
    public (string Text, List<object> Targets) Print(IReadOnlyList<Page> chain, Page? popup, string? footer)
    {
        (_text, _targets, _depth) = (new StringBuilder(), new List<object>(), 0);
        if (chain.Count == 0)
            Line("(no page)");
        else
        {
            Page top = chain[^1];
            string? title = chain.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t));
            Line(title == null ? $"=== {top.GetType().Name} ===" : $"=== {title} ({top.GetType().Name}) ===");
            foreach (var tabs in chain.OfType<MultiPage<Page>>())
                Line("Tabs: " + string.Join(" | ", tabs.Children.Select(page =>
                    $"{Number(new Tab(tabs, page))} {Name(page)}{(page == tabs.CurrentPage ? " (selected)" : "")}")));
            var toolbar = chain.SelectMany(page => page.ToolbarItems).ToList();
            if (toolbar.Count > 0)
                Line("Toolbar: " + string.Join(" | ", toolbar.Select(item =>
                    $"{Number(item)} {item.Text ?? SourceName(item.IconImageSource)}{(item.IsEnabled ? "" : " (disabled)")}")));
            if (popup != null)
                Line($"--- Popup: {Name(popup)} ---");
            Walk(popup ?? top, inRow: false);
        }
        _text.Append(footer);
        return (_text.ToString(), _targets);
    }

    public static IEnumerable<TapGestureRecognizer> Taps(View view) =>
        view.GestureRecognizers.OfType<TapGestureRecognizer>();

    /// <summary>Prints an element and what is inside it; in a row the row's line already holds its labels.</summary>
    void Walk(Element element, bool inRow)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        if (element is View view && (Taps(view).Any() || view is ImageButton))
        {
            Line($"{Number(view)} {Describe(view)}{Disabled(view)}");
            Inside(view);
            return;
        }
        switch (element)
        {
            case Label label:
                if (!inRow)
                    Line(Text(label));
                return;
            case Button button:
                Line($"{Number(button)} {(string.IsNullOrEmpty(button.Text) ? SourceName(button.ImageSource) : button.Text)}{Disabled(button)}");
                return;
            case InputView input:
                string kind = input is Editor ? "editor" : "entry";
                string? text = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text;
                Line($"{Number(input)} {(string.IsNullOrEmpty(input.Placeholder) ? kind : input.Placeholder)}: {text}{Disabled(input)}");
                return;
            case Picker picker:
                string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                string choices = string.Join(" | ", picker.Items.Take(10)) + (picker.Items.Count > 10 ? $" | ... {picker.Items.Count - 10} more" : "");
                Line($"{Number(picker)} {(string.IsNullOrEmpty(picker.Title) ? "picker" : picker.Title)}: {selected}  {{{choices}}}{Disabled(picker)}");
                return;
            case DatePicker date:
                Line($"{Number(date)} date: {date.Date:yyyy-MM-dd}{Disabled(date)}");
                return;
            case Switch toggle:
                Line($"{Number(toggle)} switch: {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}");
                return;
            case CheckBox box:
                Line($"{Number(box)} [{(box.IsChecked ? "x" : " ")}]{Disabled(box)}");
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning)
                    Line("(busy)");
                return;
            case WebView web:
                Line("Web page: " + (web.Source as UrlWebViewSource)?.Url);
                return;
            case ListView list:
                ListRows(list);
                return;
            case ItemsView items:
                ItemRows(items);
                return;
        }
        foreach (Element child in Children(element))
            Walk(child, inRow);
    }

    void ListRows(ListView list)
    {
        Extra(list.Header);
        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        for (int i = 0; i < cells.Count; i++)
        {
            Cell cell = cells[i];
            View? content = (cell as ViewCell)?.View;
            if (content is { IsVisible: false })
                continue;
            string? text = cell switch
            {
                TextCell textCell => string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t))),
                ViewCell => Describe(content!),
                _ => cell.BindingContext?.ToString(),
            };
            object target = content != null && Taps(content).Any() ? content : new Row(list, i, cell.BindingContext, cell);
            bool selected = cell.BindingContext != null && Equals(list.SelectedItem, cell.BindingContext);
            Line($"{Number(target)} {text}{(selected ? " (selected)" : "")}");
            if (content != null)
                Inside(content);
        }
        Extra(list.Footer);
    }

    /// <summary>CollectionView and CarouselView: each item's template content, made with the item as its BindingContext.</summary>
    void ItemRows(ItemsView view)
    {
        if (view is StructuredItemsView structured)
            Extra(structured.Header);
        var items = view.ItemsSource?.Cast<object>().Where(item => item != null).ToList() ?? new List<object>();
        if (items.Count == 0)
            Extra(view.EmptyView);
        var made = _itemViews.GetValue(view, _ => new Dictionary<object, View>(ReferenceEqualityComparer.Instance));
        var kept = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
        // Every item gets a view here, and a CarouselView lists all its items, whereas Android's
        // renderers make views only for the items in view.
        for (int i = 0; i < items.Count; i++)
        {
            object item = items[i];
            if (!made.TryGetValue(item, out View? content))
                content = Make(view, item);
            kept[item] = content;
            if (!content.IsVisible)
                continue;
            bool selectable = view is CarouselView || view is SelectableItemsView { SelectionMode: not SelectionMode.None };
            object? target = Taps(content).Any() ? content : selectable ? new Row(view, i, item, null) : null;
            string mark = view switch
            {
                CarouselView carousel when carousel.Position == i => " (current)",
                SelectableItemsView list when Equals(list.SelectedItem, item) || list.SelectedItems?.Contains(item) == true => " (selected)",
                _ => "",
            };
            Line($"{(target == null ? "-" : Number(target))} {Describe(content)}{mark}");
            Inside(content);
        }
        foreach (var (item, content) in made)
            if (!kept.ContainsKey(item))
                view.RemoveLogicalChild(content);
        made.Clear();
        foreach (var (item, content) in kept)
            made[item] = content;
        if (view is StructuredItemsView withFooter)
            Extra(withFooter.Footer);
    }

    static View Make(ItemsView view, object item)
    {
        DataTemplate? template = view.ItemTemplate;
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, view);
        object? content = template?.CreateContent();
        View made = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item.ToString() };
        made.BindingContext = item;
        view.AddLogicalChild(made);
        return made;
    }

    /// <summary>A header, footer or empty view: a view or a text.</summary>
    void Extra(object? extra)
    {
        if (extra is View view)
            Walk(view, inRow: false);
        else if (extra != null)
            Line(extra.ToString());
    }

    /// <summary>What is inside a numbered row or tappable view, under its line: the parts the user can act on.</summary>
    void Inside(View view)
    {
        _depth++;
        foreach (Element child in Children(view))
            Walk(child, inRow: true);
        _depth--;
    }

    /// <summary>The line of a row or tappable view: its labels' texts, else its image, else its name.</summary>
    static string Describe(View view)
    {
        var texts = new List<string>();
        Collect(view, texts, root: true);
        if (texts.Count > 0)
            return string.Join(" | ", texts);
        Image? image = view as Image ?? Descendants(view).OfType<Image>().FirstOrDefault();
        string? name = view is ImageButton button ? SourceName(button.Source) : SourceName(image?.Source);
        return name != null ? $"(image {name})" : $"({view.StyleId ?? view.GetType().Name})";
    }

    static void Collect(Element element, List<string> texts, bool root)
    {
        if (element is VisualElement { IsVisible: false } || !root && element is View view && Taps(view).Any())
            return;
        if (element is Label label && !string.IsNullOrWhiteSpace(Text(label)))
            texts.Add(Text(label)!);
        else if (element is not (ListView or ItemsView or Picker))
            foreach (Element child in Children(element))
                Collect(child, texts, root: false);
    }

    static IEnumerable<Element> Children(Element element) => ((IElementController)element).LogicalChildren;

    static IEnumerable<Element> Descendants(Element element) =>
        Children(element).SelectMany(child => Descendants(child).Prepend(child));

    static string? Text(Label label) => label.FormattedText?.ToString() ?? label.Text;

    static string Name(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

    public static string? SourceName(ImageSource? source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString(),
        FontImageSource font => font.Glyph,
        _ => null,
    };

    string Number(object target)
    {
        _targets.Add(target);
        return $"[{_targets.Count}]";
    }

    void Line(string? line)
    {
        if (!string.IsNullOrWhiteSpace(line))
            _text.Append(' ', _depth * 2).AppendLine(line);
    }
}
