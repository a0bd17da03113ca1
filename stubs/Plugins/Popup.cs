// Stands in for Rg.Plugins.Popup (1.0.x shape): popup pages shown over the current page, as overlays of the
// headless screen (Xamarin.Forms.Headless.Screen.Overlays).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Headless;

namespace Rg.Plugins.Popup.Pages
{
	public class PopupPage : ContentPage
	{
		// Run once the popup is shown.
		protected virtual Task OnAppearingAnimationEnd()
		{
			return Task.CompletedTask;
		}

		// Run before the popup is removed; it is removed when the task ends.
		protected virtual Task OnDisappearingAnimationBegin()
		{
			return Task.CompletedTask;
		}

		// The user tapped outside the popup; true closes it.
		protected virtual bool OnBackgroundClicked()
		{
			return true;
		}

		// Called by the host when the user taps the background around this popup.
		public async Task<bool> SendBackgroundClick()
		{
			bool close = OnBackgroundClicked();
			if (close)
			{
				await PopupNavigation.RemovePageAsync(this, true);
			}
			return close;
		}

		internal Task AppearingAnimationEnd()
		{
			return OnAppearingAnimationEnd();
		}

		internal Task DisappearingAnimationBegin()
		{
			return OnDisappearingAnimationBegin();
		}
	}
}

namespace Rg.Plugins.Popup.Services
{
	// The open popups are the PopupPages among the headless screen's overlays (last = topmost); the screen runs their
	// OnAppearing/Appearing and OnDisappearing/Disappearing, and its Back() closes the top one.
	public static class PopupNavigation
	{
		public static IReadOnlyList<PopupPage> PopupStack
		{
			get { return Screen.Overlays.OfType<PopupPage>().ToList().AsReadOnly(); }
		}

		public static async Task PushAsync(PopupPage page, bool animate = true)
		{
			Screen.Overlays.Add(page);
			await Task.Yield();		// the screen shows it (OnAppearing) first
			await page.AppearingAnimationEnd();
		}

		public static async Task PopAsync(bool animate = true)
		{
			IReadOnlyList<PopupPage> stack = PopupStack;
			if (stack.Count > 0)
			{
				await RemovePageAsync(stack[stack.Count - 1], animate);
			}
		}

		public static async Task PopAllAsync(bool animate = true)
		{
			foreach (PopupPage page in PopupStack.Reverse())
			{
				await RemovePageAsync(page, animate);
			}
		}

		public static async Task RemovePageAsync(PopupPage page, bool animate = true)
		{
			if (!Screen.Overlays.Contains(page))
			{
				return;
			}
			await page.DisappearingAnimationBegin();
			if (Screen.Overlays.Remove(page))
			{
				await Task.Yield();		// the screen hides it (OnDisappearing)
			}
		}
	}
}

namespace Rg.Plugins.Popup.Extensions
{
	// The popup calls on a page's Navigation; every page shares the one popup stack.
	public static class NavigationExtension
	{
		public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
		{
			return PopupNavigation.PushAsync(page, animate);
		}

		public static Task PopAllPopupAsync(this INavigation sender, bool animate = true)
		{
			return PopupNavigation.PopAllAsync(animate);
		}
	}
}
