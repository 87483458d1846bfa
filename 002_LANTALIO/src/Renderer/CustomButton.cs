using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Themed button used on every page and in popups. A tap raises Clicked, which runs OnClick;
    /// OnLongClick is what the pages run for controller button X (the touch long press is wired by
    /// the pages themselves through LayoutFactory.SetLongPress).
    /// </summary>
    public class CustomButton : Button, IGameController
    {
        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        public bool _GCSelected { get; set; }
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect(); else GCOnUnselect();
            }
        }

        /// <summary>
        /// Selectable exactly while visible; the setter ignores assignments.
        /// </summary>
        public bool GCIsSelectable { get => IsVisible; set { } }

        public CustomButton()
        {
            // Subscribed first, so OnClick runs before handlers that callers add to Clicked.
            Clicked += (s, e) => OnClick?.Invoke();
        }

        /// <summary>
        /// Applies the regular size and look after the caller has set text and colours. Values the
        /// caller already set (corner radius, font, padding, height) are kept.
        /// </summary>
        public void Build()
        {
            Apply(40, Controller.Theme.TextSize, 20, new Thickness(15, 0));
        }

        /// <summary>
        /// Same as Build with the small size used for +/- steppers and compact buttons.
        /// </summary>
        public void BuildSmall()
        {
            Apply(25, Controller.Theme.SmallTextSize, 12, new Thickness(5, 0));
        }

        private void Apply(double height, double fontSize, int cornerRadius, Thickness padding)
        {
            if (!IsSet(HeightRequestProperty)) HeightRequest = height;
            if (!IsSet(FontSizeProperty)) FontSize = fontSize;
            if (!IsSet(CornerRadiusProperty)) CornerRadius = cornerRadius;
            if (!IsSet(PaddingProperty)) Padding = padding;
            if (!IsSet(FontAttributesProperty)) FontAttributes = FontAttributes.Bold;
            BorderColor = Controller.Theme.MainTextColor;
            BorderWidth = GCSelected ? 2 : 0;
        }

        public void Enable()
        {
            IsEnabled = true;
            Opacity = 1;
        }

        /// <summary>
        /// Greys the button out and stops taps and button A; hide also takes it off the screen.
        /// </summary>
        public void Disable(bool hide)
        {
            IsEnabled = false;
            Opacity = 0.5;
            if (hide) IsVisible = false;
        }

        /// <summary>
        /// The tappable element itself, for callers that wire OnClick or Clicked on it.
        /// </summary>
        public CustomButton GetButton()
        {
            return this;
        }

        /// <summary>
        /// Same path as a tap: Clicked (and so OnClick) fires only while the button is enabled.
        /// </summary>
        public void GCButtonA()
        {
            SendClicked();
        }

        public void GCOnSelect()
        {
            BorderColor = Controller.Theme.MainTextColor;
            BorderWidth = 2;
        }

        public void GCOnUnselect()
        {
            BorderWidth = 0;
        }
    }
}
