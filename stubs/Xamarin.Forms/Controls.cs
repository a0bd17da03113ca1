// Stand-in for Xamarin.Forms: the controls (Label, Span, Button, Image/ImageSource, Entry, Editor, Picker, DatePicker, TimePicker, ActivityIndicator).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
	[ContentProperty(nameof(Text))]
	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
		public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label),
			propertyChanged: (b, o, n) => { ((Element)b).Disown((Element)o); ((Element)b).Adopt((Element)n); });
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label), FontAttributes.None);
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Label));
		public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);
		public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);
		public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(Label), LineBreakMode.WordWrap);
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public FormattedString FormattedText { get => Get<FormattedString>(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public double FontSize { get => Get<double>(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public FontAttributes FontAttributes { get => Get<FontAttributes>(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public string FontFamily { get => Get<string>(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		/// <summary>
		/// In this stub Font carries only size and attributes, and FontFamily is neither read nor
		/// set, whereas the Xamarin.Forms Font also holds the family. Button.Font behaves the same
		/// way.
		/// </summary>
		public Font Font { get => Font.SystemFontOfSize(FontSize, FontAttributes); set { FontSize = value.FontSize; FontAttributes = value.FontAttributes; } }
		public TextAlignment HorizontalTextAlignment { get => Get<TextAlignment>(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
		public TextAlignment VerticalTextAlignment { get => Get<TextAlignment>(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
		public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }
		public TextAlignment YAlign { get => VerticalTextAlignment; set => VerticalTextAlignment = value; }
		public LineBreakMode LineBreakMode { get => Get<LineBreakMode>(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(FormattedText == null ? Enumerable.Empty<Element>() : new Element[] { FormattedText });
	}

	public class GestureElement : Element
	{
		readonly ElementCollection<IGestureRecognizer> _gestures;
		public GestureElement() { _gestures = new ElementCollection<IGestureRecognizer>(this); }
		public IList<IGestureRecognizer> GestureRecognizers => _gestures;
		internal override IEnumerable<Element> LogicalChildren => _gestures.OfType<Element>();
	}

	[ContentProperty(nameof(Text))]
	public class Span : GestureElement
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Span), "");
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Span), Color.Default);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(Span), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Span), 14d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Span), FontAttributes.None);
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color ForegroundColor { get => TextColor; set => TextColor = value; }
		public Color BackgroundColor { get => Get<Color>(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		public double FontSize { get => Get<double>(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public FontAttributes FontAttributes { get => Get<FontAttributes>(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
	}

	[ContentProperty(nameof(Spans))]
	public class FormattedString : Element
	{
		readonly ElementCollection<Span> _spans;
		public FormattedString() { _spans = new ElementCollection<Span>(this); }
		public IList<Span> Spans => _spans;
		public override string ToString() => string.Concat(_spans.Select(s => s.Text));
		public static implicit operator FormattedString(string text) { var f = new FormattedString(); f.Spans.Add(new Span { Text = text }); return f; }
		internal override IEnumerable<Element> LogicalChildren => _spans;
	}

	public class Button : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button));
		public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(FileImageSource), typeof(Button));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);
		public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);
		public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(Button), 5);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), 14d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Button), FontAttributes.None);
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(Button));
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public ICommand Command { get => Get<ICommand>(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public FileImageSource Image { get => Get<FileImageSource>(ImageProperty); set => SetValue(ImageProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color BorderColor { get => Get<Color>(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
		public double BorderWidth { get => Get<double>(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
		public int BorderRadius { get => Get<int>(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
		public int CornerRadius { get => BorderRadius; set => BorderRadius = value; }
		public double FontSize { get => Get<double>(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public FontAttributes FontAttributes { get => Get<FontAttributes>(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public string FontFamily { get => Get<string>(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
		public Font Font { get => Font.SystemFontOfSize(FontSize, FontAttributes); set { FontSize = value.FontSize; FontAttributes = value.FontAttributes; } }
		public event EventHandler Clicked;
		public event EventHandler Pressed;
		public event EventHandler Released;

		/// <summary>
		/// Unlike Xamarin.Forms, this stub does not disable the button when Command.CanExecute
		/// returns false and does not listen to CanExecuteChanged. CanExecute is only asked here,
		/// at click time.
		/// </summary>
		public void SendClicked()
		{
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
		internal void SendPressed() => Pressed?.Invoke(this, EventArgs.Empty);
		internal void SendReleased() => Released?.Invoke(this, EventArgs.Empty);
	}

	public abstract class ImageSource : Element
	{
		public static ImageSource FromFile(string file) => new FileImageSource { File = file };
		public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = t => Task.FromResult(stream()) };
		public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
		/// <summary>
		/// Xamarin.Forms turns any absolute URI whose scheme is not file into a UriImageSource.
		/// This stub does that only for http and https, so other schemes such as ftp become a
		/// FileImageSource holding the whole string.
		/// </summary>
		public static implicit operator ImageSource(string source)
			=> Uri.TryCreate(source, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https") ? FromUri(u) : FromFile(source);
		public static implicit operator ImageSource(Uri uri) => FromUri(uri);
		public virtual bool IsEmpty => false;
	}

	public sealed class FileImageSource : ImageSource
	{
		public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource));
		public string File { get => Get<string>(FileProperty); set => SetValue(FileProperty, value); }
		public override bool IsEmpty => string.IsNullOrEmpty(File);
		public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
		public static implicit operator string(FileImageSource file) => file?.File;
		public override string ToString() => File;
	}

	public sealed class StreamImageSource : ImageSource
	{
		public Func<CancellationToken, Task<Stream>> Stream { get; set; }
		public override bool IsEmpty => Stream == null;
		public override string ToString() => "(stream)";
	}

	public sealed class UriImageSource : ImageSource
	{
		public Uri Uri { get; set; }
		public bool CachingEnabled { get; set; } = true;
		public TimeSpan CacheValidity { get; set; } = TimeSpan.FromDays(1);
		public override bool IsEmpty => Uri == null;
		public override string ToString() => Uri?.ToString();
	}

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);
		public ImageSource Source { get => Get<ImageSource>(SourceProperty); set => SetValue(SourceProperty, value); }
		public Aspect Aspect { get => Get<Aspect>(AspectProperty); set => SetValue(AspectProperty, value); }
		/// <summary>
		/// Always false in this stub, since no image is ever loaded; in Xamarin.Forms it is true
		/// while the source is loading.
		/// </summary>
		public bool IsLoading => false;
	}

	public class Keyboard
	{
		readonly string _name;
		Keyboard(string name) { _name = name; }
		public static Keyboard Default { get; } = new Keyboard("Default");
		public static Keyboard Chat { get; } = new Keyboard("Chat");
		public static Keyboard Email { get; } = new Keyboard("Email");
		public static Keyboard Numeric { get; } = new Keyboard("Numeric");
		public static Keyboard Plain { get; } = new Keyboard("Plain");
		public static Keyboard Telephone { get; } = new Keyboard("Telephone");
		public static Keyboard Text { get; } = new Keyboard("Text");
		public static Keyboard Url { get; } = new Keyboard("Url");
		public override string ToString() => _name;
	}

	public class InputView : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((InputView)b).OnTextChanged((string)o, (string)n));
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView));
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputView), Keyboard.Default);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InputView), Color.Default);
		public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(InputView), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(InputView), 14d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(InputView), FontAttributes.None);
		public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(InputView), int.MaxValue);
		internal InputView() { }
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public string Placeholder { get => Get<string>(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
		public Keyboard Keyboard { get => Get<Keyboard>(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public Color PlaceholderColor { get => Get<Color>(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
		public double FontSize { get => Get<double>(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
		public FontAttributes FontAttributes { get => Get<FontAttributes>(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
		public int MaxLength { get => Get<int>(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler Completed;
		void OnTextChanged(string oldValue, string newValue) => TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));
		public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
	}

	public class Entry : InputView
	{
		public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);
		public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Entry), TextAlignment.Start);
		public bool IsPassword { get => Get<bool>(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
		public TextAlignment HorizontalTextAlignment { get => Get<TextAlignment>(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
	}

	public class Editor : InputView
	{
		public static readonly BindableProperty AutoSizeProperty = BindableProperty.Create(nameof(AutoSize), typeof(EditorAutoSizeOption), typeof(Editor), EditorAutoSizeOption.Disabled);
		public EditorAutoSizeOption AutoSize { get => Get<EditorAutoSizeOption>(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
	}

	public enum EditorAutoSizeOption { Disabled, TextChanges }

	public class Picker : View
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker));
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Picker), Color.Default);
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
			coerceValue: (b, v) => ((Picker)b).CoerceIndex((int)v), propertyChanged: (b, o, n) => ((Picker)b).OnSelectedIndexChanged());
		public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((Picker)b).OnSelectedItemChanged(n));
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker),
			propertyChanged: (b, o, n) => ((Picker)b).OnItemsSourceChanged((IList)o, (IList)n));
		readonly ObservableCollection<string> _items = new ObservableCollection<string>();
		BindingBase _itemDisplayBinding;
		bool _syncing;

		public Picker() { _items.CollectionChanged += (s, e) => { if (!_syncing) ClampIndex(); }; }

		/// <summary>
		/// In this stub Items stays writable even while ItemsSource is set, and such edits last
		/// until the next ResetItems rebuilds the list. Xamarin.Forms locks Items then and throws
		/// InvalidOperationException on changes.
		/// </summary>
		public IList<string> Items => _items;
		public string Title { get => Get<string>(TitleProperty); set => SetValue(TitleProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public int SelectedIndex { get => Get<int>(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public IList ItemsSource { get => Get<IList>(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public BindingBase ItemDisplayBinding { get => _itemDisplayBinding; set { _itemDisplayBinding = value; ResetItems(); } }
		public event EventHandler SelectedIndexChanged;

		int CoerceIndex(int v) => Math.Min(Math.Max(-1, v), Items.Count - 1);

		void ClampIndex()
		{
			if (SelectedIndex >= Items.Count) SelectedIndex = Items.Count - 1;
			else UpdateSelectedItem();
		}

		void OnSelectedIndexChanged()
		{
			UpdateSelectedItem();
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
		}

		void UpdateSelectedItem()
		{
			int i = SelectedIndex;
			object item = i < 0 ? null : ItemsSource != null ? (i < ItemsSource.Count ? ItemsSource[i] : null) : (i < Items.Count ? Items[i] : null);
			_syncing = true;
			try { SelectedItem = item; } finally { _syncing = false; }
		}

		void OnSelectedItemChanged(object item)
		{
			if (_syncing) return;
			int i = ItemsSource != null ? ItemsSource.IndexOf(item) : Items.IndexOf(item as string);
			SelectedIndex = i;
		}

		void OnItemsSourceChanged(IList oldValue, IList newValue)
		{
			if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnItemsSourceCollectionChanged;
			if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnItemsSourceCollectionChanged;
			ResetItems();
		}

		void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ResetItems();

		void ResetItems()
		{
			if (ItemsSource == null) return;
			_syncing = true;
			try
			{
				_items.Clear();
				foreach (var item in ItemsSource) _items.Add(DisplayOf(item));
			}
			finally { _syncing = false; }
			ClampIndex();
		}

		string DisplayOf(object item)
		{
			if (_itemDisplayBinding is Binding b) return b.Evaluate(item)?.ToString();
			return item?.ToString();
		}
	}

	public class DatePicker : View
	{
		public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(DatePicker), "d");
		public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), default(DateTime), BindingMode.TwoWay,
			coerceValue: (b, v) => ((DatePicker)b).Coerce(((DateTime)v).Date), propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)),
			defaultValueCreator: b => DateTime.Today);
		/// <summary>
		/// This stub does not check MinimumDate and MaximumDate against each other, whereas
		/// Xamarin.Forms rejects a minimum later than the maximum, and the reverse, with
		/// ArgumentException.
		/// </summary>
		public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1),
			propertyChanged: (b, o, n) => ((DatePicker)b).Recoerce());
		public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(DatePicker), new DateTime(2100, 12, 31),
			propertyChanged: (b, o, n) => ((DatePicker)b).Recoerce());
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DatePicker), Color.Default);
		public string Format { get => Get<string>(FormatProperty); set => SetValue(FormatProperty, value); }
		public DateTime Date { get => Get<DateTime>(DateProperty); set => SetValue(DateProperty, value); }
		public DateTime MinimumDate { get => Get<DateTime>(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
		public DateTime MaximumDate { get => Get<DateTime>(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
		public event EventHandler<DateChangedEventArgs> DateSelected;

		DateTime Coerce(DateTime d) => d < MinimumDate.Date ? MinimumDate.Date : d > MaximumDate.Date ? MaximumDate.Date : d;
		void Recoerce() { var d = Date; var c = Coerce(d); if (c != d) Date = c; }
	}

	public class TimePicker : View
	{
		public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(TimePicker), "t");
		/// <summary>
		/// This stub gives no validateValue, so it accepts negative spans and spans of 24 hours or
		/// more, whereas Xamarin.Forms throws ArgumentException for them.
		/// </summary>
		public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePicker), TimeSpan.Zero, BindingMode.TwoWay);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TimePicker), Color.Default);
		public string Format { get => Get<string>(FormatProperty); set => SetValue(FormatProperty, value); }
		public TimeSpan Time { get => Get<TimeSpan>(TimeProperty); set => SetValue(TimeProperty, value); }
		public Color TextColor { get => Get<Color>(TextColorProperty); set => SetValue(TextColorProperty, value); }
	}

	public class ActivityIndicator : View
	{
		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator), Color.Default);
		public bool IsRunning { get => Get<bool>(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
		public Color Color { get => Get<Color>(ColorProperty); set => SetValue(ColorProperty, value); }
	}
}
