/*
 * Holds per-module settings in a serializable list; GetSettingsForModule finds a module's entry or
 * creates and appends one.
 */
using System;
using System.Collections.Generic;

namespace ObdeVex.Common.Settings
{
    [Serializable]
    public class ObdeVexSettings
    {
        public List<ObdeVexModuleSettings> Settings = new List<ObdeVexModuleSettings>();

        public ObdeVexModuleSettings GetSettingsForModule(string module)
        {
            foreach (var x in Settings)
            {
                // Names are matched by ordinal, case-sensitive string equality. A miss adds an
                // entry, so later calls for the same name return that same object.
                if (x.Module == module)
                {
                    return x;
                }
            }
            ObdeVexModuleSettings settings = new ObdeVexModuleSettings();
            settings.Module = module;
            Settings.Add(settings);
            return settings;
        }
    }

    [Serializable]
    public class ObdeVexModuleSettings
    {
        public string Module;
        public string v;
    }
}
