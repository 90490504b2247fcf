// Stand-in for Prism's IModuleCatalog (the Prism library is not served here), written from its callers.
namespace Prism.Modularity
{
    /// <summary>
    /// The modules the application loads. Its callers only pass it on; <see cref="ModuleCatalog"/>
    /// holds the list.
    /// </summary>
    public interface IModuleCatalog
    {
    }
}
