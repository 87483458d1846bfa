using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Clickable label (links such as "VIEW MORE", settings sections, list header cells). A tap
    /// and controller button A both run OnClick.
    /// </summary>
    public class CustomLabel : Label, IGameController
    {
        private Action onClick;
        /// <summary>
        /// Setting it makes the label tappable. Labels without it get no tap handler, so a tap on
        /// them still reaches the gesture of the view that contains them.
        /// </summary>
        public Action OnClick
        {
            get { return onClick; }
            set
            {
                onClick = value;
                if (value != null) AddTap();
            }
        }

        private bool HasTap { get; set; }

        /// <summary>
        /// Keeps the label out of controller navigation even while it is visible.
        /// </summary>
        public bool ForceInvisible { get; set; }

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
        /// Selectable while visible and not forced out; the setter ignores assignments.
        /// </summary>
        public bool GCIsSelectable { get => IsVisible && !ForceInvisible; set { } }

        private void AddTap()
        {
            if (HasTap) return;
            HasTap = true;
            var tap = new TapGestureRecognizer();
            // OnClick is public and may be replaced or cleared later, hence the null-conditional call.
            tap.Tapped += (s, e) => OnClick?.Invoke();
            GestureRecognizers.Add(tap);
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }

        /// <summary>
        /// The focus mark is an underline, so the label keeps the colours its page gave it.
        /// </summary>
        public void GCOnSelect()
        {
            TextDecorations = TextDecorations.Underline;
        }

        public void GCOnUnselect()
        {
            TextDecorations = TextDecorations.None;
        }
    }
}
