/*
 * Declares four attached properties for a view's tooltip: whether it has one, its text, its side,
 * and whether to show it now. The static Get and Set pairs are the accessors that XAML and code
 * use for attached properties. HasTooltip's change callback links two of them, so a view can't
 * stay marked for showing after its tooltip is removed.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.Effects
{
    /// <summary>
    /// Attached tooltip of a view: its text and side, whether the view has one, and whether it is
    /// shown now. Drawing it is the platform's part.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// Turning it off hides a shown tooltip.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false,
                propertyChanged: (view, oldValue, newValue) =>
                {
                    // The callback runs only when the value actually changes. Only a change to
                    // false acts; turning HasTooltip on does not set ShouldTriggerTooltip.
                    if (!(bool)newValue)
                    {
                        // This goes through the public setter, so the reset is an ordinary
                        // SetValue that bindings on ShouldTriggerTooltip see.
                        SetShouldTriggerTooltip(view, false);
                    }
                });

        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);

        /// <summary>
        /// A view that never sets Position gets Bottom.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Bottom);

        /// <summary>
        /// Defaults to false, so a tooltip is off until something sets it to true.
        /// </summary>
        public static readonly BindableProperty ShouldTriggerTooltipProperty =
            BindableProperty.CreateAttached("ShouldTriggerTooltip", typeof(bool), typeof(TooltipEffect), false);

        public static bool GetHasTooltip(BindableObject view) => (bool)view.GetValue(HasTooltipProperty);

        public static void SetHasTooltip(BindableObject view, bool value) => view.SetValue(HasTooltipProperty, value);

        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);

        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);

        public static TooltipPosition GetPosition(BindableObject view) => (TooltipPosition)view.GetValue(PositionProperty);

        public static void SetPosition(BindableObject view, TooltipPosition value) => view.SetValue(PositionProperty, value);

        /// <summary>
        /// These accessors cast the stored value. A view that never set the property reads the
        /// default declared above: false, null or Bottom.
        /// </summary>
        public static bool GetShouldTriggerTooltip(BindableObject view) => (bool)view.GetValue(ShouldTriggerTooltipProperty);

        public static void SetShouldTriggerTooltip(BindableObject view, bool value) => view.SetValue(ShouldTriggerTooltipProperty, value);
    }
}
