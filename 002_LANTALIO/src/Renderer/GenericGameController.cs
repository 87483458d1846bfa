/*
 * Turns any Xamarin.Forms view, or no view at all, into an IGameController by storing callbacks
 * from the caller and running them when the controller is selected, unselected or its A button is
 * pressed. The selection state is kept in _GCSelected, and every write to GCSelected runs the
 * matching select or unselect callback.
 */
using System;
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    public class GenericGameController : ContentView, IGameController
    {
        public Action OnPress { get; set; }
        public Action OnLongPress { get; set; }
        public Action OnSelect { get; set; }
        public Action OnUnselect { get; set; }

        public bool _GCSelected { get; set; }
        /// <summary>
        /// The setter runs the callback on every assignment, even when the value does not change,
        /// so setting true twice runs OnSelect twice.
        /// </summary>
        public bool GCSelected
        {
            get
            {
                return _GCSelected;
            }
            set
            {
                _GCSelected = value;

                if (value)
                {
                    GCOnSelect();
                }
                else
                {
                    GCOnUnselect();
                }
            }
        }

        /// <summary>
        /// An item can be selected only while it is visible, and any value assigned here is
        /// discarded.
        /// </summary>
        public bool GCIsSelectable
        {
            get
            {
                return IsVisible;
            }
            set
            {
            }
        }

        public bool HasView { get; set; }

        public GenericGameController(Xamarin.Forms.View view, Action onSelect, Action onUnselect, Action onPress, Action onLongPress)
        {
            Content = view;
            OnPress = onPress;
            OnLongPress = onLongPress;
            OnSelect = onSelect;
            OnUnselect = onUnselect;
            HasView = true;
        }

        /// <summary>
        /// Without a view, Content is not set and HasView keeps its default value of false.
        /// </summary>
        public GenericGameController(Action onSelect, Action onUnselect, Action onPress, Action onLongPress)
        {
            OnPress = onPress;
            OnLongPress = onLongPress;
            OnSelect = onSelect;
            OnUnselect = onUnselect;
        }

        public void GCButtonA()
        {
            // The null-conditional invoke makes a missing callback do nothing.
            OnPress?.Invoke();
        }

        public void GCOnSelect()
        {
            OnSelect?.Invoke();
        }

        public void GCOnUnselect()
        {
            OnUnselect?.Invoke();
        }

    }
}
