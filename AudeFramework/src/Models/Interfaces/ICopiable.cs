namespace Aude.Framework.Models.Interfaces
{
    /// <summary>
    /// Marks the implementing object as copiable
    /// </summary>
    public interface ICopiable<T>
    {
        /// <summary>
        /// Returns a copy of the implementing object
        /// </summary>
        /// <returns></returns>
        T DeepCopy();
    }
}
