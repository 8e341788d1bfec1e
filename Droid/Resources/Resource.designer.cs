// The ids of the app's Android resources (Resources/layout), as Android's build gives them.
namespace NORRERA.Droid
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int my_sliding_tabs = 0x7f050000;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
    }
}
