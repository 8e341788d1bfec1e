/*
 * Adds a bindable IsUnderlined flag, default false, to Label; the accessors go through the
 * bindable-property store, so bindings and styles can set it.
 */
using Xamarin.Forms;

namespace NORRERA.App.Pages.Controls
{
	public class UnderlineLabel : Label
	{
		public static readonly BindableProperty IsUnderlinedProperty =
			BindableProperty.Create (
				propertyName: "IsUnderlined",
				returnType: typeof(bool),
				declaringType: typeof(UnderlineLabel),
				defaultValue: default(bool)
			);

		public bool IsUnderlined {
			get { return (bool)base.GetValue (IsUnderlinedProperty); }
			set { base.SetValue (IsUnderlinedProperty, value); }
		}
	}
}
