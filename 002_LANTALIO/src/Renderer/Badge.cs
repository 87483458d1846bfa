using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Small rounded tag (positions, filters, tabs). A badge made touch-enabled with
    /// SetTouchEnabled toggles Active on each tap; Tapped and the AddTouch actions (ActivePress)
    /// run after it.
    /// </summary>
    public class Badge : Frame, IGameController
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Badge), "",
            propertyChanged: (b, o, n) => ((Badge)b).label.Text = (string)n);

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Badge), Color.Default,
            propertyChanged: (b, o, n) => ((Badge)b).label.TextColor = (Color)n);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Badge), 13.0,
            propertyChanged: (b, o, n) => ((Badge)b).label.FontSize = (double)n);

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public bool Active { get; set; }

        /// <summary>
        /// The actions added with AddTouch; a tap runs them after Tapped.
        /// </summary>
        public Action ActivePress { get; set; }

        /// <summary>
        /// Run when the controller focuses the badge (pages use it to scroll the badge into view).
        /// </summary>
        public Action OnSelectAction { get; set; }

        private Action tapped;
        /// <summary>
        /// Runs on a tap. The touch toggle is always kept first, so pages that assign Tapped (rather
        /// than add to it) still see Active already switched when their action runs.
        /// </summary>
        public Action Tapped
        {
            get { return tapped; }
            set
            {
                var action = Delegate.RemoveAll(value, new Action(Toggle));
                tapped = (Action)Delegate.Combine(new Action(Toggle), action);
                if (action != null) AddTap();
            }
        }

        private bool HasTap { get; set; }

        private bool TouchEnabled { get; set; }
        private Color ActiveColor { get; set; }
        private readonly Label label;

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

        public Badge()
        {
            label = new Label
            {
                FontSize = FontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Content = label;
            HasShadow = false;
            CornerRadius = 12;
            Padding = new Thickness(10, 5);
            BorderColor = Color.Transparent;
            ActiveColor = Controller.Theme.HLMRed;
            Tapped = null;
            // Inactive look; pages that colour a badge themselves set their colours afterwards.
            BackgroundColor = Controller.Theme.ChipBackgroundColor;
            TextColor = Controller.Theme.MainTextColor;
        }

        /// <summary>
        /// Badges get a tap handler only once they react to touch (SetTouchEnabled, AddTouch or
        /// Tapped), so a tap on a plain tag still reaches the view that contains it.
        /// </summary>
        private void AddTap()
        {
            if (HasTap) return;
            HasTap = true;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Press();
            GestureRecognizers.Add(tap);
        }

        private void Press()
        {
            Tapped?.Invoke();
            ActivePress?.Invoke();
        }

        private void Toggle()
        {
            if (TouchEnabled)
            {
                SetActive(!Active);
            }
        }

        /// <summary>
        /// Makes the badge a toggle whose active colour is color.
        /// </summary>
        public void SetTouchEnabled(Color color)
        {
            TouchEnabled = true;
            AddTap();
            ActiveColor = color;
            Draw();
        }

        public void AddTouch(Action action)
        {
            ActivePress += action;
            AddTap();
        }

        public void ClearTouch()
        {
            ActivePress = null;
        }

        public void SetActive()
        {
            SetActive(true);
        }

        public void SetActive(bool active)
        {
            Active = active;
            Draw();
        }

        public void SetInactive()
        {
            SetActive(false);
        }

        /// <summary>
        /// Sets the colour used while active and repaints.
        /// </summary>
        public void SetColors(Color color)
        {
            ActiveColor = color;
            Draw();
        }

        public void SetPadding(Thickness thickness)
        {
            Padding = thickness;
        }

        public void Build()
        {
            Draw();
        }

        /// <summary>
        /// Paints the active colour (with a readable text colour) or the inactive chip colours.
        /// </summary>
        public void Draw()
        {
            if (Active)
            {
                BackgroundColor = ActiveColor;
                TextColor = Controller.GetTextColor(ActiveColor);
            }
            else
            {
                BackgroundColor = Controller.Theme.ChipBackgroundColor;
                TextColor = Controller.Theme.MainTextColor;
            }
        }

        /// <summary>
        /// Same result as a tap.
        /// </summary>
        public void GCButtonA()
        {
            Press();
        }

        public void GCOnSelect()
        {
            BorderColor = Controller.Theme.MainTextColor;
            OnSelectAction?.Invoke();
        }

        public void GCOnUnselect()
        {
            BorderColor = Color.Transparent;
        }
    }
}
