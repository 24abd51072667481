/*
 * Listens to a date picker's DateSelected event while attached and stops on detach. The handler
 * subtracts the current year from the picked date's year.
 */
using System;
using Xamarin.Forms;

namespace QuasaNex.Mobile.Behaviors
{
    public class DatePickerBehavior : BehaviorBase<DatePicker>
    {
        protected override void OnAttachedTo(DatePicker bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.DateSelected += Datepicker_DateSelected;
        }

        protected override void OnDetachingFrom(DatePicker bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.DateSelected -= Datepicker_DateSelected;
        }

        private void Datepicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            var selectedDate = e.NewDate;
            var nowYear = DateTime.Now.Year;
            // Only the year parts are compared, so months and days play no part: a date three
            // calendar years ahead gives 3, and a past year gives a negative number.
            var resultOfYearDifference = selectedDate.Year - nowYear;
        }
    }
}
