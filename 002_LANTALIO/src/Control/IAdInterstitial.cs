/*
 * Contract for showing an interstitial ad; ShowAd's flag defaults to true.
 */
namespace LANTALIO.Control
{
    public interface IAdInterstitial
    {
        void ShowAd(bool show = true);
    }
}
