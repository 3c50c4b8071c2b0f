/*
 * ViewCell with a bindable SelectedBackgroundColor that defaults to Color.Default and binds
 * two-way; the cell only stores the value for other code to read.
 */
using Xamarin.Forms;

namespace Velvozo.Helpers
{
    public class ExtendedViewCell : ViewCell
    {
      /// <summary>
      /// Registered as "SelectedBackgroundColor", so bindings by that name resolve to this
      /// property.
      /// </summary>
      public static readonly BindableProperty SelectedBackgroundColorProperty =
           BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(ExtendedViewCell), Color.Default, BindingMode.TwoWay, null, null, null, null, null);

      public Color SelectedBackgroundColor
      {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
    }
}
