using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Small animation helpers for views.
    /// </summary>
    public static class Animate
    {
        /// <summary>
        /// Grows (or shrinks) view's height from from to to, over length milliseconds with a frame
        /// every rate milliseconds.
        /// </summary>
        public static void Expand(VisualElement view, int from, int to, uint length, uint rate, Easing easing)
        {
            new Animation(h => view.HeightRequest = h, from, to, easing).Commit(view, "Expand", rate, length);
        }
    }
}
