/*
 * Lets shared views carry a long-press effect whose platform implementation is looked up by the id
 * "HLM.LongPressedEffect". The command and its parameter are stored as attached bindable
 * properties on the view.
 */
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public class LongPressedEffect : RoutingEffect
    {
        /// <summary>
        /// This id must match the name the platform project exports the effect under, or the effect
        /// does nothing on that platform.
        /// </summary>
        public LongPressedEffect() : base("HLM.LongPressedEffect")
        {
        }

        /// <summary>
        /// Defaults to null and can be set on any BindableObject through SetCommand, whether or not
        /// the effect is attached.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(System.Windows.Input.ICommand), typeof(LongPressedEffect), (object)null);

        public static System.Windows.Input.ICommand GetCommand(BindableObject view)
        {
            return (System.Windows.Input.ICommand)view.GetValue(LongPressedEffect.CommandProperty);
        }

        public static void SetCommand(BindableObject view, System.Windows.Input.ICommand value)
        {
            view.SetValue(LongPressedEffect.CommandProperty, value);
        }

        /// <summary>
        /// Holds the value meant to go with Command; it also defaults to null.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), (object)null);

        public static object GetCommandParameter(BindableObject view)
        {
            return view.GetValue(LongPressedEffect.CommandParameterProperty);
        }

        public static void SetCommandParameter(BindableObject view, object value)
        {
            view.SetValue(LongPressedEffect.CommandParameterProperty, value);
        }
    }
}
