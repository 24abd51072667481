/*
 * The four sides of a target element on which a tooltip can be placed.
 */
using Xamarin.Forms;

namespace QuasaNex.Mobile.Effects
{
    public enum TooltipPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
