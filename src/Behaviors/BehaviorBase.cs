/*
 * Generic base for behaviors: it keeps a reference to the control it is attached to and copies
 * that control's binding context onto itself, so bindings declared on the behavior resolve against
 * the same view model. It subscribes to context changes on attach and unsubscribes on detach.
 */
using System;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociateObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociateObject = bindable;

            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociateObject = null;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            BindingContext = AssociateObject.BindingContext;
        }

        /// <summary>
        /// Adapts the control's BindingContextChanged event signature to the parameterless override
        /// above.
        /// </summary>
        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }
    }
}
