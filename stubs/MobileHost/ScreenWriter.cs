// Part of the phone stand-in: writes the screen on top as text, in the order the page lays it out.
using BrinoNex.Mobile.Controls;
using Xamarin.Forms;

namespace BrinoNex.MobileHost
{
    sealed class ScreenWriter
    {
        readonly Entry focused;

        public ScreenWriter(Entry focused)
        {
            this.focused = focused;
        }

        public List<string> Render(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return lines;
            }
            switch (element)
            {
                case SvHeader header:
                    lines.Add("== " + header.Title + " ==");
                    break;
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        lines.Add(label.Text + (label.TextColor == Color.Red ? " (red)" : ""));
                    }
                    break;
                case Button button:
                    lines.Add("(" + button.Text + ")");
                    break;
                case Entry entry:
                    lines.Add($"[{entry.Placeholder}: {entry.Text}]" + Signal(entry) + Signal(entry.Parent as VisualElement) + (entry == focused ? " <- focus" : ""));
                    break;
                case Picker picker:
                    for (int i = 0; i < picker.Items.Count; i++)
                    {
                        lines.Add((i == picker.SelectedIndex ? "> " : "  ") + (i + 1) + ". " + picker.Items[i]);
                    }
                    break;
                case ListView list:
                    lines.AddRange(Rows(list));
                    break;
                case Grid grid:
                    // A row of height 0 is collapsed: nothing in it shows.
                    foreach (var row in grid.Children.Where(x => x.IsVisible && !Collapsed(grid, Grid.GetRow(x))).GroupBy(Grid.GetRow).OrderBy(x => x.Key))
                    {
                        Join(lines, row.OrderBy(Grid.GetColumn));
                    }
                    break;
                case StackLayout stack when stack.Orientation == StackOrientation.Horizontal:
                    Join(lines, stack.Children);
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                    {
                        lines.AddRange(Render(child));
                    }
                    break;
            }
            return lines;
        }

        /// <summary>
        /// Views side by side on one line when each takes one line and none is a list.
        /// </summary>
        void Join(List<string> lines, IEnumerable<View> views)
        {
            var parts = views.Select(Render).Where(x => x.Count > 0).ToList();
            if (parts.All(x => x.Count == 1) && !views.Any(x => x is ListView || x is Picker))
            {
                if (parts.Count > 0)
                {
                    lines.Add(string.Join("  ", parts.Select(x => x[0])));
                }
            }
            else
            {
                parts.ForEach(lines.AddRange);
            }
        }

        /// <summary>
        /// The list's rows through its own item template; "> " marks the selected row.
        /// </summary>
        IEnumerable<string> Rows(ListView list)
        {
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            for (int i = 0; i < items.Count; i++)
            {
                var text = items[i]?.ToString();
                if (list.ItemTemplate?.CreateContent() is ViewCell cell)
                {
                    cell.BindingContext = items[i];
                    text = string.Join("  ", Render(cell.View)) + Signal(cell.View);
                }
                yield return (items[i] == list.SelectedItem ? "> " : "  ") + (i + 1) + ". " + text;
            }
        }

        static bool Collapsed(Grid grid, int row)
        {
            var height = row < grid.RowDefinitions.Count ? grid.RowDefinitions[row].Height : GridLength.Auto;
            return height.IsAbsolute && height.Value == 0;
        }

        static string Signal(VisualElement view)
        {
            if (view == null)
            {
                return "";
            }
            var color = view.BackgroundColor;
            if (color == Color.Red) return " [red]";
            if (color == Color.Orange) return " [orange]";
            if (color == Color.DarkSeaGreen) return " [green]";
            return "";
        }
    }
}
