// Stand-in for Plugin.StoreReview (not served here): a review request is recorded and does
// nothing more, as on a phone offline from the store.
using System.Threading;

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        void RequestReview();
    }
}

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        public static Abstractions.IStoreReview Current { get; } = new StoreReviewImplementation();
    }

    public class StoreReviewImplementation : Abstractions.IStoreReview
    {
        int requests;

        /// <summary>How many times the app asked for the rating dialog.</summary>
        public int Requests => requests;

        public void RequestReview() => Interlocked.Increment(ref requests);
    }
}
