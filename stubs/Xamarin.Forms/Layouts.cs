// Stand-in for Xamarin.Forms: layouts (children held and parented, attached properties stored, no layout math).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
	/// <summary>
	/// Layout types store padding, orientation, spacing and grid or absolute placement as bindable
	/// values and parent the children or content they hold, but never measure or arrange anything.
	/// </summary>
	public abstract class Layout : View
	{
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
		public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
		public Thickness Padding { get => Get<Thickness>(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public bool IsClippedToBounds { get => Get<bool>(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
		/// <summary>
		/// Does nothing in this stub, unlike Xamarin.Forms, which invalidates the layout and
		/// arranges the children again.
		/// </summary>
		public void ForceLayout() { }
		protected void UpdateChildrenLayout() { }
	}

	[ContentProperty(nameof(Children))]
	public abstract class Layout<T> : Layout where T : View
	{
		readonly ElementCollection<T> _children;
		protected Layout() { _children = new ElementCollection<T>(this); }
		public IList<T> Children => _children;
		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_children);
	}

	public class StackLayout : Layout<View>
	{
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
		public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);
		public StackOrientation Orientation { get => Get<StackOrientation>(OrientationProperty); set => SetValue(OrientationProperty, value); }
		public double Spacing { get => Get<double>(SpacingProperty); set => SetValue(SpacingProperty, value); }
	}

	public interface IDefinition { }

	public sealed class RowDefinition : BindableObject, IDefinition
	{
		public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);
		public GridLength Height { get => Get<GridLength>(HeightProperty); set => SetValue(HeightProperty, value); }
	}

	public sealed class ColumnDefinition : BindableObject, IDefinition
	{
		public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);
		public GridLength Width { get => Get<GridLength>(WidthProperty); set => SetValue(WidthProperty, value); }
	}

	public class DefinitionCollection<T> : ObservableCollection<T> where T : IDefinition { }
	public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition> { }
	public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition> { }

	public interface IGridList<T> : IList<T> where T : View
	{
		void Add(View view, int left, int top);
		void Add(View view, int left, int right, int top, int bottom);
		void AddHorizontal(View view);
		void AddVertical(View view);
	}

	public class Grid : Layout<View>
	{
		public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
		public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
		public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
		public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);
		readonly GridList _list;

		public Grid() { _list = new GridList(this); }

		public new IGridList<View> Children => _list;
		public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
		public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
		public double RowSpacing { get => Get<double>(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
		public double ColumnSpacing { get => Get<double>(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

		public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
		public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
		public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
		public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
		public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
		public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
		public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);
		public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);

		// A view onto the Layout<View>.Children collection with the grid-placing Add overloads.
		sealed class GridList : IGridList<View>
		{
			readonly Grid _grid;
			public GridList(Grid grid) { _grid = grid; }
			IList<View> Inner => ((Layout<View>)_grid).Children;
			public void Add(View view, int left, int top) { SetColumn(view, left); SetRow(view, top); Inner.Add(view); }
			public void Add(View view, int left, int right, int top, int bottom)
			{
				// Here a span of zero or less becomes 1 and a negative left or top is accepted,
				// unlike Xamarin.Forms, which throws ArgumentOutOfRangeException when left or top
				// is negative or right or bottom is not greater than left or top.
				SetColumn(view, left); SetRow(view, top); SetColumnSpan(view, Math.Max(1, right - left)); SetRowSpan(view, Math.Max(1, bottom - top)); Inner.Add(view);
			}
			/// <summary>
			/// Uses the child count as the column in this stub, unlike Xamarin.Forms, which places
			/// the view after the rightmost column already used by a child or by ColumnDefinitions.
			/// </summary>
			public void AddHorizontal(View view) { SetColumn(view, Inner.Count); Inner.Add(view); }
			public void AddVertical(View view) { SetRow(view, Inner.Count); Inner.Add(view); }
			public View this[int index] { get => Inner[index]; set => Inner[index] = value; }
			public int Count => Inner.Count;
			public bool IsReadOnly => false;
			public void Add(View item) => Inner.Add(item);
			public void Clear() => Inner.Clear();
			public bool Contains(View item) => Inner.Contains(item);
			public void CopyTo(View[] array, int arrayIndex) => Inner.CopyTo(array, arrayIndex);
			public IEnumerator<View> GetEnumerator() => Inner.GetEnumerator();
			public int IndexOf(View item) => Inner.IndexOf(item);
			public void Insert(int index, View item) => Inner.Insert(index, item);
			public bool Remove(View item) => Inner.Remove(item);
			public void RemoveAt(int index) => Inner.RemoveAt(index);
			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		}
	}

	public class AbsoluteLayout : Layout<View>
	{
		public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, -1, -1));
		public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
		public static double AutoSize => -1;
		public static Rectangle GetLayoutBounds(BindableObject b) => (Rectangle)b.GetValue(LayoutBoundsProperty);
		public static void SetLayoutBounds(BindableObject b, Rectangle bounds) => b.SetValue(LayoutBoundsProperty, bounds);
		public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject b) => (AbsoluteLayoutFlags)b.GetValue(LayoutFlagsProperty);
		public static void SetLayoutFlags(BindableObject b, AbsoluteLayoutFlags flags) => b.SetValue(LayoutFlagsProperty, flags);
	}

	[ContentProperty(nameof(Content))]
	public class ContentView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
			propertyChanged: (b, o, n) => { ((Element)b).Disown((Element)o); ((Element)b).Adopt((Element)n); });
		public View Content { get => Get<View>(ContentProperty); set => SetValue(ContentProperty, value); }
		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Content == null ? Enumerable.Empty<Element>() : new Element[] { Content });
	}

	public class Frame : ContentView
	{
		public static readonly BindableProperty OutlineColorProperty = BindableProperty.Create(nameof(OutlineColor), typeof(Color), typeof(Frame), Color.Default);
		public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
		public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
		public Color OutlineColor { get => Get<Color>(OutlineColorProperty); set => SetValue(OutlineColorProperty, value); }
		public Color BorderColor { get => OutlineColor; set => OutlineColor = value; }
		public bool HasShadow { get => Get<bool>(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
		public float CornerRadius { get => Get<float>(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
	}

	[ContentProperty(nameof(Content))]
	public class ScrollView : Layout
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
			propertyChanged: (b, o, n) => { ((Element)b).Disown((Element)o); ((Element)b).Adopt((Element)n); });
		public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
		public View Content { get => Get<View>(ContentProperty); set => SetValue(ContentProperty, value); }
		public ScrollOrientation Orientation { get => Get<ScrollOrientation>(OrientationProperty); set => SetValue(OrientationProperty, value); }
		public double ScrollX { get; private set; }
		public double ScrollY { get; private set; }
		public event EventHandler<ScrolledEventArgs> Scrolled;

		/// <summary>
		/// Sets the position and raises Scrolled at once, ignoring animated, unlike Xamarin.Forms,
		/// where the platform scrolls the view and the task completes when the scroll ends.
		/// </summary>
		public Task ScrollToAsync(double x, double y, bool animated)
		{
			ScrollX = x; ScrollY = y;
			Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
			return Task.CompletedTask;
		}

		/// <summary>
		/// Leaves ScrollX and ScrollY unchanged and raises Scrolled with them, unlike
		/// Xamarin.Forms, which scrolls until the element reaches the given position.
		/// </summary>
		public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
		{
			Scrolled?.Invoke(this, new ScrolledEventArgs(ScrollX, ScrollY));
			return Task.CompletedTask;
		}

		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Content == null ? Enumerable.Empty<Element>() : new Element[] { Content });
	}

	public class ScrolledEventArgs : EventArgs
	{
		public ScrolledEventArgs(double x, double y) { ScrollX = x; ScrollY = y; }
		public double ScrollX { get; }
		public double ScrollY { get; }
	}
}
