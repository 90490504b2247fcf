/*
 * Holds the pause and resume callbacks; nothing here invokes them.
 */
using System;

namespace ObdeVex.AutoTestTools.Services
{
    public class AutoTestPauseNotifier
    {
        public Action OnPauseAutoTest;
        public Action OnResumeAutoTest;
    }
}
