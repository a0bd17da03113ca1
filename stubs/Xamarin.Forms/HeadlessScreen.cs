// Stand-in for the device screen of Xamarin.Forms: page lifecycle, alerts, popups, toasts, OpenUri, and the user-side calls (tap, type, pick, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Forms.Headless
{
	/// <summary>
	/// Plays the device screen of a headless Xamarin.Forms app. Screen tracks the page chain under
	/// MainPage plus overlay pages (popups and modals, last is topmost), and posts
	/// Appearing/Disappearing on a later loop turn when the visible set changes. Alerts, toasts and
	/// opened URIs are kept as plain lists. User-side calls find a view by x:Name, page field,
	/// ClassId, shown text or placeholder, searching overlays before the current page. They check
	/// that the view is visible, and usually that it is enabled, then drain the UiLoop and run the
	/// action on it. Describe renders visible views as text and reports toasts, URIs and loop
	/// errors only once.
	/// </summary>
	public enum AlertKind { Alert, Confirm, ActionSheet }

	// A dialog shown by Page.DisplayAlert / DisplayActionSheet, waiting for Screen.Answer(button).
	public sealed class Alert
	{
		internal readonly TaskCompletionSource<string> Result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
		internal string Cancel;
		public AlertKind Kind { get; internal set; }
		public string Title { get; internal set; }
		public string Message { get; internal set; }
		public IReadOnlyList<string> Buttons { get; internal set; }
		public Page Page { get; internal set; }
		public override string ToString()
			=> "alert: " + (Title ?? "") + (string.IsNullOrEmpty(Message) ? "" : " | " + Message) + "  " + string.Join(" ", Buttons.Select(b => "[" + b + "]"));
	}

	public static class Screen
	{
		public static double ScreenWidth { get; set; } = 360;
		public static double ScreenHeight { get; set; } = 640;

		static UiLoop Loop => UiLoop.Current ?? UiLoop.Install();

		// ---------------- pages on screen and their lifecycle ----------------

		static readonly ObservableCollection<Page> _overlays = CreateOverlays();
		static readonly HashSet<Page> _modal = new HashSet<Page>();
		static List<Page> _visible = new List<Page>();
		static bool _lifecycleScheduled;

		static ObservableCollection<Page> CreateOverlays()
		{
			var c = new ObservableCollection<Page>();
			c.CollectionChanged += (s, e) => ScheduleLifecycle();
			return c;
		}

		// Pages shown on top of the main page (popups of Rg.Plugins.Popup; modal pages). Last = topmost.
		// The popup stand-in adds its PopupPage here on PushPopupAsync and removes it on PopAsync/PopAllPopupAsync.
		public static IList<Page> Overlays => _overlays;

		internal static IEnumerable<Page> ModalPages => _overlays.Where(p => _modal.Contains(p));
		internal static void PushModal(Page page) { _modal.Add(page); _overlays.Add(page); }
		internal static Page PopModal()
		{
			var top = _overlays.LastOrDefault(p => _modal.Contains(p));
			if (top == null) return null;
			_modal.Remove(top); _overlays.Remove(top);
			return top;
		}

		// The page the user looks at: MainPage -> MasterDetailPage (Master when presented, else Detail) -> NavigationPage top -> TabbedPage current.
		public static Page CurrentPage
		{
			get
			{
				Page p = Application.Current?.MainPage;
				while (p?.ShownChild != null) p = p.ShownChild;
				return p;
			}
		}

		// The page chain from MainPage down to CurrentPage.
		public static IReadOnlyList<Page> PageChain
		{
			get
			{
				var list = new List<Page>();
				for (Page p = Application.Current?.MainPage; p != null; p = p.ShownChild) list.Add(p);
				return list;
			}
		}

		internal static NavigationPage CurrentNavigationPage
		{
			get
			{
				Page p = Application.Current?.MainPage;
				while (p != null)
				{
					if (p is NavigationPage np) return np;
					p = p is MasterDetailPage md ? md.Detail : p.ShownChild;
				}
				return null;
			}
		}

		internal static void ScheduleLifecycle()
		{
			if (_lifecycleScheduled) return;
			_lifecycleScheduled = true;
			Dispatch.Post(RefreshLifecycle);
		}

		static List<Page> VisiblePages()
		{
			var acc = new List<Page>();
			void Visit(Page p)
			{
				if (p == null || acc.Contains(p)) return;
				acc.Add(p);
				foreach (var c in p.ShownChildren) Visit(c);
			}
			Visit(Application.Current?.MainPage);
			foreach (var o in _overlays.ToList()) Visit(o);
			return acc;
		}

		static void RefreshLifecycle()
		{
			_lifecycleScheduled = false;
			var now = VisiblePages();
			var gone = _visible.Where(p => !now.Contains(p)).Reverse().ToList();
			_visible = now;
			foreach (var p in gone) p.SendDisappearing();
			foreach (var p in now)
				if (!p.IsAppeared && VisiblePages().Contains(p)) p.SendAppearing();
		}

		// ---------------- application lifecycle ----------------

		public static void Start() => Loop.Run(() => Application.Current.SendStart());
		public static void Sleep() => Loop.Run(() => Application.Current.SendSleep());
		public static void Resume() => Loop.Run(() => Application.Current.SendResume());

		// ---------------- alerts, toasts, opened URIs ----------------

		static readonly List<Alert> _alerts = new List<Alert>();
		public static Alert PendingAlert => _alerts.LastOrDefault();
		public static IReadOnlyList<Alert> PendingAlerts => _alerts.ToList();
		public static event Action<Alert> AlertShown;

		/// <summary>
		/// No dialog is drawn. The alert waits in PendingAlerts until Answer or Back completes its
		/// task with a button text, where Xamarin.Forms has the platform dialog complete it when
		/// the user taps.
		/// </summary>
		internal static Task<string> ShowAlert(Page page, AlertKind kind, string title, string message, string accept, string cancel, string destruction, string[] buttons)
		{
			var list = new List<string>();
			if (kind == AlertKind.ActionSheet)
			{
				if (destruction != null) list.Add(destruction);
				if (buttons != null) list.AddRange(buttons.Where(b => b != null));
				if (cancel != null) list.Add(cancel);
			}
			else
			{
				if (accept != null) list.Add(accept);
				if (cancel != null) list.Add(cancel);
			}
			var alert = new Alert { Kind = kind, Title = title, Message = message, Buttons = list, Page = page, Cancel = cancel };
			_alerts.Add(alert);
			AlertShown?.Invoke(alert);
			return alert.Result.Task;
		}

		// Answers the topmost alert by its button text (case-insensitive).
		public static void Answer(string button)
		{
			var alert = PendingAlert ?? throw new InvalidOperationException("No alert is shown.");
			var match = alert.Buttons.FirstOrDefault(b => string.Equals(b.Trim(), button?.Trim(), StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException("The alert has no button \"" + button + "\"; buttons: " + string.Join(", ", alert.Buttons));
			Loop.Run(() => Close(alert, match));
		}

		static void Close(Alert alert, string result)
		{
			_alerts.Remove(alert);
			alert.Result.TrySetResult(result);
		}

		static readonly List<string> _toasts = new List<string>();
		static int _toastsShown;
		public static IReadOnlyList<string> Toasts => _toasts.ToList();

		// Called by the app's toast helper (HRMS.Controls.HelperToast): shown once by Describe().
		public static void Toast(string message) => _toasts.Add(message);

		static readonly List<Uri> _uris = new List<Uri>();
		static int _urisShown;
		public static IReadOnlyList<Uri> OpenedUris => _uris.ToList();

		// Device.OpenUri ends here; the host may also hook UriOpened.
		public static event Action<Uri> UriOpened;
		/// <summary>
		/// Nothing is launched here: the Uri is only recorded for OpenedUris and passed to
		/// UriOpened handlers. Xamarin.Forms' Device.OpenUri hands a Uri to the platform to open.
		/// </summary>
		internal static void OpenUri(Uri uri) { _uris.Add(uri); UriOpened?.Invoke(uri); }

		// ---------------- finding views ----------------

		internal sealed class Hit
		{
			public Element Element;
			public bool Visible;
			public ListView List;
			public ListView.Row Row;
			public Page Page;
		}

		static IEnumerable<Page> SearchRoots()
		{
			for (int i = _overlays.Count - 1; i >= 0; i--) yield return _overlays[i];
			var cur = CurrentPage;
			if (cur != null) yield return cur;
		}

		static IEnumerable<Hit> Walk(Element e, bool visible, Page page, ListView list, ListView.Row row)
		{
			if (e is VisualElement ve && !ve.IsVisible) visible = false;
			yield return new Hit { Element = e, Visible = visible, Page = page, List = list, Row = row };
			if (e is ListView lv)
			{
				foreach (var r in lv.Rows.ToList())
					if (r.Cell != null)
						foreach (var h in Walk(r.Cell, visible, page, lv, r)) yield return h;
				yield break;
			}
			foreach (var c in e.LogicalChildren.ToList())
			{
				if (c is Page || c is GestureRecognizer || c is ToolbarItem) continue;
				foreach (var h in Walk(c, visible, page, list, row)) yield return h;
			}
		}

		static IEnumerable<Hit> ScreenHits()
		{
			foreach (var root in SearchRoots())
				foreach (var h in Walk(root, true, root, null, null)) yield return h;
		}

		static IEnumerable<ToolbarItem> ToolbarItems()
		{
			foreach (var o in _overlays.Reverse()) foreach (var t in o.ToolbarItems) yield return t;
			foreach (var p in PageChain.Reverse()) foreach (var t in p.ToolbarItems) yield return t;
		}

		static string NameOf(Element e) => Xaml.XamlLoader.NameOf(e);

		// Finds a view on the current screen (popups first) by x:Name, else by ClassId, else by the text it shows.
		public static Element FindView(string target) => Find(target)?.Element;
		public static T FindView<T>(string target) where T : Element => (T)FindView(target);

		internal static Hit Find(string target)
		{
			if (string.IsNullOrEmpty(target)) return null;
			// "LIST[INDEX].NAME": the view named NAME (x:Name, ClassId or placeholder) in the index-th item row of a list.
			var rowRef = System.Text.RegularExpressions.Regex.Match(target, @"^(.+)\[(\d+)\]\.(.+)$");
			if (rowRef.Success && Find(rowRef.Groups[1].Value) is Hit lh && lh.Element is ListView rl)
			{
				var row = rl.ItemRows.ElementAtOrDefault(int.Parse(rowRef.Groups[2].Value));
				string sub = rowRef.Groups[3].Value;
				return row?.Cell == null ? null : Walk(row.Cell, lh.Visible, lh.Page, rl, row)
					.FirstOrDefault(h => NameOf(h.Element) == sub || h.Element.ClassId == sub || (h.Element is InputView iv && iv.Placeholder == sub));
			}
			var hits = ScreenHits().ToList();
			Hit Pick(IEnumerable<Hit> c) { var l = c.ToList(); return l.FirstOrDefault(h => h.Visible) ?? l.FirstOrDefault(); }
			var found = Pick(hits.Where(h => NameOf(h.Element) == target));
			if (found != null) return found;
			foreach (var root in SearchRoots().Concat(PageChain.Reverse()))
			{
				var f = root.GetType().GetField(target, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null && f.GetValue(root) is Element fe)
				{
					var h = hits.FirstOrDefault(x => x.Element == fe);
					return h ?? new Hit { Element = fe, Visible = false, Page = root };
				}
			}
			var tb = ToolbarItems().FirstOrDefault(t => NameOf(t) == target);
			if (tb != null) return new Hit { Element = tb, Visible = true };
			string norm = target.Trim();
			bool Eq(string s) => s != null && string.Equals(s.Trim(), norm, StringComparison.OrdinalIgnoreCase);
			found = Pick(hits.Where(h => h.Element.ClassId == target));
			if (found != null)
			{
				// A container whose ClassId repeats the text of a view inside it: the user taps that view.
				var inner = hits.FirstOrDefault(h => h.Visible && h.Element != found.Element && !(h.Element is Span) && Eq(Text(h.Element)) && IsWithin(h.Element, found.Element));
				return inner ?? found;
			}
			found = Pick(hits.Where(h => !(h.Element is Span) && Eq(Text(h.Element))));
			if (found != null) return found;
			tb = ToolbarItems().FirstOrDefault(t => Eq(t.Text) || Eq(t.Icon?.File));
			if (tb != null) return new Hit { Element = tb, Visible = true };
			found = Pick(hits.Where(h => (h.Element is InputView iv && Eq(iv.Placeholder)) || (h.Element is Picker pk && Eq(pk.Title))));
			if (found != null) return found;
			var contains = hits.Where(h => h.Visible && !(h.Element is Span) && Text(h.Element)?.IndexOf(norm, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
			return contains.Count == 1 ? contains[0] : null;
		}

		static bool IsWithin(Element e, Element ancestor)
		{
			for (var x = e.Parent; x != null; x = x.Parent) if (x == ancestor) return true;
			return false;
		}

		static Hit Require(string target)
		{
			var h = Find(target) ?? throw new ArgumentException("No view \"" + target + "\" on the screen " + Title() + ".");
			if (!h.Visible) throw new InvalidOperationException("\"" + target + "\" is not visible.");
			return h;
		}

		static void RequireEnabled(Element e, string target)
		{
			for (var x = e; x != null && !(x is Page); x = x.Parent)
				if (x is VisualElement v && !v.IsEnabled) throw new InvalidOperationException("\"" + target + "\" is disabled.");
		}

		// The text a view shows (Label incl. FormattedText, Button, Entry/Editor, TextCell, Picker selection, ...).
		internal static string Text(Element e)
		{
			switch (e)
			{
				case Label l: return l.FormattedText != null ? l.FormattedText.ToString() : l.Text;
				case Span s: return s.Text;
				case Button b: return b.Text;
				case InputView iv: return iv.Text;
				case TextCell tc: return tc.Detail == null ? tc.Text : tc.Text + " | " + tc.Detail;
				case Picker p: return p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : null;
				case DatePicker d: return d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case TimePicker t: return t.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
				case MenuItem m: return m.Text;
			}
			var p2 = e.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
			return p2 != null && p2.PropertyType == typeof(string) && p2.GetIndexParameters().Length == 0 ? (string)p2.GetValue(e) : null;
		}

		// Text of a shown view by name/ClassId/text (for tests).
		public static string TextOf(string target) => Find(target) is Hit h ? Text(h.Element) : throw new ArgumentException("No view \"" + target + "\".");

		// ---------------- user-side calls ----------------

		static void Do(Action action)
		{
			Loop.RunUntilIdle();
			Loop.Run(action);
		}

		// Types text into an Entry/Editor (or any view with a settable Text): focus, set Text (TextChanged fires), unfocus.
		public static void Type(string target, string text)
		{
			var h = Require(target);
			RequireEnabled(h.Element, target);
			var e = h.Element;
			var prop = e is InputView ? null : e.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance);
			if (!(e is InputView) && (prop == null || !prop.CanWrite || prop.PropertyType != typeof(string)))
				throw new InvalidOperationException("\"" + target + "\" is a " + e.GetType().Name + ", text cannot be typed into it.");
			Do(() =>
			{
				(e as VisualElement)?.Focus();
				if (e is InputView iv) iv.Text = text; else prop.SetValue(e, text);
				(e as VisualElement)?.Unfocus();
			});
		}

		// The user presses the keyboard's Done/Enter key in an Entry/Editor: Completed fires.
		public static void Complete(string target)
		{
			var h = Require(target);
			if (!(h.Element is InputView iv)) throw new InvalidOperationException("\"" + target + "\" is not an Entry/Editor.");
			Do(() => iv.SendCompleted());
		}

		// Taps a Button, a ToolbarItem, a view with a TapGestureRecognizer (or inside one), or a ListView row.
		public static void Tap(string target)
		{
			var h = Require(target);
			var e = h.Element;
			if (e is MenuItem mi) { Do(() => mi.SendClicked()); return; }
			RequireEnabled(e, target);
			if (e is Button b) { Do(() => { b.SendPressed(); b.SendReleased(); b.SendClicked(); }); return; }
			if (e is Span span)
			{
				var sg = span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
				if (sg != null) { Do(() => sg.SendTapped(null)); return; }
			}
			for (var x = e; x != null && !(x is Page); x = x.Parent)
			{
				if (x is View v)
				{
					var taps = v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
					if (taps.Count > 0) { Do(() => { foreach (var t in taps) t.SendTapped(v); }); return; }
				}
				if (x is Cell) break;
			}
			if (h.List != null && h.Row != null && !h.Row.IsHeader) { var list = h.List; var row = h.Row; Do(() => list.TapRow(row)); return; }
			if (e is ListView) throw new InvalidOperationException("\"" + target + "\" is a list: use TapItem(list, index).");
			if (ToggleProperty(e) != null) { Toggle(target); return; }
			throw new InvalidOperationException("\"" + target + "\" (" + e.GetType().Name + ") does not react to a tap.");
		}

		// Picks the item at index in a Picker (focus, select, unfocus; SelectedIndexChanged fires).
		public static void Pick(string target, int index)
		{
			var h = Require(target);
			RequireEnabled(h.Element, target);
			if (!(h.Element is Picker p)) throw new InvalidOperationException("\"" + target + "\" is not a Picker.");
			if (index < 0 || index >= p.Items.Count) throw new ArgumentOutOfRangeException(nameof(index), "\"" + target + "\" has " + p.Items.Count + " items.");
			Do(() => { p.Focus(); p.SelectedIndex = index; p.Unfocus(); });
		}

		// Picks the item with this text in a Picker.
		public static void Pick(string target, string item)
		{
			var h = Require(target);
			if (!(h.Element is Picker p)) throw new InvalidOperationException("\"" + target + "\" is not a Picker.");
			int i = p.Items.ToList().FindIndex(x => string.Equals(x?.Trim(), item?.Trim(), StringComparison.OrdinalIgnoreCase));
			if (i < 0) throw new ArgumentException("\"" + target + "\" has no item \"" + item + "\".");
			Pick(target, i);
		}

		// Sets a DatePicker's date as its dialog would (within MinimumDate..MaximumDate; DateSelected fires on change).
		public static void SetDate(string target, DateTime date)
		{
			var h = Require(target);
			RequireEnabled(h.Element, target);
			if (!(h.Element is DatePicker d)) throw new InvalidOperationException("\"" + target + "\" is not a DatePicker.");
			if (date.Date < d.MinimumDate.Date || date.Date > d.MaximumDate.Date)
				throw new ArgumentOutOfRangeException(nameof(date), "\"" + target + "\" allows " + d.MinimumDate.ToString("yyyy-MM-dd") + " .. " + d.MaximumDate.ToString("yyyy-MM-dd") + ".");
			Do(() => { d.Focus(); d.Date = date.Date; d.Unfocus(); });
		}

		public static void SetTime(string target, TimeSpan time)
		{
			var h = Require(target);
			RequireEnabled(h.Element, target);
			if (!(h.Element is TimePicker t)) throw new InvalidOperationException("\"" + target + "\" is not a TimePicker.");
			Do(() => { t.Focus(); t.Time = time; t.Unfocus(); });
		}

		// Taps the index-th item row (group headers not counted) of a ListView: ItemSelected, then ItemTapped.
		public static void TapItem(string listTarget, int index)
		{
			var h = Require(listTarget);
			RequireEnabled(h.Element, listTarget);
			if (!(h.Element is ListView lv)) throw new InvalidOperationException("\"" + listTarget + "\" is not a ListView.");
			var rows = lv.ItemRows.ToList();
			if (index < 0 || index >= rows.Count) throw new ArgumentOutOfRangeException(nameof(index), "\"" + listTarget + "\" has " + rows.Count + " rows.");
			var row = rows[index];
			Do(() => lv.TapRow(row));
		}

		// Pull-to-refresh on a ListView.
		public static void Pull(string listTarget)
		{
			var h = Require(listTarget);
			if (!(h.Element is ListView lv)) throw new InvalidOperationException("\"" + listTarget + "\" is not a ListView.");
			if (!lv.IsPullToRefreshEnabled) throw new InvalidOperationException("\"" + listTarget + "\" has no pull-to-refresh.");
			Do(() => { lv.IsRefreshing = true; lv.SendRefreshing(); });
		}

		// Scrolls a ListView to its end: every row not yet shown appears (ItemAppearing fires; "load more" lists fetch the next page).
		public static void ScrollToEnd(string listTarget)
		{
			var h = Require(listTarget);
			if (!(h.Element is ListView lv)) throw new InvalidOperationException("\"" + listTarget + "\" is not a ListView.");
			Do(() => { var last = lv.ItemRows.LastOrDefault(); if (last != null) lv.Reveal(last.Item); });
		}

		static PropertyInfo ToggleProperty(Element e)
		{
			foreach (var n in new[] { "IsToggled", "IsChecked" })
			{
				var p = e.GetType().GetProperty(n, BindingFlags.Public | BindingFlags.Instance);
				if (p != null && p.CanWrite && (p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?))) return p;
			}
			return null;
		}

		// Flips IsToggled / IsChecked of a switch- or checkbox-like view (app custom controls included).
		public static void Toggle(string target)
		{
			var h = Require(target);
			RequireEnabled(h.Element, target);
			var p = ToggleProperty(h.Element) ?? throw new InvalidOperationException("\"" + target + "\" has no IsToggled/IsChecked.");
			Do(() => p.SetValue(h.Element, !((bool?)p.GetValue(h.Element) ?? false)));
		}

		// The hardware back button: closes an alert (as Cancel), else the top popup's/page's OnBackButtonPressed, else pops.
		public static bool Back()
		{
			bool handled = false;
			var alert = PendingAlert;
			if (alert != null)
			{
				Loop.Run(() => Close(alert, alert.Cancel));
				return true;
			}
			Do(() =>
			{
				var top = _overlays.LastOrDefault();
				if (top != null)
				{
					handled = top.SendBackButtonPressed();
					if (!handled) { _modal.Remove(top); _overlays.Remove(top); handled = true; }
					return;
				}
				var main = Application.Current?.MainPage;
				handled = main != null && main.SendBackButtonPressed();
			});
			return handled;
		}

		// Opens/closes the side menu (MasterDetailPage.IsPresented).
		public static void Menu()
		{
			var md = PageChain.OfType<MasterDetailPage>().FirstOrDefault() ?? throw new InvalidOperationException("The screen has no side menu.");
			Do(() => md.IsPresented = !md.IsPresented);
		}

		// ---------------- describing the screen ----------------

		static string Title()
		{
			var cur = CurrentPage;
			return cur == null ? "(none)" : cur.GetType().Name + (string.IsNullOrEmpty(cur.Title) ? "" : " \"" + cur.Title + "\"");
		}

		static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n").Replace("\r", "") + "\"";

		// A text rendering of what the user sees: page chain and title, named or text-showing views, list rows,
		// toolbar items, popups, the pending alert; toasts, opened URIs and app errors since the last call.
		public static string Describe()
		{
			var sb = new StringBuilder();
			var chain = PageChain;
			sb.Append("screen: ").AppendLine(chain.Count == 0 ? "(no MainPage)" : string.Join(" > ", chain.Select(p => p.GetType().Name + (string.IsNullOrEmpty(p.Title) ? "" : " \"" + p.Title + "\""))));
			var cur = CurrentPage;
			if (cur != null) DescribePage(sb, cur, "  ");
			var tbs = PageChain.SelectMany(p => p.ToolbarItems).ToList();
			if (tbs.Count > 0) sb.Append("  toolbar: ").AppendLine(string.Join(" ", tbs.Select(t => "[" + (!string.IsNullOrEmpty(t.Text) ? t.Text : t.Icon?.File ?? NameOf(t)) + "]")));
			foreach (var o in _overlays)
			{
				sb.Append("popup: ").Append(o.GetType().Name).AppendLine(string.IsNullOrEmpty(o.Title) ? "" : " \"" + o.Title + "\"");
				DescribePage(sb, o, "  ");
			}
			foreach (var a in _alerts) sb.AppendLine(a.ToString());
			for (; _toastsShown < _toasts.Count; _toastsShown++) sb.Append("toast: ").AppendLine(_toasts[_toastsShown]);
			for (; _urisShown < _uris.Count; _urisShown++) sb.Append("opened: ").AppendLine(_uris[_urisShown].ToString());
			var loop = UiLoop.Current;
			if (loop != null)
			{
				foreach (var e in loop.TakeNewErrors()) sb.Append("error: ").Append(e.GetType().Name).Append(": ").AppendLine(e.Message);
				if (loop.TimedOut) sb.AppendLine("busy: the app did not become idle within " + loop.Timeout.TotalSeconds + " s");
			}
			return sb.ToString();
		}

		static void DescribePage(StringBuilder sb, Page page, string indent)
		{
			foreach (var h in Walk(page, true, page, null, null))
			{
				if (!h.Visible || h.Row != null || h.Element is Page) continue;
				var line = Line(h.Element);
				if (line != null) sb.Append(indent).AppendLine(line);
				if (h.Element is ListView lv)
				{
					foreach (var r in lv.Rows.ToList())
					{
						if (r.IsHeader) sb.Append(indent).Append("  == ").AppendLine(RowText(r) ?? r.HeaderText ?? r.Group?.ToString());
						else sb.Append(indent).Append("  [").Append(r.ItemIndex).Append("] ").AppendLine(RowText(r) ?? r.Item?.ToString());
					}
				}
			}
		}

		static string RowText(ListView.Row r)
		{
			if (r.Cell == null) return null;
			var parts = new List<string>();
			foreach (var h in Walk(r.Cell, true, null, null, null))
			{
				if (!h.Visible || h.Element is Span) continue;
				string t = h.Element is ViewCell || h.Element is Layout ? null : Text(h.Element);
				if (h.Element is Element el && ToggleProperty(el) is PropertyInfo tp) t = ((bool?)tp.GetValue(el) == true ? "[x] " : "[ ] ") + t;
				if (!string.IsNullOrWhiteSpace(t)) parts.Add(t.Trim().Replace("\n", " "));
			}
			return parts.Count == 0 ? null : string.Join(" | ", parts);
		}

		static string Line(Element e)
		{
			var name = NameOf(e);
			var type = e.GetType().Name;
			bool tappable = e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
			string disabled = e is VisualElement ve && !ve.IsEnabled ? " (disabled)" : "";
			string Head() => (name != null ? name + " " : "") + "[" + type + "]";
			switch (e)
			{
				case Span _:
					return null;
				case Label l:
				{
					var t = Text(l);
					if (name == null && l.FormattedText != null) name = l.FormattedText.Spans.Select(NameOf).FirstOrDefault(n => n != null);
					if (name == null && string.IsNullOrEmpty(t) && !tappable) return null;
					return Head() + " " + Q(t) + (tappable ? " (tappable)" : "");
				}
				case Button b:
					if (name == null && string.IsNullOrEmpty(b.Text) && b.Image == null) return null;
					return Head() + " " + Q(b.Text) + (string.IsNullOrEmpty(b.Text) && b.Image != null ? " image=" + b.Image.File : "") + disabled;
				case Entry en:
					return Head() + " = " + (en.IsPassword && !string.IsNullOrEmpty(en.Text) ? Q(new string('*', en.Text.Length)) : Q(en.Text))
						+ (string.IsNullOrEmpty(en.Text) && !string.IsNullOrEmpty(en.Placeholder) ? " (placeholder " + Q(en.Placeholder) + ")" : "") + disabled;
				case InputView iv:
					return Head() + " = " + Q(iv.Text) + (string.IsNullOrEmpty(iv.Text) && !string.IsNullOrEmpty(iv.Placeholder) ? " (placeholder " + Q(iv.Placeholder) + ")" : "") + disabled;
				case Picker p:
				{
					var items = p.Items.ToList();
					string list = string.Join(" | ", items.Take(40).Select((x, i) => i + ":" + x)) + (items.Count > 40 ? " | ..." : "");
					return Head() + " = " + (p.SelectedIndex >= 0 ? Q(Text(p)) + " (#" + p.SelectedIndex + ")" : "(none" + (string.IsNullOrEmpty(p.Title) ? "" : ", title " + Q(p.Title)) + ")")
						+ disabled + " items " + items.Count + ": " + list;
				}
				case DatePicker d:
					return Head() + " = " + Text(d) + disabled;
				case TimePicker t:
					return Head() + " = " + Text(t) + disabled;
				case ActivityIndicator a:
					return a.IsRunning ? Head() + " running" : null;
				case ListView lv:
					return Head() + " " + lv.ItemRows.Count() + " rows" + (lv.IsRefreshing ? " (refreshing)" : "") + (lv.IsPullToRefreshEnabled ? " (pull to refresh)" : "");
				case Image img:
					return name != null || tappable ? Head() + " " + (img.Source?.ToString() ?? "(no source)") + (tappable ? " (tappable)" : "") : null;
				case Layout _:
				case ViewCell _:
					return tappable ? Head() + (e.ClassId != null ? " classid=" + Q(e.ClassId) : "") + " (tappable)" : null;
			}
			var tp = ToggleProperty(e);
			var text = Text(e);
			if (tp != null) return Head() + " " + ((bool?)tp.GetValue(e) == true ? "[x]" : "[ ]") + (text != null ? " " + Q(text) : "") + disabled;
			if (name == null && string.IsNullOrEmpty(text) && !tappable) return null;
			if (!(e is View) && name == null) return null;
			return Head() + (text != null ? " " + Q(text) : "") + (tappable ? " (tappable)" : "") + disabled;
		}
	}
}
