using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Selectable image (logo choices): a tap and button A run OnClick.
    /// </summary>
    public class CustomImage : Image, IGameController
    {
        private Action onClick;
        /// <summary>
        /// Setting it makes the image tappable; without it a tap reaches the containing view.
        /// </summary>
        public Action OnClick
        {
            get { return onClick; }
            set
            {
                onClick = value;
                if (value != null && !HasTap)
                {
                    HasTap = true;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, e) => OnClick?.Invoke();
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
            OnClick?.Invoke();
        }

        public void GCOnSelect()
        {
            BackgroundColor = Controller.Theme.DrawerSelectedColor;
        }

        public void GCOnUnselect()
        {
            BackgroundColor = Color.Transparent;
        }
    }
}
