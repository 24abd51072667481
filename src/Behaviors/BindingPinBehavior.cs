/*
 * Exposes the attached map's pin collection as a bindable Value. A view model can bind to it and
 * add or remove pins on the map through that collection. Value is set on attach and cleared on
 * detach.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;

namespace QuasaNex.Mobile.Behaviors
{
    [Preserve(AllMembers = true)]
    public class BindingPinBehavior : BehaviorBase<Map>
    {
        #region BindableProperty

        /// <summary>
        /// The key stays private, so only this class can set Value and bindings see it as
        /// read-only.
        /// </summary>
        private static readonly BindablePropertyKey ValuePropertyKey =
                BindableProperty.CreateReadOnly(propertyName: "Value", returnType: typeof(ObservableCollection<Pin>),
                    declaringType: typeof(BehaviorGoogleMaps), defaultValue: default(ObservableCollection<Pin>), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ValueProperty = ValuePropertyKey.BindableProperty;

        public ObservableCollection<Pin> Value
        {
            get { return (ObservableCollection<Pin>)GetValue(ValueProperty); }
            private set { SetValue(ValuePropertyKey, value); }
        }

        #endregion

        #region BehaviorBase

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            // The `as` cast yields null when Pins is not an ObservableCollection<Pin>, and in that
            // case Value stays null.
            Value = bindable.Pins as ObservableCollection<Pin>;
        }

        protected override void OnDetachingFrom(Map bindable)
        {
            base.OnDetachingFrom(bindable);
            Value = null;
        }

        #endregion
    }
}
