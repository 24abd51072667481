/*
 * Declares the profile form's validation as annotations. Name and surname must be filled in, and
 * each of the three id lists must hold at least one choice. Messages come from AppResources by
 * resource name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using QuasaNex.Mobile.Resources;

namespace QuasaNex.Mobile.Models
{
    /// <summary>
    /// The profile form; the lists hold the ids chosen in the pickers.
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Required also rejects empty and whitespace-only strings, because AllowEmptyStrings is
        /// left false.
        /// </summary>
        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Name { get; set; }

        [Required(ErrorMessageResourceType = typeof(AppResources), ErrorMessageResourceName = nameof(AppResources.RequiredField))]
        public string Surname { get; set; }

        /// <summary>
        /// Required catches a null list and MinLength(1) catches an empty one; both use
        /// SelectAtLeastOne. A null list stops at Required, so it shows one message.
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
