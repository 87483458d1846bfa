/*
 * Shows Google Mobile Ads on Android. A renderer turns the shared AdView element into a native
 * smart banner, and a dependency-service class keeps one interstitial ad loaded for the shared
 * code. Both report load results through CustomAdListener, which calls SetActive or SetInactive on
 * the banner element. For the interstitial, which passes no element, a failed load calls
 * Controller.DefaultInterstitial instead. The interstitial loads on construction and again after
 * every ShowAd call, so each show uses the ad loaded by the previous call.
 */
using Android.Content;
using Android.Gms.Ads;
using LANTALIO.Renderer;
using System;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using LANTALIO.Control;
using AdView = LANTALIO.Renderer.AdView;

[assembly: ExportRenderer(typeof(AdView), typeof(LANTALIO.Droid.AndroidAdView))]
[assembly: Dependency(typeof(LANTALIO.Droid.AndroidAdViewInterstitial))]
namespace LANTALIO.Droid
{
    public class AndroidAdView : ViewRenderer<AdView, global::Android.Gms.Ads.AdView>
    {
        /// <summary>
        /// Ad unit the banner requests; it is read only when the native view is built in
        /// OnElementChanged.
        /// </summary>
        private string bannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT_ID";

        public AndroidAdView(Context context) : base(context)
        {

        }

        /// <summary>
        /// Picks the height, in device-independent pixels, that the element reserves for the
        /// banner. A screen height up to 400 dp gives 40, up to 720 dp gives 62, and anything
        /// taller gives 102. For example, 1920 px at density 3 is 640 dp, so the result is 62. Any
        /// exception while reading the display metrics falls back to 40.
        /// </summary>
        private int GetSmartBannerDpHeight()
        {
            try
            {
                var dpHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;

                if (dpHeight <= 400)
                {
                    return 40;
                }
                else if (dpHeight <= 720)
                {
                    return 62;
                }
                else
                {
                    return 102;
                }
            } catch (Exception e)
            {
                return 40;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdView> e)
        {
            base.OnElementChanged(e);

            // The native view is built only once; later element changes keep the existing control.
            if (Control == null)
            {
                var adView = new global::Android.Gms.Ads.AdView (this.Context)
                {
                    AdSize = global::Android.Gms.Ads.AdSize.SmartBanner,
                    AdUnitId = bannerId,
                    AdListener = new CustomAdListener(this.Element)
                };

                var requestbuilder = new AdRequest.Builder();

                // Loading the ad, sizing the element and attaching the native view are posted to
                // the main thread and run together there; e.NewElement is read inside the posted
                // action.
                Device.BeginInvokeOnMainThread(() =>
                {
                    adView.LoadAd(requestbuilder.Build());
                    e.NewElement.HeightRequest = GetSmartBannerDpHeight();
                    SetNativeControl(adView);
                });
            }
        }
    }

    class CustomAdListener : global::Android.Gms.Ads.AdListener
    {
        AdView Element { get; set; }

        public CustomAdListener(AdView element)
        {
            Element = element;
        }

        /// <summary>
        /// A null Element means this listener belongs to the interstitial, so a failure goes to the
        /// controller's default interstitial instead of marking a banner inactive. The banner is
        /// given an empty message along with the error code.
        /// </summary>
        public override void OnAdFailedToLoad(int errorCode)
        {
            if (Element != null)
            {
                Element.SetInactive(errorCode, "");
            } else
            {
                Controller.DefaultInterstitial();
            }
            base.OnAdFailedToLoad(errorCode);
        }

        public override void OnAdLoaded()
        {
            Element?.SetActive();
            base.OnAdLoaded();
        }
    }

    public class AndroidAdViewInterstitial : IAdInterstitial
    {
        InterstitialAd interstitial;

        public AndroidAdViewInterstitial()
        {
            Load();
        }

        /// <summary>
        /// Shows the current interstitial only when show is true, then always replaces it with a
        /// newly loaded one, so a call with false only reloads.
        /// </summary>
        public void ShowAd(bool show)
        {
            if (show)
            {
                interstitial?.Show();
            }
            Load();
        }

        /// <summary>
        /// Each call builds a new InterstitialAd on the application context. Its listener has a
        /// null element, so a failed load is routed to Controller.DefaultInterstitial.
        /// </summary>
        private void Load()
        {
            string interstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT_ID";

            interstitial = new InterstitialAd(Plugin.CurrentActivity.CrossCurrentActivity.Current.AppContext);
            interstitial.AdListener = new CustomAdListener(null);
            interstitial.AdUnitId = interstitialId;
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }
    }
}
