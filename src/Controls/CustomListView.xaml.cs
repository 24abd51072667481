/*
 * A list view that adds one bindable flag, IsScrollingEnable, which bindings can set or read back;
 * nothing in this class acts on it.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.Controls
{
	public class CustomListView : ListView
    {
        public CustomListView()
        {
        }

        /// <summary>
        /// Defaults to true and binds two-way unless a binding says otherwise.
        /// </summary>
        public static readonly BindableProperty IsScrollingEnableProperty =
           BindableProperty.Create(nameof(IsScrollingEnable), typeof(bool),
                                   typeof(CustomListView), true, BindingMode.TwoWay);
        public bool IsScrollingEnable
        {
            get => (bool)GetValue(IsScrollingEnableProperty);
            set => SetValue(IsScrollingEnableProperty, value);
        }

    }
}
