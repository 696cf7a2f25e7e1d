namespace Aude.Framework.Enums
{
    /// <summary>
    /// A long list of Time-related enum values
    /// </summary>
    public enum NoteType
    {
        /// <summary>
        /// Each value is the denominator itself, e.g. Crotchet is 4. The alternate names are
        /// aliases with equal values.
        /// </summary>
        None = 0,
        Semibreve = 1,
        Whole = Semibreve,
        Minim = 2,
        Half = Minim,
        Crotchet = 4,
        Quarter = Crotchet,
        Quaver = 8,
        Eight = Quaver,
        Semiquaver = 16,
        Sixteenth = Semiquaver,
        Thirtysecond = 32,
        Sixtyfourth = 64,
    }
}
