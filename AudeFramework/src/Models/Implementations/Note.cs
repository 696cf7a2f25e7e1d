namespace Aude.Framework.Models.Implementations
{
    using Aude.Framework.Enums;
    using Aude.Framework.Models.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// An implementation of INote
    /// </summary>
    public struct Note : INote
    {
        /// <summary>
        /// The note's start beat
        /// </summary>
        public ulong Start { get; set; }

        /// <summary>
        /// The note's duration
        /// </summary>
        public ulong Duration { get; set; }

        /// <summary>
        /// The note's pitch
        /// </summary>
        public Pitch Pitch { get; set; }

        /// <summary>
        /// Creates a copy of the current Note
        /// </summary>
        /// <param name="volume"></param>
        /// <param name="start"></param>
        /// <param name="duration"></param>
        /// <param name="pitch"></param>
        /// <returns></returns>
        public IReadOnlyNote Copy(float? volume = null, ulong? start = null,
            ulong? duration = null, Pitch? pitch = null)
        {
            // Any argument left null keeps this note's current value.
            return new Note()
            {
                Start = start ?? this.Start,
                Duration = duration ?? this.Duration,
                Pitch = pitch ?? this.Pitch
            };
        }

        /// <summary>
        /// Determines if the current object is equal to another one
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(IReadOnlyNote other)
        {
            // Notes are equal when start, duration and pitch all match. Track's HashSet relies on
            // this to treat such notes as one.
            return this.Start == other.Start
                && this.Duration == other.Duration
                && this.Pitch == other.Pitch;
        }

        /// <summary>
        /// Object.Equals override
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Anything that is not an IReadOnlyNote, null included, is not equal.
            return obj is IReadOnlyNote other && this.Equals(other);
        }

        /// <summary>
        /// Object.GetHashCode override
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Mixes the three fields with separate multipliers. Equal notes always give equal
            // hashes, which HashSet lookups need.
            return ((int)(this.Start * 2267 ^ this.Duration * 2179) ^ (int)this.Pitch * 3467);
        }
    }
}
