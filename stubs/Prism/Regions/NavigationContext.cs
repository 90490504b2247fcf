// Stand-in for Prism's NavigationContext (the Prism library is not served here), written from its callers.
namespace Prism.Regions
{
    public class NavigationContext
    {
        internal NavigationContext(NavigationParameters parameters)
        {
            Parameters = parameters;
        }

        /// <summary>The parameters from the query string of the navigation target.</summary>
        public NavigationParameters Parameters { get; }
    }
}
