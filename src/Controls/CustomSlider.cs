/*
 * Bindable Minimum, Maximum and Value for a custom slider control, with Value always clamped into
 * the range from Minimum to Maximum. Changing either bound clamps the current value again. Each
 * effective value change is forwarded to ValueChanged with the old and new values. The defaults
 * are a range of 0 to 5 with a value of 0.
 */
using System;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
    public class CustomSlider : View
    {
        /// <summary>
        /// Validation rejects a minimum that is not strictly below the current maximum. Coercion
        /// returns min unchanged but first clamps Value against it, and it passes the new min
        /// explicitly instead of reading Minimum.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(CustomSlider),
                            defaultValue: 0d,
                            defaultBindingMode: BindingMode.TwoWay,
                            validateValue: (obj, min) => (double)min < ((CustomSlider)obj).Maximum,
                            coerceValue: (obj, min) =>
                            {
                                var c = (CustomSlider)obj;
                                c.Value = c.Coerce(c.Value, (double)min, c.Maximum);
                                return min;
                            });

        /// <summary>
        /// Mirrors Minimum: lowering the maximum from 5 to 3 while Value is 4 sets Value to 3.
        /// Unlike the other two properties, its default binding mode is OneWay.
        /// </summary>
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(CustomSlider),
                            defaultValue: 5d,
                            defaultBindingMode: BindingMode.OneWay,
                            validateValue: (obj, max) => (double)max > ((CustomSlider)obj).Minimum,
                            coerceValue: (obj, max) =>
                            {
                                var c = (CustomSlider)obj;
                                c.Value = c.Coerce(c.Value, c.Minimum, (double)max);
                                return max;
                            });

        /// <summary>
        /// Every assignment is clamped first, and ValueChanged receives the clamped value as the
        /// new value.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(CustomSlider),
                            defaultValue: 0d,
                            defaultBindingMode: BindingMode.TwoWay,
                            propertyChanged: (obj, oldValue, newValue) => ((CustomSlider)obj).ValueChanged?.Invoke(obj, new ValueChangedEventArgs((double)oldValue, (double)newValue)),
                            coerceValue: (obj, value) =>
                             {
                                 CustomSlider c = (CustomSlider)obj;
                                 return c.Coerce((double)value, c.Minimum, c.Maximum);
                             });

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Math.Min caps the value at max and Math.Max lifts it to min: Coerce(7, 0, 5) is 5 and
        /// Coerce(-1, 0, 5) is 0.
        /// </summary>
        double Coerce(double value, double min, double max) => Math.Max(min, Math.Min(value, max));
    }
}
