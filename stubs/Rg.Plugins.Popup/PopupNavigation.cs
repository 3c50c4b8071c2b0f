// Stand-in for the Rg.Plugins.Popup package: the popup stack. Pushing shows a page over
// everything and sends it appearing; popping or removing takes it off and sends disappearing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly List<PopupPage> stack = new List<PopupPage>();

        /// <summary>The popups shown, the top one last.</summary>
        public static IReadOnlyList<PopupPage> PopupStack => stack;

        /// <summary>Raised when a page is pushed, before it appears, so a platform can take it on.</summary>
        public static event EventHandler<PopupPage> Pushing;

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            if (!stack.Contains(page))
            {
                Pushing?.Invoke(null, page);
                stack.Add(page);
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            return stack.Count == 0 ? Task.CompletedTask : RemovePageAsync(stack[stack.Count - 1], animate);
        }

        public static Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (stack.Remove(page))
                page.SendDisappearing();
            return Task.CompletedTask;
        }

        /// <summary>Forgets every popup, as a new start of the app does.</summary>
        public static void Clear() => stack.Clear();
    }
}
