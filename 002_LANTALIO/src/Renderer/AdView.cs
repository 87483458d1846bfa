using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// The banner element; the Android head draws it with the ad network's banner and reports
    /// back whether an ad loaded.
    /// </summary>
    public class AdView : Xamarin.Forms.View
    {
        /// <summary>
        /// No ad could be shown: the banner is hidden and the error kept for the settings page.
        /// </summary>
        public void SetInactive(int errorCode, string description)
        {
            Controller.App.AdsActive = false;
            Controller.App.AdsErrorCode = errorCode;
            Controller.App.AdsErrorDescription = description;
            IsVisible = false;
        }

        public void SetActive()
        {
            Controller.App.AdsActive = true;
            IsVisible = true;
        }
    }
}
