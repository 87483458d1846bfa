/*
 * Lets shared views carry a press effect resolved by the id "HLM.PressedEffect". The command to
 * run and its parameter live on the view as attached bindable properties.
 */
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public class PressedEffect : RoutingEffect
    {
        /// <summary>
        /// A platform effect must be exported under this exact id; otherwise Xamarin.Forms resolves
        /// nothing and the effect has no action.
        /// </summary>
        public PressedEffect() : base("HLM.PressedEffect")
        {
        }

        /// <summary>
        /// Attached property with a null default, read and written through GetCommand and
        /// SetCommand on any BindableObject.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(System.Windows.Input.ICommand), typeof(PressedEffect), (object)null);

        public static System.Windows.Input.ICommand GetCommand(BindableObject view)
        {
            return (System.Windows.Input.ICommand)view.GetValue(PressedEffect.CommandProperty);
        }

        public static void SetCommand(BindableObject view, System.Windows.Input.ICommand value)
        {
            view.SetValue(PressedEffect.CommandProperty, value);
        }

        /// <summary>
        /// Companion value for Command, also null until set on the view.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(PressedEffect), (object)null);

        public static object GetCommandParameter(BindableObject view)
        {
            return view.GetValue(PressedEffect.CommandParameterProperty);
        }

        public static void SetCommandParameter(BindableObject view, object value)
        {
            view.SetValue(PressedEffect.CommandParameterProperty, value);
        }
    }
}
