using System;

namespace ObdeVex.Modules.Common.Services
{
    /// <summary>
    /// Lets any part of the program ask the session list to reload the patient's tests.
    /// </summary>
    public class RefreshSessionListRequestService
    {
        public event Action OnRequest;

        public void RequestRefresh()
        {
            OnRequest?.Invoke();
        }
    }
}
