/*
 * A bindable row model for a contract list, filled from a string array and driven by
 * game-controller input through IGameController. Selecting a row posts work to the main thread
 * that sets BorderColor to the theme's main text colour and scrolls the owning ListView so the row
 * is centred. Unselecting restores the separator colour. Button A only invokes the OnClick action.
 */
using System;
using System.ComponentModel;
using LANTALIO.Control;
using LANTALIO.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ContractRowItem : INotifyPropertyChanged, IGameController
    {

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public CustomListView ListView { get; set; }
        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        public bool _GCSelected { get; set; }
        /// <summary>
        /// Every assignment runs the select or unselect handler, even when the value does not
        /// change.
        /// </summary>
        public bool GCSelected
        {
            get { return _GCSelected; }
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect();
                else GCOnUnselect();
            }
        }
        /// <summary>
        /// The setter discards assignments, so every row always reports itself as selectable.
        /// </summary>
        public bool GCIsSelectable
        {
            get { return true; }
            set { }
        }
        public string Name { get; set; }
        public string Contract { get; set; }
        public string Color { get; set; }
        public string Description { get; set; }
        public string Potential { get; set; }
        public string Motivation { get; set; }
        public string Salary { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Only BorderColor raises PropertyChanged, so changes to the other properties made after
        /// binding will not update the view.
        /// </summary>
        string _BorderColor;
        public string BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// data needs at least eight entries, in the order assigned below; fewer throws
        /// IndexOutOfRangeException.
        /// </summary>
        public ContractRowItem(string[] data)
        {
            Name = data[0];
            this.Contract = data[1];
            Color = data[2];
            Description = data[3];
            Potential = data[4];
            Motivation = data[5];
            Salary = data[6];
            Id = data[7];

            BorderColor = Controller.GetHexString(Controller.Theme.SeparatorColor);
        }

        public void GCButtonA()
        {
            OnClick?.Invoke();
        }
        public void GCOnSelect()
        {
            // ListView must be assigned before selection, or the posted action fails when it tries
            // to scroll.
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.GetHexString(Controller.Theme.MainTextColor);
                ListView.ScrollTo(this, ScrollToPosition.Center, false);
            });
        }
        public void GCOnUnselect()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                BorderColor = Controller.GetHexString(Controller.Theme.SeparatorColor);
            });
        }
    }
}
