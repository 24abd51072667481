using Xamarin.Forms;

namespace QuasaNex.Mobile.Models.Dtos.Walthrough
{
    /// <summary>
    /// One step of the walkthrough: the view whose tooltip is shown, in tour order.
    /// </summary>
    public class TooltipDto
    {
        public TooltipDto(int index, View element)
        {
            Index = index;
            Element = element;
        }

        public int Index { get; set; }
        public View Element { get; set; }
        public bool HasBeenShown { get; set; }
    }
}
