/*
 * Holds shared style enumerations. MainColors names the palette entries, numbered by default from
 * Red = 0 to LightPurple = 6.
 */
using System;

namespace QuasaNex.Mobile.Styles
{
    public static class GlobalStyles
    {
        #region enum

        #region Enum MainColors

        public enum MainColors
        {
            Red,
            Orange,
            Yellow,
            Green,
            Blue,
            Purple,
            LightPurple
        }

        #endregion

        #endregion
    }
}
