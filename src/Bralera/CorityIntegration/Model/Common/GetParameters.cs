/*
 * Collects key/value pairs in call order, using a list rather than a dictionary, so repeated keys
 * stay as separate entries.
 */
using System.Collections.Generic;

namespace Bralera.CorityIntegration.Model.Common
{
    public class GetParameters
    {
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        public void AddParameter( string paramKey, string paramValue )
        {
            this.parameters.Add( new KeyValuePair<string, string>( paramKey, paramValue ) );
        }
    }
}
