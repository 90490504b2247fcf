/*
 * Plain data holders for a list of definition entries, each a file name with a flag marking it as
 * basic.
 */
using System.Collections.Generic;

namespace ObdeVex.Modules.Kiosk.Model
{
    internal class AvailableDefinitionsModel
    {
        public List<AvailableDefinitionModel> Definitions { get; set; }
    }

    internal class AvailableDefinitionModel
    {
        public string FileName { get; set; }
        public bool IsBasicDefinition { get; set; }
    }
}
