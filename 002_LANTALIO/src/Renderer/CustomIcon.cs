using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Tappable tinted icon (the settings/filter icon on team headers). The tint follows the colour
    /// of what it sits on, so it stays readable; a tap and button A run Tapped.
    /// </summary>
    public class CustomIcon : IconView, IGameController
    {
        public static readonly BindableProperty IconBackgroundColorProperty = BindableProperty.Create(nameof(IconBackgroundColor), typeof(Color), typeof(CustomIcon), Color.Default,
            propertyChanged: (b, o, n) => ((CustomIcon)b).Foreground = Controller.GetTextColor((Color)n));

        /// <summary>
        /// Colour behind the icon; the icon is tinted white or black to contrast with it.
        /// </summary>
        public Color IconBackgroundColor
        {
            get { return (Color)GetValue(IconBackgroundColorProperty); }
            set { SetValue(IconBackgroundColorProperty, value); }
        }

        private Action tapped;
        /// <summary>
        /// Setting it makes the icon tappable; without it a tap reaches the containing view.
        /// </summary>
        public Action Tapped
        {
            get { return tapped; }
            set
            {
                tapped = value;
                if (value != null && !HasTap)
                {
                    HasTap = true;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => Tapped?.Invoke();
                    GestureRecognizers.Add(tap);
                }
            }
        }

        private bool HasTap { get; set; }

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

        public void GCButtonA()
        {
            Tapped?.Invoke();
        }

        public void GCOnSelect()
        {
            Scale = 1.25;
        }

        public void GCOnUnselect()
        {
            Scale = 1;
        }
    }
}
