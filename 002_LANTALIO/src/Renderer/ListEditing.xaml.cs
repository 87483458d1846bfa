/*
 * Defines a click payload for IOnClick handlers that carries a single text string.
 */
using Hockey_Legacy_2;
using Hockey_Legacy_2.Model;
using LANTALIO;
using LANTALIO.Renderer;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Player = Hockey_Legacy_2.Model.Player;
using Team = Hockey_Legacy_2.Model.Team;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Implements IOnClick and holds only the text given to the constructor. Text can still be
    /// changed afterwards through its public setter.
    /// </summary>
    public class RowItemClick : IOnClick
    {
        public string Text { get; set; }
        public RowItemClick(string text)
        {
            Text = text;
        }
    }
}
