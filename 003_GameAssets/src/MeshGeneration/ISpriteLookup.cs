/*
 * Declares an interface with one method taking a name, start and count and returning an int.
 */
namespace MeshGeneration
{
    public interface ISpriteLookup
    {
        int FindIndex(string name, int start, int count);
    }
}
