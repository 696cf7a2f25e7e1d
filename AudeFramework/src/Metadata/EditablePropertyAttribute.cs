namespace Aude.Framework.Metadata
{
    using System;

    /// <summary>
    /// Metadata to describe properties which can be edited visually
    /// </summary>

    public class EditablePropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Metadata to describe a property which is a scalar value
    /// </summary>
    public class EditableScalarAttribute : EditablePropertyAttribute
    {
        /// <summary>
        /// The minimum value for this property
        /// </summary>
        public readonly float Min;

        /// <summary>
        /// The maximum value for this property
        /// </summary>
        public readonly float Max;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public EditableScalarAttribute(float min, float max)
        {
            // Float bounds, for values a visual editor can set continuously within min and max.
            this.Min = min;
            this.Max = max;
        }
    }

    /// <summary>
    /// Metadata to describe a property which is advanced by a quantifier
    /// </summary>
    public class EditableQuantifierAttribute : EditablePropertyAttribute
    {
        /// <summary>
        /// The minimum value for this property
        /// </summary>
        public readonly int Min;

        /// <summary>
        /// The maximum value for this property
        /// </summary>
        public readonly int Max;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public EditableQuantifierAttribute(int min, int max)
        {
            // Integer bounds, for properties stepped in whole amounts between min and max.
            this.Min = min;
            this.Max = max;
        }
    }
}
