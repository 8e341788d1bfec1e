/*
 * Four input views, each subclassed without adding any member of its own.
 */
using Garledor.Controls;
using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    public class CustomPicker : ValuePicker { }

    public class CustomDatePicker : DatePicker { }

    public class CustomEntry : Entry { }

    public class CustomEditor : Editor { }
}
