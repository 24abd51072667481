/*
 * Adds four bindable properties to Button: background colour, border colour, border radius and
 * border width. Each property has a CLR wrapper that only calls GetValue or SetValue. Styles, XAML
 * and bindings can then set any of them.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
    /// <summary>
    /// A button whose background and border the platform draws from these properties.
    /// </summary>
    public class CustomButton : Button
    {
        /// <summary>
        /// XAML and bindings set the BindableProperty directly and skip the wrapper setter, so any
        /// extra logic placed in a wrapper would not run for them.
        /// </summary>
        public static readonly BindableProperty CustomBackgroundColorProperty =
            BindableProperty.Create(nameof(CustomBackgroundColor), typeof(Color), typeof(CustomButton), Color.Default);

        public static readonly BindableProperty CustomBorderColorProperty =
            BindableProperty.Create(nameof(CustomBorderColor), typeof(Color), typeof(CustomButton), Color.Default);

        /// <summary>
        /// BindableProperty.Create checks the default against the declared type: the radius is an
        /// int, so its default is 0, while the width is a double, so its default must stay 0d.
        /// </summary>
        public static readonly BindableProperty CustomBorderRadiusProperty =
            BindableProperty.Create(nameof(CustomBorderRadius), typeof(int), typeof(CustomButton), 0);

        public static readonly BindableProperty CustomBorderWidthProperty =
            BindableProperty.Create(nameof(CustomBorderWidth), typeof(double), typeof(CustomButton), 0d);

        public Color CustomBackgroundColor
        {
            // Each getter casts the boxed value back to the declared type; an unset property
            // yields the default given in Create.
            get => (Color)GetValue(CustomBackgroundColorProperty);
            set => SetValue(CustomBackgroundColorProperty, value);
        }

        public Color CustomBorderColor
        {
            get => (Color)GetValue(CustomBorderColorProperty);
            set => SetValue(CustomBorderColorProperty, value);
        }

        public int CustomBorderRadius
        {
            get => (int)GetValue(CustomBorderRadiusProperty);
            set => SetValue(CustomBorderRadiusProperty, value);
        }

        public double CustomBorderWidth
        {
            get => (double)GetValue(CustomBorderWidthProperty);
            set => SetValue(CustomBorderWidthProperty, value);
        }
    }
}
