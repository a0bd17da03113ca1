// Stand-in for Xamarin.Forms: ListView (one cell per item from ItemTemplate, rebuilt on changes), cells and DataTemplate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public class ElementTemplate
	{
		readonly Func<object> _factory;
		internal ElementTemplate(Func<object> factory) { _factory = factory; }
		public object CreateContent() => _factory?.Invoke();
	}

	public class DataTemplate : ElementTemplate
	{
		public DataTemplate(Type type) : base(() => Activator.CreateInstance(type)) { }
		public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
	}

	public abstract class Cell : Element
	{
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);
		public double Height { get; set; } = -1;
		public bool IsEnabled { get => Get<bool>(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		public IList<MenuItem> ContextActions { get; } = new List<MenuItem>();
		public event EventHandler Tapped;
		public event EventHandler Appearing;
		public event EventHandler Disappearing;
		protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
		protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);
		protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);
		internal void SendTapped() => OnTapped();
		internal void SendAppearing() => OnAppearing();
	}

	[ContentProperty(nameof(View))]
	public class ViewCell : Cell
	{
		View _view;
		public View View { get => _view; set { Disown(_view); _view = value; Adopt(value); OnPropertyChanged(); } }
		internal override IEnumerable<Element> LogicalChildren => _view == null ? Enumerable.Empty<Element>() : new Element[] { _view };
	}

	public class TextCell : Cell
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell));
		public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), Color.Default);
		public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell), Color.Default);
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell));
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public string Detail { get => Get<string>(DetailProperty); set => SetValue(DetailProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color DetailColor { get => Get<Color>(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
		public ICommand Command { get => Get<ICommand>(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		protected override void OnTapped()
		{
			base.OnTapped();
			var c = Command;
			if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
		}
	}

	public class ImageCell : TextCell
	{
		public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageCell));
		public ImageSource ImageSource { get => Get<ImageSource>(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
	}

	public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>),
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>),
			propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnTemplateChanged());
		internal ItemsView() { }
		public IEnumerable ItemsSource { get => Get<IEnumerable>(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => Get<DataTemplate>(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		internal virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) { }
		internal virtual void OnTemplateChanged() { }
	}

	public class ListView : ItemsView<Cell>
	{
		// Rows a phone screen shows before scrolling: these get ItemAppearing when the list fills.
		internal const int VisibleRows = 8;

		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
			propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOfItem(n))));
		public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
		public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));
		public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
		public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
		public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false,
			propertyChanged: (b, o, n) => ((ListView)b).Rebuild(false));
		public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(ListView),
			propertyChanged: (b, o, n) => ((ListView)b).Rebuild(false));
		public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
		public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
		public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView));
		public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView));

		BindingBase _groupDisplayBinding;
		readonly List<Row> _rows = new List<Row>();
		readonly HashSet<object> _appeared = new HashSet<object>(ReferenceComparer.Instance);
		readonly List<INotifyCollectionChanged> _watched = new List<INotifyCollectionChanged>();

		public ListView() { }
		public ListView(ListViewCachingStrategy cachingStrategy) { CachingStrategy = cachingStrategy; }

		public ListViewCachingStrategy CachingStrategy { get; }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public bool IsPullToRefreshEnabled { get => Get<bool>(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
		public bool IsRefreshing { get => Get<bool>(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
		public ICommand RefreshCommand { get => Get<ICommand>(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
		public bool HasUnevenRows { get => Get<bool>(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
		public int RowHeight { get => Get<int>(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
		public bool IsGroupingEnabled { get => Get<bool>(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
		public DataTemplate GroupHeaderTemplate { get => Get<DataTemplate>(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
		public BindingBase GroupDisplayBinding { get => _groupDisplayBinding; set { _groupDisplayBinding = value; Rebuild(false); } }
		public BindingBase GroupShortNameBinding { get; set; }
		public SeparatorVisibility SeparatorVisibility { get => Get<SeparatorVisibility>(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
		public Color SeparatorColor { get => Get<Color>(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
		public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
		public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }

		public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
		public event EventHandler<ItemTappedEventArgs> ItemTapped;
		public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
		public event EventHandler<ItemVisibilityEventArgs> ItemDisappearing;
		public event EventHandler Refreshing;

		public void BeginRefresh() { IsRefreshing = true; SendRefreshing(); }
		public void EndRefresh() => IsRefreshing = false;

		/// <summary>
		/// Unlike Xamarin.Forms, which scrolls the native list to the item, this stub ignores the
		/// position and animated arguments (and the group in the next overload). It only raises
		/// ItemAppearing, through Reveal, for rows up to and including the item that have not
		/// appeared yet.
		/// </summary>
		public void ScrollTo(object item, ScrollToPosition position, bool animated) => Reveal(item);
		public void ScrollTo(object item, object group, ScrollToPosition position, bool animated) => Reveal(item);

		internal void SendRefreshing()
		{
			var c = RefreshCommand;
			if (c != null && c.CanExecute(null)) c.Execute(null);
			Refreshing?.Invoke(this, EventArgs.Empty);
		}

		// One shown row: a group header or an item with the cell made for it.
		internal sealed class Row
		{
			public object Item;
			public object Group;
			public bool IsHeader;
			public Cell Cell;
			public string HeaderText;
			public int ItemIndex;
		}

		internal IReadOnlyList<Row> Rows => _rows;
		internal IEnumerable<Row> ItemRows => _rows.Where(r => !r.IsHeader);

		internal override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) => Rebuild(true);
		internal override void OnTemplateChanged() => Rebuild(false);

		void Watch(object o)
		{
			if (o is INotifyCollectionChanged n && !_watched.Contains(n)) { n.CollectionChanged += OnCollectionChanged; _watched.Add(n); }
		}

		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild(false, true);

		void Rebuild(bool sourceReplaced, bool reuseCells = false)
		{
			foreach (var w in _watched) w.CollectionChanged -= OnCollectionChanged;
			_watched.Clear();
			// Cells of items still present are kept (as Xamarin.Forms keeps them); only new items get new cells.
			var reuse = new Dictionary<object, Queue<Cell>>(ReferenceComparer.Instance);
			if (reuseCells)
				foreach (var r in _rows)
					if (r.Item != null && r.Cell != null)
					{
						var key = (r.IsHeader ? (object)new HeaderKey(r.Item) : r.Item);
						if (!reuse.TryGetValue(key, out var q)) reuse[key] = q = new Queue<Cell>();
						q.Enqueue(r.Cell);
					}
			var old = _rows.ToList();
			_rows.Clear();
			if (sourceReplaced) _appeared.Clear();
			Cell Reused(object key) => key != null && reuse.TryGetValue(key, out var q) && q.Count > 0 ? q.Dequeue() : null;
			var source = ItemsSource;
			if (source == null) return;
			Watch(source);
			int index = 0;
			if (IsGroupingEnabled)
			{
				foreach (var group in source)
				{
					Watch(group);
					var header = new Row { IsHeader = true, Group = group, Item = group, ItemIndex = -1 };
					header.HeaderText = (_groupDisplayBinding as Binding)?.Evaluate(group)?.ToString();
					header.Cell = FindHeader(reuse, group) ?? MakeCell(GroupHeaderTemplate, group, header.HeaderText);
					_rows.Add(header);
					if (group is IEnumerable items && !(group is string))
						foreach (var item in items) _rows.Add(new Row { Item = item, Group = group, Cell = Reused(item) ?? MakeCell(ItemTemplate, item, null), ItemIndex = index++ });
				}
			}
			else
			{
				foreach (var item in source) _rows.Add(new Row { Item = item, Cell = Reused(item) ?? MakeCell(ItemTemplate, item, null), ItemIndex = index++ });
			}
			var kept = new HashSet<Cell>(_rows.Select(r => r.Cell));
			foreach (var r in old) if (!kept.Contains(r.Cell)) Disown(r.Cell);
			var first = ItemRows.Take(VisibleRows).Where(r => !_appeared.Contains(r.Item)).ToList();
			foreach (var r in first) _appeared.Add(r.Item);
			if (first.Count > 0) Headless.Dispatch.Post(() => { foreach (var r in first) SendItemAppearing(r); });
		}

		sealed class HeaderKey
		{
			public readonly object Group;
			public HeaderKey(object group) { Group = group; }
		}

		static Cell FindHeader(Dictionary<object, Queue<Cell>> reuse, object group)
		{
			foreach (var kv in reuse)
				if (kv.Key is HeaderKey hk && ReferenceEquals(hk.Group, group) && kv.Value.Count > 0) return kv.Value.Dequeue();
			return null;
		}

		Cell MakeCell(DataTemplate template, object item, string fallbackText)
		{
			Cell cell = template?.CreateContent() as Cell;
			if (cell == null)
			{
				var content = template?.CreateContent();
				if (content is View v) cell = new ViewCell { View = v };
				else cell = new TextCell { Text = fallbackText ?? item?.ToString() };
			}
			Adopt(cell);
			cell.BindingContext = item;
			return cell;
		}

		void SendItemAppearing(Row r)
		{
			r.Cell?.SendAppearing();
			ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(r.Item, r.ItemIndex));
		}

		// Brings a row into view (a user scrolling to it): it appears if it had not yet.
		internal void Reveal(object item)
		{
			var row = ItemRows.FirstOrDefault(r => Equals(r.Item, item));
			if (row == null || _appeared.Contains(row.Item)) return;
			foreach (var r in ItemRows.Where(r => r.ItemIndex <= row.ItemIndex && !_appeared.Contains(r.Item)).ToList())
			{
				_appeared.Add(r.Item);
				SendItemAppearing(r);
			}
		}

		// The user taps a row: selection first, then ItemTapped, as Xamarin.Forms does.
		internal void TapRow(Row row)
		{
			Reveal(row.Item);
			SelectedItem = row.Item;
			row.Cell?.SendTapped();
			ItemTapped?.Invoke(this, new ItemTappedEventArgs(row.Group, row.Item, row.ItemIndex));
		}

		int IndexOfItem(object item)
		{
			if (item == null) return -1;
			var r = ItemRows.FirstOrDefault(x => Equals(x.Item, item));
			return r?.ItemIndex ?? -1;
		}

		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren;

		sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object x, object y) => ReferenceEquals(x, y);
			public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}
	}
}
