// Stand-in for the NaughtyAttributes package (not its code): the inspector's min-max slider.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Marks a Vector2 field as a range (x = min, y = max) edited between minValue and maxValue in
    /// the inspector; there is no inspector here, so it does nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
        }
    }
}
