/*
 * Moves an object's state to and from a model of type T.
 */
namespace Aude.CoreApplication.Interface.Interfaces
{
    public interface IPersistable<T>
    {
        void Load(T source);

        T Save();
    }
}
