// Stand-in for the Xamarin.Forms.GoogleMaps.Bindings package, which is not served here: runs the
// bound command with the event's arguments when a pin of the map is clicked.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.Forms.GoogleMaps.Bindings
{
    public class PinClickedToCommandBehavior : Behavior<Map>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(PinClickedToCommandBehavior));

        private Map _map;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            _map = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnMapBindingContextChanged;
            bindable.PinClicked += OnPinClicked;
        }

        protected override void OnDetachingFrom(Map bindable)
        {
            bindable.PinClicked -= OnPinClicked;
            bindable.BindingContextChanged -= OnMapBindingContextChanged;
            _map = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnMapBindingContextChanged(object sender, EventArgs e) => BindingContext = _map.BindingContext;

        private void OnPinClicked(object sender, PinClickedEventArgs e)
        {
            if (Command?.CanExecute(e) == true)
            {
                Command.Execute(e);
            }
        }
    }
}
