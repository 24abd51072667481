/*
 * Profile page code-behind that registers four controls as walkthrough steps, passes the save
 * button to its view model, and on appearing either clears the back stack or initializes the view
 * model.
 */
using System;
using QuasaNex.Mobile.Services;
using QuasaNex.Mobile.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuasaNex.Mobile.Views.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfilePage : ContentPage
	{
		/// <summary>
		/// This is null when the binding context is absent or is another type, so each handler
		/// checks it first.
		/// </summary>
		private ProfileViewModel _vm => BindingContext as ProfileViewModel;

		public ProfilePage()
		{
			InitializeComponent();

			WalkthroughService.Instance.AddNewSteps(new View[] { languages.GetButton(), audiences.GetButton(), categories.GetButton(), saveButton });
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (_vm == null)
			{
				return;
			}

			_vm.SaveButton = saveButton;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (_vm == null)
			{
				return;
			}

			// When HasLoginOnStack is true, Init is skipped on this appearance.
			if (_vm.HasLoginOnStack())
			{
				_vm.ClearBackStack();
			}
			else
			{
				await _vm.Init();
			}
		}
	}
}
