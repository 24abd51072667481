/*
 * Sends the user's new full name to User/UpdateUserFullName as a PUT. On failure it shows the
 * server's error in a dialog.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuasaNex.Mobile.Helpers;
using QuasaNex.Mobile.Models.Dtos.User;
using QuasaNex.Mobile.Shared;
using Xamarin.Forms;


namespace QuasaNex.Mobile.Services
{
    public class UserService : BaseHttpService
    {
        private readonly DialogService _dialogService;
        private readonly string _userController;

        public UserService()
        {
            _dialogService = new DialogService();
            _userController = "/User";
        }

        public async Task Update(UserFullNameOutput output)
        {
            // The returned UserDto is never read; only Success and Error are used.
            var response = await SendRequestAsync<ResponseDto<UserDto>>(
                 new System.Uri($"{Settings.ApiServer}{_userController}/UpdateUserFullName"),
                 HttpMethod.Put, null, output);
            if (!response.Success)
            {
                // The error details become the message and the error message becomes the title.
                // Update returns no value, so callers cannot tell success from failure.
                await _dialogService.ShowMessage(response.Error.Details, response.Error.Message);
            }
        }
    }
}
