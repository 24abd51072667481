/*
 * Moves the attached Google map whenever the bound Region changes, so a view model can steer the
 * camera by setting a MapSpan. The Animated flag, true by default, is read at the moment of each
 * change and passed to MoveToRegion.
 */
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Behaviors
{
    public class BehaviorGoogleMaps : BehaviorBase<Map>
    {
        public static readonly BindableProperty RegionProperty =
                BindableProperty.Create(propertyName: "Region", returnType: typeof(MapSpan), declaringType: typeof(BehaviorGoogleMaps),
                        defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnRegionChanged);

        public static readonly BindableProperty AnimatedProperty =
                BindableProperty.Create(propertyName: "Animated", returnType: typeof(bool), declaringType: typeof(BehaviorGoogleMaps),
                        defaultValue: true, defaultBindingMode: BindingMode.OneWay);

        public bool Animated => (bool)GetValue(AnimatedProperty);

        private static void OnRegionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null region is ignored and the map stays where it is, for example when the binding
            // clears the value.
            if (newValue == null)
            {
                return;
            }

            var behavior = (BehaviorGoogleMaps)bindable;
            behavior.AssociateObject.MoveToRegion((MapSpan)newValue, behavior.Animated);
        }
    }
}
