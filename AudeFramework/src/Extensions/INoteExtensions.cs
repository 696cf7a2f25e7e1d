namespace Aude.Framework.Extensions
{
    using System.Collections.Generic;
    using Aude.Framework.Models.Interfaces;

    /// <summary>
    /// Extension methods for the INoteinterface
    /// </summary>
    public static class INoteExtensions
    {
        /// <summary>
        /// Gets all beats in the Note
        /// </summary>
        /// <param name="note"></param>
        /// <returns></returns>
        public static IEnumerable<ulong> GetBeats(this INote note)
        {
            ulong start = note.Start;
            // The loop stops before Start+Duration, so a note at beat 3 with duration 2 yields 3
            // and 4.
            while (start < note.Start + note.Duration)
            {
                yield return start;
                start++;
            }
        }
    }
}
