/*
 * Declares the sign-up form's validation as annotations. The text fields are required, Username
 * must be an e-mail, and ConfirmPassword must equal Password. Each of the three id lists needs at
 * least one choice. ModelValidationHelper finds error labels by these property names, so a renamed
 * property needs its label renamed too.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuasaNex.Mobile.Resources;

namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// The sign-up form; Username is the e-mail, and the lists hold the ids chosen in the pickers.
    /// </summary>
    public class Signup
    {
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Name { get; set; }

        /// <summary>
        /// The label for this property is looked up by the exact name Surename, for example
        /// Signup_SurenameError.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Surename { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        [EmailAddress(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.InvalidEmail))]
        public string Username { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Password { get; set; }

        /// <summary>
        /// Compare reads Password through the validation context and reports a mismatch on
        /// ConfirmPassword only. An empty ConfirmPassword stops at Required and shows RequiredField
        /// instead.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        [Compare(nameof(Password), ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.PasswordsDoNotMatch))]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Each list carries both attributes: a null list fails Required and an empty one fails
        /// MinLength(1), and either gives SelectAtLeastOne.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        [MinLength(1, ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        public List<int> Languages { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        [MinLength(1, ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        public List<int> Audiences { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        [MinLength(1, ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.SelectAtLeastOne))]
        public List<int> Categories { get; set; }
    }
}
