/*
 * Declares the login form's rules as data annotations, which ModelValidationHelper runs; the
 * messages are looked up in AppResources by resource name.
 */
using System.ComponentModel.DataAnnotations;
using QuasaNex.Mobile.Resources;

namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// The login form.
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// Validator checks Required first and skips the other attributes when it fails, so an
        /// empty username shows only RequiredField and never InvalidEmail.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        [EmailAddress(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.InvalidEmail))]
        public string Username { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Password { get; set; }
    }
}
