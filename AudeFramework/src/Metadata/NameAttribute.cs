namespace Aude.Framework.Metadata
{
    using System;

    /// <summary>
    /// A Metadata Attribute which describes the preferred name of an object
    /// </summary>
    public class NameAttribute : Attribute
    {
        /// <summary>
        /// The name which may be used to describe this object
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="name"></param>
        public NameAttribute(string name)
        {
            // Stored as given; it is the name shown for the object in place of its type name.
            this.Name = name;
        }
    }
}
