/*
 * Builds a list of tickets of one type, with a tablet layout that has a details panel and a phone
 * layout with only the list, and shows one of them by device idiom. Every binding resolves against
 * the page itself, so Tickets, SelectedTicket and Origin drive the list, the details and the
 * column header. OnAppearing loads the tickets for TicketType off the UI thread and publishes them
 * on the main thread. The buttons and the list selection move SelectedTicket, and opening a ticket
 * stores its number in the app history and pushes a page chosen by TicketType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrinoNex.ApiModels;
using BrinoNex.Mobile.Services;
using BrinoNex.Mobile.ViewModels;

using BrinoNex.Mobile.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace BrinoNex.Mobile.Pages
{
	/// <summary>
	/// Show the page with inbound orders in a list
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InboundOrdersPage : ContentPage, ISvContentPage
	{
		private List<ApiTicketViewModel> tickets = new List<ApiTicketViewModel>();
		private ApiTicketViewModel selectedTicket;
		private ApiTicketType ticketType;

		public InboundOrdersPage()
		{
			// Bindings made in InitializeComponent without a source inherit this context, so they
			// read the page's own properties.
			BindingContext = this;
			InitializeComponent();
		}

		/// <summary>
		/// The type of the listed tickets: Inslag lists Inwards, Uitslag Outbound.
		/// </summary>
		public ApiTicketType TicketType
		{
			get { return ticketType; }
			set
			{
				ticketType = value;
				// Origin is computed from TicketType, so raising its change is what updates the
				// bound column header; setting Outbound turns it into "Bestemming:".
				OnPropertyChanged(nameof(Origin));
			}
		}

		/// <summary>
		/// Hides Page.Title but keeps the same TitleProperty, so the header's binding to "Title"
		/// follows the page title.
		/// </summary>
		public new string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		/// <summary>
		/// The title over the OriginName column.
		/// </summary>
		public string Origin => TicketType == ApiTicketType.Outbound ? "Bestemming:" : "Herkomst:";

		public List<ApiTicketViewModel> Tickets
		{
			get { return tickets; }
			set
			{
				tickets = value;
				OnPropertyChanged();
			}
		}

		public ApiTicketViewModel SelectedTicket
		{
			get { return selectedTicket; }
			set
			{
				selectedTicket = value;
				OnPropertyChanged();
			}
		}

		protected override void OnAppearing()
		{
			Task.Run(async () =>
			{
				// Runs on a worker task; a null result leaves the current list and selection
				// unchanged.
				var apiTickets = await TicketService.ForType(TicketType);
				if (apiTickets != null)
				{
					// A ticket in processing stands out in the list.
					apiTickets.ForEach(x => x.BackgroundColor = x.ProcessingState == ProcessingState.Processing ? "#FFE8A3" : "White");
					// Bound properties are changed on the main thread because the list and labels
					// observe them.
					Device.BeginInvokeOnMainThread(() =>
					{
						// The selected ticket stays selected; at first the first one is.
						Tickets = apiTickets;
						SelectedTicket = apiTickets.FirstOrDefault(x => x.Id == SelectedTicket?.Id) ?? apiTickets.FirstOrDefault();
					});
				}
			});
		}

		void up_Pressed(object sender, EventArgs e)
		{
			// IndexOf gives -1 when nothing is selected; the guard then does nothing for -1 and
			// for the first row.
			var index = Tickets.IndexOf(SelectedTicket);
			if (index > 0)
			{
				SelectedTicket = Tickets[index - 1];
			}
		}

		void down_Pressed(object sender, EventArgs e)
		{
			var index = Tickets.IndexOf(SelectedTicket);
			// With 3 tickets, index 2 is the last row, so 2 < 2 fails and the selection stays; -1
			// is also ignored.
			if (index > -1 && index < Tickets.Count - 1)
			{
				SelectedTicket = Tickets[index + 1];
			}
		}

		void openTicketButton_Pressed(object sender, EventArgs e)
		{
			if (SelectedTicket == null)
			{
				return;
			}
			((App)Application.Current).History.LastOrder = SelectedTicket.Number;
			// Any type other than Outbound, Inwards included, opens the move page.
			if (TicketType == ApiTicketType.Outbound)
			{
				Navigation.PushAsync(new OutboundPage { SelectedTicket = SelectedTicket });
			}
			else
			{
				Navigation.PushAsync(new InboundMovePage { SelectedTicket = SelectedTicket });
			}
		}

		public string ScanResult { get; set; }

		//ISvContentPage implementation
		public event Action MarkAsDirty;

		/// <summary>
		/// Both layouts are built up front; OnIdiom uses the phone grid on phones and the tablet
		/// grid for every other idiom.
		/// </summary>
		private void InitializeComponent()
		{
			BackgroundColor = Color.FromHex("#EEF5F9");
			NavigationPage.SetHasNavigationBar(this, false);

			// Tablet layout: ticket list with a details panel on the right
			var tabletGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
			AddPageRows(tabletGrid);
			tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			tabletGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(278) });

			var tabletHeader = CreateHeader();
			Grid.SetColumnSpan(tabletHeader, 2);
			tabletGrid.Children.Add(tabletHeader);
			tabletGrid.Children.Add(CreateColumnHeader());
			tabletGrid.Children.Add(CreateTicketList(LoadTicketTemplate));

			var details = new StackLayout
			{
				Background = new SolidColorBrush(Color.FromHex("#d8e0e6")),
				Margin = new Thickness(0, 10, 0, 10),
				Padding = new Thickness(10)
			};
			Grid.SetRow(details, 1);
			Grid.SetColumn(details, 1);
			Grid.SetRowSpan(details, 2);
			details.Children.Add(CreateTitleLabel("Nummer:"));
			details.Children.Add(CreateValueLabel("SelectedTicket.Number"));
			details.Children.Add(CreateTitleLabel("Klant:"));
			details.Children.Add(CreateValueLabel("SelectedTicket.CustomerName"));
			details.Children.Add(CreateTitleLabel("Dock:"));
			details.Children.Add(CreateValueLabel("SelectedTicket.DockNumber"));
			details.Children.Add(CreateTitleLabel("Trailer:"));
			details.Children.Add(CreateValueLabel("SelectedTicket.VehicleIdentifier"));
			details.Children.Add(CreateTitleLabel("Memo:"));
			var memo = new StackLayout { Orientation = StackOrientation.Vertical };
			memo.Children.Add(CreateValueLabel("SelectedTicket.LoadingListMemo"));
			memo.Children.Add(CreateValueLabel("SelectedTicket.OriginAdditionalMemo"));
			details.Children.Add(new ScrollView { Content = memo });
			tabletGrid.Children.Add(details);

			var tabletButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(tabletButtons, 3);
			Grid.SetColumn(tabletButtons, 0);

			var upButton = CreateButton("Omhoog", "warningButton");
			upButton.HorizontalOptions = LayoutOptions.Start;
			upButton.WidthRequest = 150;
			Grid.SetRow(upButton, 3);
			Grid.SetColumn(upButton, 0);
			upButton.Pressed += up_Pressed;
			tabletButtons.Children.Add(upButton);

			var downButton = CreateButton("Omlaag", "warningButton");
			downButton.HorizontalOptions = LayoutOptions.Start;
			downButton.WidthRequest = 150;
			Grid.SetRow(downButton, 3);
			Grid.SetColumn(downButton, 0);
			downButton.Pressed += down_Pressed;
			tabletButtons.Children.Add(downButton);

			var tabletOpenButton = CreateButton("Bon openen", "primaryButton");
			tabletOpenButton.HorizontalOptions = LayoutOptions.FillAndExpand;
			tabletOpenButton.Pressed += openTicketButton_Pressed;
			tabletButtons.Children.Add(tabletOpenButton);
			tabletGrid.Children.Add(tabletButtons);

			// Phone layout: ticket list only
			var phoneGrid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
			AddPageRows(phoneGrid);
			phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			phoneGrid.Children.Add(CreateHeader());
			phoneGrid.Children.Add(CreateColumnHeader());
			phoneGrid.Children.Add(CreateTicketList(LoadPhoneTicketTemplate));

			var phoneButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
			Grid.SetRow(phoneButtons, 3);
			Grid.SetColumn(phoneButtons, 0);
			var phoneOpenButton = CreateButton("Bon openen", "primaryButton");
			phoneOpenButton.HorizontalOptions = LayoutOptions.FillAndExpand;
			phoneOpenButton.Pressed += openTicketButton_Pressed;
			phoneButtons.Children.Add(phoneOpenButton);
			phoneGrid.Children.Add(phoneButtons);

			Content = new OnIdiom<View> { Default = tabletGrid, Phone = phoneGrid };
		}

		/// <summary>
		/// Both layouts use four rows: header (auto), column titles (50), the list filling the
		/// rest, buttons (90); the helpers place their controls in rows 0 to 3.
		/// </summary>
		private static void AddPageRows(Grid grid)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(90) });
		}

		private SvHeader CreateHeader()
		{
			var header = new SvHeader();
			Grid.SetRow(header, 0);
			header.SetBinding(SvHeader.TitleProperty, new Binding("Title", source: this));
			return header;
		}

		private Grid CreateColumnHeader()
		{
			var grid = new Grid
			{
				RowSpacing = 0,
				ColumnSpacing = 0,
				BackgroundColor = Color.White,
				Margin = new Thickness(10, 10, 10, 0)
			};
			Grid.SetRow(grid, 1);
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(310) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(310) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			grid.Children.Add(CreateListTitle("Bon nr.:", 0));
			grid.Children.Add(CreateListTitle("Dock:", 1));
			// A null text leaves the label empty until the Origin binding fills it.
			var origin = CreateListTitle(null, 2);
			origin.SetBinding(Label.TextProperty, "Origin");
			grid.Children.Add(origin);
			grid.Children.Add(CreateListTitle("Vervoerder:", 3));
			grid.Children.Add(CreateListTitle("Trailer:", 4));
			return grid;
		}

		private Label CreateListTitle(string text, int column)
		{
			var label = new Label
			{
				Style = FindStyle("listTitle"),
				VerticalTextAlignment = TextAlignment.Center
			};
			if (text != null)
			{
				label.Text = text;
			}
			Grid.SetColumn(label, column);
			return label;
		}

		private ListView CreateTicketList(Func<object> loadTemplate)
		{
			var list = new ListView
			{
				RowHeight = 58,
				SelectionMode = ListViewSelectionMode.Single,
				SeparatorVisibility = SeparatorVisibility.Default,
				BackgroundColor = Color.White,
				Margin = new Thickness(10, 0, 10, 10),
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(loadTemplate)
			};
			Grid.SetRow(list, 2);
			list.SetBinding(ListView.ItemsSourceProperty, "Tickets");
			// Two-way, so a tap sets SelectedTicket, and changes from loading or the arrow buttons
			// highlight the matching row.
			list.SetBinding(ListView.SelectedItemProperty, "SelectedTicket", BindingMode.TwoWay);
			return list;
		}

		private Label CreateTitleLabel(string text)
		{
			return new Label { Style = FindStyle("titleLabel"), Text = text };
		}

		private Label CreateValueLabel(string path)
		{
			var label = new Label { Style = FindStyle("valueLabel") };
			// Paths such as "SelectedTicket.Number" resolve against the page, so the details panel
			// follows the selection.
			label.SetBinding(Label.TextProperty, path);
			return label;
		}

		private Button CreateButton(string text, string styleKey)
		{
			return new Button
			{
				Style = FindStyle(styleKey),
				Text = text,
				Margin = new Thickness(5, 0, 5, 10)
			};
		}

		private Style FindStyle(string key)
		{
			object value;
			// Page resources win; otherwise the application's dictionary is used, and its indexer
			// throws if the key is missing there too.
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return (Style)value;
			}
			return (Style)Application.Current.Resources[key];
		}
	}
}
