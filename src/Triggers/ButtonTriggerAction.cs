/*
 * Sets a custom button's background and border to the one configured color when the trigger fires.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using QuasaNex.Mobile.Controls;

namespace QuasaNex.Mobile.Triggers
{
    [Preserve(AllMembers = true)]
    public class ButtonTriggerAction : TriggerAction<VisualElement>
    {
        public Color BackgroundColor { get; set; }

        protected override void Invoke(VisualElement visual)
        {
           
                var btn = visual as CustomButton;

                // Other elements are ignored, so the action only affects CustomButton.
                if (btn == null)
                    return;
                btn.CustomBackgroundColor = BackgroundColor;
                btn.CustomBorderColor = BackgroundColor;
            
        }
    }

}
