// Stand-in for the NaughtyAttributes package (not its code): the inspector's min-max slider.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Marks a Vector2 field as a range (x = min, y = max) edited between MinValue and MaxValue in
    /// the inspector; there is no inspector here, so it only records the bounds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxSliderAttribute : Attribute
    {
        public float MinValue { get; }
        public float MaxValue { get; }

        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }
}
