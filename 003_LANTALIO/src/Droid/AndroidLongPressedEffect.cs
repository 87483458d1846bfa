using LANTALIO.Control;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(LANTALIO.Droid.AndroidLongPressedEffect), "LongPressedEffect")]
namespace LANTALIO.Droid
{
    /// <summary>
    /// The platform side of LongPressedEffect: a long click on the native view runs the command
    /// attached to the element with LongPressedEffect.SetCommand, with its CommandParameter.
    /// </summary>
    public class AndroidLongPressedEffect : PlatformEffect
    {
        global::Android.Views.View view;

        protected override void OnAttached()
        {
            view = Control ?? Container;
            if (view != null)
            {
                view.LongClickable = true;
                view.LongClick += OnLongClick;
            }
        }

        protected override void OnDetached()
        {
            if (view != null)
            {
                view.LongClick -= OnLongClick;
                view = null;
            }
        }

        void OnLongClick(object sender, global::Android.Views.View.LongClickEventArgs e)
        {
            var command = LongPressedEffect.GetCommand(Element);
            command?.Execute(LongPressedEffect.GetCommandParameter(Element));
            e.Handled = true;
        }
    }
}
