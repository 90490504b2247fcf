// Stand-in for Prism's IActiveAware (the Prism library is not served here), written from its callers.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
