using System.ComponentModel.DataAnnotations;
using QuasaNex.Mobile.Resources;

namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// The reset password form: the e-mail of the account.
    /// </summary>
    public class ResetPasswordModel
    {
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        [EmailAddress(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.InvalidEmail))]
        public string Username { get; set; }
    }
}
