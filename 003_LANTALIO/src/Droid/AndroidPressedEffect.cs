using System;
using LANTALIO.Control;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("HLM")]
[assembly: ExportEffect(typeof(LANTALIO.Droid.AndroidPressedEffect), "PressedEffect")]
namespace LANTALIO.Droid
{
    /// <summary>
    /// The platform side of PressedEffect: a click on the native view runs the command attached to
    /// the element with PressedEffect.SetCommand, with its CommandParameter.
    /// </summary>
    public class AndroidPressedEffect : PlatformEffect
    {
        global::Android.Views.View view;

        protected override void OnAttached()
        {
            view = Control ?? Container;
            if (view != null)
            {
                view.Clickable = true;
                view.Click += OnClick;
            }
        }

        protected override void OnDetached()
        {
            if (view != null)
            {
                view.Click -= OnClick;
                view = null;
            }
        }

        void OnClick(object sender, EventArgs e)
        {
            var command = PressedEffect.GetCommand(Element);
            command?.Execute(PressedEffect.GetCommandParameter(Element));
        }
    }
}
