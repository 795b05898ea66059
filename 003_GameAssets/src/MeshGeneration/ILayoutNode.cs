namespace MeshGeneration
{
    /// <summary>
    /// A node of a widget layout. IDepthable is the only one; nothing is called through this interface.
    /// </summary>
    public interface ILayoutNode
    {
    }
}
