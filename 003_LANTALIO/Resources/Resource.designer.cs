// The resource ids of the app's Android resources (Resources/), as Xamarin.Android's build
// generates them.
namespace LANTALIO.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icfilter = 0x7f080001;
            public const int icoptionsw = 0x7f080002;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0001;
            public const int Toolbar = 0x7f0b0002;
        }

        public partial class Style
        {
            public const int MainTheme = 0x7f100001;
            public const int MainTheme_Base = 0x7f100002;
        }

        public partial class Mipmap
        {
            public const int icon = 0x7f0d0001;
        }
    }
}
