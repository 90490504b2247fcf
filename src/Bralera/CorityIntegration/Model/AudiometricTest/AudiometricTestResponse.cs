/*
 * Carries test records as a list or a single record; either may be null.
 */
using System.Collections.Generic;

namespace Bralera.CorityIntegration.Model.AudiometricTest
{
    public class AudiometricTestResponse
    {
        public List<AudiometricTestModel> records { get; set; }
        public AudiometricTestModel record { get; set; }
    }
}
