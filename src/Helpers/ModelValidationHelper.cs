using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Helpers
{
    public static class ModelValidationHelper
    {
        /// <summary>
        /// Checks the model's validation attributes and shows each property's first message in the
        /// page's label named Model_PropertyError, where Model is the model's type name, or that
        /// name without its "Model" ending; labels of valid properties are hidden.
        /// </summary>
        public static bool IsFormValid(object model, Page page)
        {
            var results = new List<ValidationResult>();
            var isValid = Validator.TryValidateObject(model, new ValidationContext(model), results, true);
            var typeName = model.GetType().Name;
            foreach (var property in model.GetType().GetProperties())
            {
                var errorName = $"_{property.Name}Error";
                var label = (page.FindByName<Label>(typeName + errorName)
                    ?? page.FindByName<Label>(typeName.Replace("Model", string.Empty) + errorName));
                if (label == null)
                {
                    continue;
                }
                var error = results.FirstOrDefault(r => r.MemberNames.Contains(property.Name));
                label.Text = error?.ErrorMessage;
                label.IsVisible = error != null;
            }
            return isValid;
        }
    }
}
