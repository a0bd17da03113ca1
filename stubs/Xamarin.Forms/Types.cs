// Stand-in for Xamarin.Forms: value types (Color, Thickness, LayoutOptions, GridLength, Rectangle, Font), enums and event-args types.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
	public readonly struct Color : IEquatable<Color>
	{
		readonly bool _set;
		readonly double _r, _g, _b, _a;
		Color(double r, double g, double b, double a, bool isDefault)
		{
			_set = !isDefault;
			_r = Clamp(r); _g = Clamp(g); _b = Clamp(b); _a = Clamp(a);
		}
		public Color(double r, double g, double b, double a) : this(r, g, b, a, false) { }
		public Color(double r, double g, double b) : this(r, g, b, 1, false) { }
		public Color(double value) : this(value, value, value, 1, false) { }
		static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

		public double R => _set ? _r : -1;
		public double G => _set ? _g : -1;
		public double B => _set ? _b : -1;
		public double A => _set ? _a : -1;
		public bool IsDefault => !_set;

		public static Color Default => default;
		public static Color Transparent => new Color(1, 1, 1, 0);
		public static Color Black => FromRgb(0, 0, 0);
		public static Color White => FromRgb(255, 255, 255);
		public static Color Silver => FromRgb(192, 192, 192);
		public static Color Gray => FromRgb(128, 128, 128);
		public static Color LightGray => FromRgb(211, 211, 211);
		public static Color DarkGray => FromRgb(169, 169, 169);
		public static Color Red => FromRgb(255, 0, 0);
		public static Color Maroon => FromRgb(128, 0, 0);
		public static Color Yellow => FromRgb(255, 255, 0);
		public static Color Olive => FromRgb(128, 128, 0);
		public static Color Lime => FromRgb(0, 255, 0);
		public static Color Green => FromRgb(0, 128, 0);
		public static Color Aqua => FromRgb(0, 255, 255);
		public static Color Teal => FromRgb(0, 128, 128);
		public static Color Blue => FromRgb(0, 0, 255);
		public static Color Navy => FromRgb(0, 0, 128);
		public static Color Pink => FromRgb(255, 102, 255);
		public static Color Fuchsia => FromRgb(255, 0, 255);
		public static Color Purple => FromRgb(128, 0, 128);
		public static Color Orange => FromRgb(255, 165, 0);
		/// <summary>
		/// Accent is a fixed color here; in Xamarin.Forms the platform sets it at startup.
		/// </summary>
		public static Color Accent => FromRgb(51, 153, 255);

		public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
		public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
		public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
		public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

		public static Color FromHex(string hex)
		{
			if (string.IsNullOrEmpty(hex)) return Default;
			var h = hex.Trim().TrimStart('#');
			int P(string s) => int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			switch (h.Length)
			{
				case 3: return FromRgb(P(new string(h[0], 2)), P(new string(h[1], 2)), P(new string(h[2], 2)));
				case 4: return FromRgba(P(new string(h[1], 2)), P(new string(h[2], 2)), P(new string(h[3], 2)), P(new string(h[0], 2)));
				case 6: return FromRgb(P(h.Substring(0, 2)), P(h.Substring(2, 2)), P(h.Substring(4, 2)));
				case 8: return FromRgba(P(h.Substring(2, 2)), P(h.Substring(4, 2)), P(h.Substring(6, 2)), P(h.Substring(0, 2)));
				default: return Default;
			}
		}

		public Color MultiplyAlpha(double alpha) => _set ? new Color(_r, _g, _b, _a * alpha) : this;

		public string ToHex()
		{
			if (!_set) return "Default";
			int C(double v) => (int)Math.Round(v * 255);
			return "#" + C(_a).ToString("X2") + C(_r).ToString("X2") + C(_g).ToString("X2") + C(_b).ToString("X2");
		}

		public bool Equals(Color other) => _set == other._set && (!_set || (_r == other._r && _g == other._g && _b == other._b && _a == other._a));
		public override bool Equals(object obj) => obj is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(_set, _r, _g, _b, _a);
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		/// <summary>
		/// ToString returns the hex text, or "Default" for an unset color; Xamarin.Forms gives a
		/// bracketed list of A, R, G, B, hue, saturation and luminosity instead.
		/// </summary>
		public override string ToString() => ToHex();
	}

	public struct Thickness : IEquatable<Thickness>
	{
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
		public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
		public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public double HorizontalThickness => Left + Right;
		public double VerticalThickness => Top + Bottom;
		public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);
		public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
		public override bool Equals(object obj) => obj is Thickness t && Equals(t);
		public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
		public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
		public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
	}

	public enum LayoutAlignment { Start, Center, End, Fill }

	public struct LayoutOptions
	{
		public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
		public LayoutAlignment Alignment { get; set; }
		public bool Expands { get; set; }
		public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
	}

	public enum GridUnitType { Absolute, Star, Auto }

	public struct GridLength
	{
		public GridLength(double value) : this(value, GridUnitType.Absolute) { }
		public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
		public double Value { get; }
		public GridUnitType GridUnitType { get; }
		public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
		public bool IsAuto => GridUnitType == GridUnitType.Auto;
		public bool IsStar => GridUnitType == GridUnitType.Star;
		public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
		public static GridLength Star => new GridLength(1, GridUnitType.Star);
		public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
	}

	public struct Rectangle
	{
		public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
	}

	public struct Font
	{
		public string FontFamily { get; private set; }
		public double FontSize { get; private set; }
		public NamedSize NamedSize { get; private set; }
		public FontAttributes FontAttributes { get; private set; }
		public static Font Default => default;
		public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
		public static Font SystemFontOfSize(NamedSize size) => new Font { NamedSize = size, FontSize = Device.GetNamedSize(size, typeof(Label)) };
		public static Font SystemFontOfSize(double size, FontAttributes attributes) => new Font { FontSize = size, FontAttributes = attributes };
		public static Font OfSize(string name, double size) => new Font { FontFamily = name, FontSize = size };
		public Font WithAttributes(FontAttributes attributes) { var f = this; f.FontAttributes = attributes; return f; }
	}

	public enum TargetPlatform { Other, iOS, Android, WinPhone, Windows }
	public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }
	public enum NamedSize { Default, Micro, Small, Medium, Large }
	[Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
	public enum TextAlignment { Start, Center, End }
	public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
	public enum Aspect { AspectFit, AspectFill, Fill }
	public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }
	public enum StackOrientation { Vertical, Horizontal }
	public enum ScrollOrientation { Vertical, Horizontal, Both }
	public enum ScrollToPosition { MakeVisible, Start, Center, End }
	public enum SeparatorVisibility { Default, None }
	public enum ListViewCachingStrategy { RetainElement, RecycleElement }
	public enum ToolbarItemOrder { Default, Primary, Secondary }
	public enum DependencyFetchTarget { GlobalInstance, NewInstance }
	public enum MasterBehavior { Default, Split, SplitOnLandscape, SplitOnPortrait, Popover }
	[Flags]
	public enum AbsoluteLayoutFlags
	{
		None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8,
		PositionProportional = 3, SizeProportional = 12, All = 15
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
		public string OldTextValue { get; }
		public string NewTextValue { get; }
	}

	public class FocusEventArgs : EventArgs
	{
		public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
		public VisualElement VisualElement { get; }
		public bool IsFocused { get; }
	}

	public class DateChangedEventArgs : EventArgs
	{
		public DateChangedEventArgs(DateTime oldDate, DateTime newDate) { OldDate = oldDate; NewDate = newDate; }
		public DateTime OldDate { get; }
		public DateTime NewDate { get; }
	}

	public class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(object selectedItem) : this(selectedItem, -1) { }
		public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
		public object SelectedItem { get; }
		public int SelectedItemIndex { get; }
	}

	public class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs(object group, object item) : this(group, item, -1) { }
		public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
		public object Group { get; }
		public object Item { get; }
		public int ItemIndex { get; }
	}

	public class ItemVisibilityEventArgs : EventArgs
	{
		public ItemVisibilityEventArgs(object item) : this(item, -1) { }
		public ItemVisibilityEventArgs(object item, int itemIndex) { Item = item; ItemIndex = itemIndex; }
		public object Item { get; }
		public int ItemIndex { get; }
	}

	public class TappedEventArgs : EventArgs
	{
		public TappedEventArgs(object parameter) { Parameter = parameter; }
		public object Parameter { get; }
	}

	public class ToggledEventArgs : EventArgs
	{
		public ToggledEventArgs(bool value) { Value = value; }
		public bool Value { get; }
	}
}
