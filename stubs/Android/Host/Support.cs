// Stand-in of the Android support libraries that Droid names: the design TabLayout with its
// tabs, which keep their text and icon so the phone can show them.
using System.Collections.Generic;

// Droid opens these namespaces without using a type of them.
namespace Android.Support.V4.App { class Fragment { } }

namespace Android.Support.V4.View { class ViewPager { } }

namespace Android.Support.Design.Widget
{
    public class TabLayout : Android.Views.View
    {
        public List<Tab> Tabs { get; } = new List<Tab>();

        public int SelectedTabPosition { get; set; }

        public Tab GetTabAt(int index) => index >= 0 && index < Tabs.Count ? Tabs[index] : null;

        public class Tab
        {
            public string Text { get; private set; }
            public int Icon { get; private set; }

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            public Tab SetIcon(int resId)
            {
                Icon = resId;
                return this;
            }
        }
    }
}
