// Stand-in for Xamarin.Forms: Element, NavigableElement, VisualElement, View and the gesture recognizers (values held, events fired, no drawing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
	/// <summary>
	/// Holds the headless element tree. Element keeps a Parent link and passes its binding context
	/// to its logical children, and ElementCollection re-parents items as they come and go. Views
	/// keep their values in bindable properties, with no measuring or drawing, and Allocate alone
	/// changes their size.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ContentPropertyAttribute : Attribute
	{
		public ContentPropertyAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	public class Element : BindableObject
	{
		Element _parent;
		public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));

		public string ClassId { get => Get<string>(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
		public string StyleId { get; set; }
		public string AutomationId { get; set; }
		public Guid Id { get; } = Guid.NewGuid();

		public Element Parent
		{
			get => _parent;
			set
			{
				if (_parent == value) return;
				OnPropertyChanging(nameof(Parent));
				_parent = value;
				if (value != null) SetInheritedBindingContext(value.BindingContext);
				OnParentSet();
				OnPropertyChanged(nameof(Parent));
			}
		}

		protected virtual void OnParentSet() { }

		// Children for binding-context inheritance and for the headless tree walk.
		internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

		internal override void PropagateBindingContext(object context)
		{
			foreach (var c in LogicalChildren.ToList()) c?.SetInheritedBindingContext(context);
		}

		internal void Adopt(Element child)
		{
			if (child == null) return;
			child.Parent = this;
		}

		internal void Disown(Element child)
		{
			if (child != null && child.Parent == this) child.Parent = null;
		}

		public object FindByName(string name) => Xaml.XamlLoader.FindInScopes(this, name);
	}

	// An ObservableCollection that keeps the Parent of its items pointing to the owner.
	internal class ElementCollection<T> : ObservableCollection<T>
	{
		readonly Element _owner;
		public ElementCollection(Element owner) { _owner = owner; }
		protected override void InsertItem(int index, T item) { base.InsertItem(index, item); if (item is Element e) _owner.Adopt(e); }
		protected override void SetItem(int index, T item) { if (this[index] is Element o) _owner.Disown(o); base.SetItem(index, item); if (item is Element e) _owner.Adopt(e); }
		protected override void RemoveItem(int index) { if (this[index] is Element o) _owner.Disown(o); base.RemoveItem(index); }
		protected override void ClearItems() { foreach (var i in this) if (i is Element o) _owner.Disown(o); base.ClearItems(); }
	}

	public class NavigableElement : Element
	{
		INavigation _navigation;
		public INavigation Navigation => _navigation ?? (_navigation = new NavigationProxy(this));
	}

	public interface IAnimatable
	{
		void BatchBegin();
		void BatchCommit();
	}

	public class VisualElement : NavigableElement, IAnimatable
	{
		public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
		public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
		public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
		public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
		public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
		public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
		public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
		public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement), null,
			propertyChanged: (b, o, n) => ((Style)n)?.Apply(b));
		public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);

		public bool IsVisible { get => Get<bool>(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
		public bool IsEnabled { get => Get<bool>(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
		public Color BackgroundColor { get => Get<Color>(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
		public double WidthRequest { get => Get<double>(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
		public double HeightRequest { get => Get<double>(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
		public double MinimumWidthRequest { get => Get<double>(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
		public double MinimumHeightRequest { get => Get<double>(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
		public double Opacity { get => Get<double>(OpacityProperty); set => SetValue(OpacityProperty, value); }
		public bool InputTransparent { get => Get<bool>(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
		public double Rotation { get => Get<double>(RotationProperty); set => SetValue(RotationProperty, value); }
		public double Scale { get => Get<double>(ScaleProperty); set => SetValue(ScaleProperty, value); }
		public double TranslationX { get => Get<double>(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
		public double TranslationY { get => Get<double>(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
		public Style Style { get => Get<Style>(StyleProperty); set => SetValue(StyleProperty, value); }
		public bool IsFocused => Get<bool>(IsFocusedProperty);

		ResourceDictionary _resources;
		public ResourceDictionary Resources { get => _resources ?? (_resources = new ResourceDictionary()); set => _resources = value; }
		internal bool HasResources => _resources != null;

		// No layout happens; the size is what was requested (or the phone's screen for pages).
		public double X { get; private set; }
		public double Y { get; private set; }
		public double Width { get; private set; } = -1;
		public double Height { get; private set; } = -1;

		public event EventHandler<FocusEventArgs> Focused;
		public event EventHandler<FocusEventArgs> Unfocused;
		public event EventHandler SizeChanged;

		public bool Focus()
		{
			if (IsFocused) return true;
			// Focus is granted at once here: IsFocused is set, Focused is raised and true is
			// returned. Xamarin.Forms' VisualElement.Focus instead asks the platform renderer
			// through FocusChangeRequested and returns false when none answers.
			SetValue(IsFocusedProperty, true);
			Focused?.Invoke(this, new FocusEventArgs(this, true));
			return true;
		}

		public void Unfocus()
		{
			if (!IsFocused) return;
			SetValue(IsFocusedProperty, false);
			Unfocused?.Invoke(this, new FocusEventArgs(this, false));
		}

		internal void Allocate(double width, double height)
		{
			if (Width == width && Height == height) return;
			Width = width; Height = height;
			OnSizeAllocated(width, height);
			SizeChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnSizeAllocated(double width, double height) { }
		protected virtual void OnChildAdded(Element child) { }
		public void BatchBegin() { }
		public void BatchCommit() { }
	}

	public interface IGestureRecognizer { }
	public class GestureRecognizer : Element, IGestureRecognizer { }

	public sealed class TapGestureRecognizer : GestureRecognizer
	{
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));
		public static readonly BindableProperty NumberOfTapsRequiredProperty = BindableProperty.Create(nameof(NumberOfTapsRequired), typeof(int), typeof(TapGestureRecognizer), 1);
		public TapGestureRecognizer() { }
		public TapGestureRecognizer(Action<View> tappedCallback) { Tapped += (s, e) => tappedCallback((View)s); }
		public ICommand Command { get => Get<ICommand>(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public int NumberOfTapsRequired { get => Get<int>(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
		public event EventHandler Tapped;

		// As Xamarin.Forms does: the sender of Tapped is the view carrying the recognizer.
		internal void SendTapped(View sender)
		{
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
			Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
		}
	}

	public class View : VisualElement
	{
		public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
		public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
		readonly ElementCollection<IGestureRecognizer> _gestures;

		protected View() { _gestures = new ElementCollection<IGestureRecognizer>(this); }

		public IList<IGestureRecognizer> GestureRecognizers => _gestures;
		public LayoutOptions HorizontalOptions { get => Get<LayoutOptions>(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
		public LayoutOptions VerticalOptions { get => Get<LayoutOptions>(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
		public Thickness Margin { get => Get<Thickness>(MarginProperty); set => SetValue(MarginProperty, value); }

		internal override IEnumerable<Element> LogicalChildren => _gestures.OfType<Element>();
	}

	public class Easing
	{
		readonly Func<double, double> _f;
		public Easing(Func<double, double> easingFunc) { _f = easingFunc; }
		public double Ease(double v) => _f(v);
		public static readonly Easing Linear = new Easing(x => x);
		/// <summary>
		/// Every predefined curve from here down is the identity x =&gt; x, like Linear.
		/// Xamarin.Forms gives SinIn, CubicOut, BounceIn, SpringOut and the others their own
		/// shapes.
		/// </summary>
		public static readonly Easing SinIn = new Easing(x => x);
		public static readonly Easing SinOut = new Easing(x => x);
		public static readonly Easing SinInOut = new Easing(x => x);
		public static readonly Easing CubicIn = new Easing(x => x);
		public static readonly Easing CubicOut = new Easing(x => x);
		public static readonly Easing CubicInOut = new Easing(x => x);
		public static readonly Easing BounceIn = new Easing(x => x);
		public static readonly Easing BounceOut = new Easing(x => x);
		public static readonly Easing SpringIn = new Easing(x => x);
		public static readonly Easing SpringOut = new Easing(x => x);
	}

	public static class AnimationExtensions
	{
		// No frames: the animation jumps to its end value and reports completion on the UI loop.
		public static void Animate(this IAnimatable self, string name, Action<double> callback, double start, double end, uint rate = 16, uint length = 250,
			Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
		{
			// The callback gets start at once, and end on the next loop turn before finished(end,
			// false); rate, length, easing and repeat are ignored. Xamarin.Forms steps the
			// callback through eased values every rate milliseconds over length.
			callback?.Invoke(start);
			Headless.Dispatch.Post(() => { callback?.Invoke(end); finished?.Invoke(end, false); });
		}

		/// <summary>
		/// Always false here, since Animate registers nothing under a name. Xamarin.Forms returns
		/// true when it stopped a running animation with that handle.
		/// </summary>
		public static bool AbortAnimation(this IAnimatable self, string handle) => false;
	}

	public class Command : ICommand
	{
		readonly Action<object> _execute;
		readonly Func<object, bool> _canExecute;
		public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
		public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
		public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { _canExecute = canExecute; }
		public Command(Action execute, Func<bool> canExecute) : this(execute) { if (canExecute != null) _canExecute = o => canExecute(); }
		public event EventHandler CanExecuteChanged;
		public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);
		public void Execute(object parameter) => _execute(parameter);
		public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
	}

	public sealed class Command<T> : Command
	{
		/// <summary>
		/// A parameter that is not a T makes Execute throw here, and null delegates are accepted.
		/// Xamarin.Forms' Command&lt;T&gt; treats such a parameter as not executable and throws
		/// ArgumentNullException for null delegates.
		/// </summary>
		public Command(Action<T> execute) : base(o => execute((T)o)) { }
		public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute == null || canExecute((T)o)) { }
	}
}
