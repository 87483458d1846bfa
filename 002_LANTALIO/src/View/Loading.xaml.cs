using System;
using LANTALIO.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Page shown while a career loads or a season turns. The action it was given (the page to go
    /// to next) runs once, after the page has appeared.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loading : ContentPage
    {
        private Action Then { get; set; }

        public Loading() : this(null)
        {
        }

        public Loading(Action then)
        {
            InitializeComponent();

            Then = then;

            layout.BackgroundColor = Controller.Theme.ContentColor;
            indicator.Color = Controller.Theme.HLMRed;
            label.TextColor = Controller.Theme.MainTextColor;
        }

        /// <summary>
        /// The action is posted to the main thread, so it runs after the push that showed this page
        /// has finished.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var then = Then;
            Then = null;
            if (then != null)
            {
                Device.BeginInvokeOnMainThread(then);
            }
        }
    }
}
