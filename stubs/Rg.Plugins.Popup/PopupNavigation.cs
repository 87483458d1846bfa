// Stand-in for Rg.Plugins.Popup (not served here): PopupNavigation, the one popup stack shared by
// the static members and Instance. Work runs on the main thread (marshalled there from worker
// threads); failures come back in the returned Task, as in the library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        /// <summary>The popups shown, bottom to top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        public static Task PushAsync(PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);

        public static Task PopAllAsync(bool animate = true) => Instance.PopAllAsync(animate);

        public static Task RemovePageAsync(PopupPage page, bool animate = true) => Instance.RemovePageAsync(page, animate);
    }

    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        readonly object gate = new object();
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (gate) return stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (gate)
            {
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                stack.Add(page);
            }
            // As on Android: the popup hangs under the MainPage (resources, Application events) and appears.
            page.Parent = (Element)Application.Current?.MainPage ?? Application.Current;
            page.SendAppearing();
        });

        public Task PopAsync(bool animate = true) => OnMainThread(() =>
        {
            PopupPage top;
            lock (gate)
                top = stack.LastOrDefault();
            if (top == null)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            Remove(top);
        });

        public Task PopAllAsync(bool animate = true) => OnMainThread(() =>
        {
            PopupPage[] pages;
            lock (gate)
                pages = stack.ToArray();
            if (pages.Length == 0)
                throw new IndexOutOfRangeException("No Page in PopupStack");
            for (int i = pages.Length - 1; i >= 0; i--)
                Remove(pages[i]);
        });

        public Task RemovePageAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            Remove(page);
        });

        void Remove(PopupPage page)
        {
            lock (gate)
            {
                if (!stack.Remove(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
            }
            page.SendDisappearing();
            page.Parent = null;
        }

        /// <summary>Runs the work on the main thread: at once when already there (or when no
        /// platform is set up yet), else posted to it; the Task ends when the work has run.</summary>
        static Task OnMainThread(Action work)
        {
            bool post;
            try
            {
                post = Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                post = false; // Forms.Init not run: the calling thread is the only UI thread.
            }
            if (!post)
            {
                try
                {
                    work();
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }
            // A worker thread that awaits this goes on on the thread pool, not on the main thread.
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    work();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}
