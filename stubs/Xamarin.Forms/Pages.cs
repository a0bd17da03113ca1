// Stand-in for Xamarin.Forms: Application, pages, navigation (a real stack), toolbar items. Alerts go to the headless screen (Xamarin.Forms.Headless).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public interface INavigation
	{
		IReadOnlyList<Page> NavigationStack { get; }
		IReadOnlyList<Page> ModalStack { get; }
		Task PushAsync(Page page);
		Task PushAsync(Page page, bool animated);
		Task<Page> PopAsync();
		Task<Page> PopAsync(bool animated);
		Task PopToRootAsync();
		Task PopToRootAsync(bool animated);
		Task PushModalAsync(Page page);
		Task PushModalAsync(Page page, bool animated);
		Task<Page> PopModalAsync();
		Task<Page> PopModalAsync(bool animated);
		void RemovePage(Page page);
		void InsertPageBefore(Page page, Page before);
	}

	// The Navigation of any element: works on the nearest NavigationPage above it, else the one shown on screen.
	sealed class NavigationProxy : INavigation
	{
		readonly Element _owner;
		public NavigationProxy(Element owner) { _owner = owner; }

		NavigationPage Target
		{
			get
			{
				for (var e = _owner; e != null; e = e.Parent)
					if (e is NavigationPage np) return np;
				return Headless.Screen.CurrentNavigationPage;
			}
		}

		NavigationPage Required => Target ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

		public IReadOnlyList<Page> NavigationStack => (IReadOnlyList<Page>)Target?.Stack.AsReadOnly() ?? Array.Empty<Page>();
		public IReadOnlyList<Page> ModalStack => Headless.Screen.ModalPages.ToList().AsReadOnly();
		public Task PushAsync(Page page) => Required.PushCore(page);
		public Task PushAsync(Page page, bool animated) => Required.PushCore(page);
		public Task<Page> PopAsync() => Target?.PopCore() ?? Task.FromResult<Page>(null);
		public Task<Page> PopAsync(bool animated) => PopAsync();
		public Task PopToRootAsync() { Target?.PopToRootCore(); return Task.CompletedTask; }
		public Task PopToRootAsync(bool animated) => PopToRootAsync();
		public Task PushModalAsync(Page page) { Headless.Screen.PushModal(page); return Task.CompletedTask; }
		public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);
		public Task<Page> PopModalAsync() => Task.FromResult(Headless.Screen.PopModal());
		public Task<Page> PopModalAsync(bool animated) => PopModalAsync();
		public void RemovePage(Page page) => Required.RemoveCore(page);
		public void InsertPageBefore(Page page, Page before) => Required.InsertBeforeCore(page, before);
	}

	public class Page : VisualElement
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FileImageSource), typeof(Page));
		public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(string), typeof(Page));
		public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
		public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
		readonly ElementCollection<ToolbarItem> _toolbarItems;

		public Page() { _toolbarItems = new ElementCollection<ToolbarItem>(this); }

		public string Title { get => Get<string>(TitleProperty); set => SetValue(TitleProperty, value); }
		public FileImageSource Icon { get => Get<FileImageSource>(IconProperty); set => SetValue(IconProperty, value); }
		public string BackgroundImage { get => Get<string>(BackgroundImageProperty); set => SetValue(BackgroundImageProperty, value); }
		public Thickness Padding { get => Get<Thickness>(PaddingProperty); set => SetValue(PaddingProperty, value); }
		public bool IsBusy { get => Get<bool>(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
		public IList<ToolbarItem> ToolbarItems => _toolbarItems;

		public event EventHandler Appearing;
		public event EventHandler Disappearing;

		internal bool IsAppeared { get; private set; }

		public Task DisplayAlert(string title, string message, string cancel)
			=> Headless.Screen.ShowAlert(this, Headless.AlertKind.Alert, title, message, null, cancel, null, null);

		public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
			=> (await Headless.Screen.ShowAlert(this, Headless.AlertKind.Confirm, title, message, accept, cancel, null, null)) == accept;

		public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
			=> Headless.Screen.ShowAlert(this, Headless.AlertKind.ActionSheet, title, null, null, cancel, destruction, buttons);

		protected virtual void OnAppearing() { }
		protected virtual void OnDisappearing() { }
		protected virtual bool OnBackButtonPressed() => false;
		public bool SendBackButtonPressed() => OnBackButtonPressed();

		internal void SendAppearing()
		{
			if (IsAppeared) return;
			IsAppeared = true;
			OnAppearing();
			Appearing?.Invoke(this, EventArgs.Empty);
			Allocate(Headless.Screen.ScreenWidth, Headless.Screen.ScreenHeight);
		}

		internal void SendDisappearing()
		{
			if (!IsAppeared) return;
			IsAppeared = false;
			OnDisappearing();
			Disappearing?.Invoke(this, EventArgs.Empty);
		}

		internal override IEnumerable<Element> LogicalChildren => _toolbarItems;

		// Pages shown together with this one (for Appearing/Disappearing), and the one the user looks at.
		internal virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page>();
		internal virtual Page ShownChild => null;
	}

	public class TemplatedPage : Page { }

	[ContentProperty(nameof(Content))]
	public class ContentPage : TemplatedPage
	{
		public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
			propertyChanged: (b, o, n) => { ((Element)b).Disown((Element)o); ((Element)b).Adopt((Element)n); });
		public View Content { get => Get<View>(ContentProperty); set => SetValue(ContentProperty, value); }
		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Content == null ? Enumerable.Empty<Element>() : new Element[] { Content });
	}

	public class NavigationPage : Page
	{
		public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage));
		public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
		public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
		internal readonly List<Page> Stack = new List<Page>();

		public NavigationPage() { }
		public NavigationPage(Page root) { PushCore(root); }

		public Color BarBackgroundColor { get => Get<Color>(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
		public Color BarTextColor { get => Get<Color>(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
		public Page CurrentPage => Stack.Count == 0 ? null : Stack[Stack.Count - 1];
		public Page RootPage => Stack.Count == 0 ? null : Stack[0];

		public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
		public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
		public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
		public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
		public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
		public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);

		public event EventHandler<NavigationEventArgs> Pushed;
		public event EventHandler<NavigationEventArgs> Popped;

		public Task PushAsync(Page page) => PushCore(page);
		public Task<Page> PopAsync() => PopCore();

		internal Task PushCore(Page page)
		{
			if (page == null) throw new ArgumentNullException(nameof(page));
			if (Stack.Contains(page)) throw new InvalidOperationException("Page must not already have a parent.");
			Stack.Add(page);
			Adopt(page);
			OnPropertyChanged(nameof(CurrentPage));
			Pushed?.Invoke(this, new NavigationEventArgs(page));
			Headless.Screen.ScheduleLifecycle();
			return Task.CompletedTask;
		}

		internal Task<Page> PopCore()
		{
			if (Stack.Count <= 1) return Task.FromResult<Page>(null);
			var page = Stack[Stack.Count - 1];
			Stack.RemoveAt(Stack.Count - 1);
			Disown(page);
			OnPropertyChanged(nameof(CurrentPage));
			Popped?.Invoke(this, new NavigationEventArgs(page));
			Headless.Screen.ScheduleLifecycle();
			return Task.FromResult(page);
		}

		internal void PopToRootCore()
		{
			while (Stack.Count > 1) PopCore();
		}

		internal void RemoveCore(Page page)
		{
			// When the page is both the current page and the root, PopCore leaves it in place and
			// nothing is thrown, whereas Xamarin.Forms throws InvalidOperationException in that
			// case.
			if (page == CurrentPage) { PopCore(); return; }
			if (Stack.Remove(page)) Disown(page);
		}

		internal void InsertBeforeCore(Page page, Page before)
		{
			int i = Stack.IndexOf(before);
			if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
			Stack.Insert(i, page);
			Adopt(page);
		}

		protected override bool OnBackButtonPressed()
		{
			if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
			if (Stack.Count > 1) { PopCore(); return true; }
			return base.OnBackButtonPressed();
		}

		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Stack);
		internal override IEnumerable<Page> ShownChildren => CurrentPage == null ? Enumerable.Empty<Page>() : new[] { CurrentPage };
		internal override Page ShownChild => CurrentPage;
	}

	public class NavigationEventArgs : EventArgs
	{
		public NavigationEventArgs(Page page) { Page = page; }
		public Page Page { get; }
	}

	public class MasterDetailPage : Page
	{
		public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(MasterDetailPage), false, BindingMode.TwoWay,
			propertyChanged: (b, o, n) => ((MasterDetailPage)b).OnIsPresentedChanged());
		public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(MasterDetailPage), true);
		public static readonly BindableProperty MasterBehaviorProperty = BindableProperty.Create(nameof(MasterBehavior), typeof(MasterBehavior), typeof(MasterDetailPage), MasterBehavior.Default);
		Page _master, _detail;

		public Page Master
		{
			get => _master;
			// Null is accepted here at any time and the previous page is simply released.
			// Xamarin.Forms throws ArgumentNullException when Master or Detail is set to null
			// after it already holds a page.
			set { Disown(_master); _master = value; Adopt(value); OnPropertyChanged(); Headless.Screen.ScheduleLifecycle(); }
		}

		public Page Detail
		{
			get => _detail;
			set { Disown(_detail); _detail = value; Adopt(value); OnPropertyChanged(); Headless.Screen.ScheduleLifecycle(); }
		}

		public bool IsPresented { get => Get<bool>(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
		public bool IsGestureEnabled { get => Get<bool>(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
		public MasterBehavior MasterBehavior { get => Get<MasterBehavior>(MasterBehaviorProperty); set => SetValue(MasterBehaviorProperty, value); }
		public event EventHandler IsPresentedChanged;

		void OnIsPresentedChanged() => IsPresentedChanged?.Invoke(this, EventArgs.Empty);

		protected override bool OnBackButtonPressed()
		{
			if (IsPresented) { IsPresented = false; return true; }
			return Detail != null && Detail.SendBackButtonPressed();
		}

		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new Element[] { _master, _detail }.Where(p => p != null));
		internal override IEnumerable<Page> ShownChildren => new[] { _master, _detail }.Where(p => p != null);
		internal override Page ShownChild => IsPresented && _master != null ? _master : _detail;
	}

	[ContentProperty(nameof(Children))]
	public abstract class MultiPage<T> : Page where T : Page
	{
		readonly ElementCollection<T> _children;
		T _current;

		protected MultiPage()
		{
			_children = new ElementCollection<T>(this);
			_children.CollectionChanged += (s, e) =>
			{
				if (_current == null && _children.Count > 0) CurrentPage = _children[0];
				else if (_current != null && !_children.Contains(_current)) CurrentPage = _children.FirstOrDefault();
			};
		}

		public IList<T> Children => _children;
		public T CurrentPage
		{
			get => _current;
			set
			{
				if (_current == value) return;
				_current = value;
				OnPropertyChanged();
				CurrentPageChanged?.Invoke(this, EventArgs.Empty);
				Headless.Screen.ScheduleLifecycle();
			}
		}
		public event EventHandler CurrentPageChanged;

		protected override bool OnBackButtonPressed() => CurrentPage != null && CurrentPage.SendBackButtonPressed();
		internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_children);
		internal override IEnumerable<Page> ShownChildren => _current == null ? Enumerable.Empty<Page>() : new Page[] { _current };
		internal override Page ShownChild => _current;
	}

	public class TabbedPage : MultiPage<Page>
	{
		public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
		public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
		public Color BarBackgroundColor { get => Get<Color>(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
		public Color BarTextColor { get => Get<Color>(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
	}

	public class Application : Element
	{
		static Application _current;
		Page _mainPage;
		ResourceDictionary _resources;
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Application() { _current = this; }

		public static Application Current { get => _current; set => _current = value; }

		public Page MainPage
		{
			get => _mainPage;
			set
			{
				if (value == null) throw new ArgumentNullException(nameof(value));
				if (_mainPage == value) return;
				Disown(_mainPage);
				_mainPage = value;
				Adopt(value);
				OnPropertyChanged();
				Headless.Screen.ScheduleLifecycle();
			}
		}

		public IDictionary<string, object> Properties => _properties;
		public ResourceDictionary Resources { get => _resources ?? (_resources = new ResourceDictionary()); set => _resources = value; }
		internal bool HasResources => _resources != null;

		/// <summary>
		/// Nothing is persisted here, so Properties live only in memory for the life of this
		/// object. Xamarin.Forms serializes them to the app's storage.
		/// </summary>
		public Task SavePropertiesAsync() => Task.CompletedTask;
		protected virtual void OnStart() { }
		protected virtual void OnSleep() { }
		protected virtual void OnResume() { }
		internal void SendStart() => OnStart();
		internal void SendSleep() => OnSleep();
		internal void SendResume() => OnResume();

		internal override IEnumerable<Element> LogicalChildren => _mainPage == null ? Enumerable.Empty<Element>() : new Element[] { _mainPage };
	}

	public class BaseMenuItem : Element { }

	public class MenuItem : BaseMenuItem
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
		public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FileImageSource), typeof(MenuItem));
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem));
		public static readonly BindableProperty IsDestructiveProperty = BindableProperty.Create(nameof(IsDestructive), typeof(bool), typeof(MenuItem), false);
		public string Text { get => Get<string>(TextProperty); set => SetValue(TextProperty, value); }
		public FileImageSource Icon { get => Get<FileImageSource>(IconProperty); set => SetValue(IconProperty, value); }
		public ICommand Command { get => Get<ICommand>(CommandProperty); set => SetValue(CommandProperty, value); }
		public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
		public bool IsDestructive { get => Get<bool>(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
		public event EventHandler Clicked;

		internal void SendClicked()
		{
			var cmd = Command;
			if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
			Clicked?.Invoke(this, EventArgs.Empty);
		}
	}

	public class ToolbarItem : MenuItem
	{
		public ToolbarItem() { }
		public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
		{
			Text = name;
			if (!string.IsNullOrEmpty(icon)) Icon = icon;
			if (activated != null) Clicked += (s, e) => activated();
			Order = order;
			Priority = priority;
		}
		public ToolbarItemOrder Order { get; set; }
		public int Priority { get; set; }
		public string Name { get => Text; set => Text = value; }
	}
}
