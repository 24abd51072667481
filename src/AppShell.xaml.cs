/*
 * Application shell whose visual structure comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Builds the XAML-defined content into this shell instance.
            InitializeComponent();
        }
    }
}
