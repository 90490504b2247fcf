/*
 * A node that exposes its parent IParent, so nodes can link into a chain.
 */
namespace ObdeVex.Modules.Common.Controls
{
    public interface IParent
    {
        IParent Parent { get; }
    }
}
