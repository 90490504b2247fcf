/*
 * Looks up the chart icon geometry for a reading described by its ear, reading type, masking,
 * aided state and incorrect flag. A fixed list of supported combinations is turned into resource
 * keys. Each key is looked up on the target canvas, preferring a variant suffixed with the current
 * icon set, and its geometry is registered with a rule matching exactly that combination. The
 * resolver is built lazily on the first Resolve or ChangeIconSet call, and changing the icon set
 * clears and refills it. Resolve passes the query to the resolver's first-match lookup.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ObdeVex.Common.Tools;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Common.AudiometryChart.Model
{
    public class DomainIconResolver
    {
        /// <summary>
        /// Null until an icon set is given; CreateResolver reads it with GetValueOrDefault, so a
        /// null value builds the icons with the enum's default set.
        /// </summary>
        private IconSets? currentIconSet;

        /// <summary>
        /// Stays null until the first Resolve or ChangeIconSet call creates it through
        /// CreateResolver.
        /// </summary>
        private ValueResolver<PathGeometry, IconData> iconResolver;

        /// <summary>
        /// Every combination that can get an icon. Each entry needs a resource named after it, for
        /// example Left, AC, masked, aided gives "LeftACMaskedAided".
        /// </summary>
        private readonly IEnumerable<IconData> iconsData = new List<IconData>
        {
            new IconData(Ear.Left, ToneSpeechReadingType.AC),
            new IconData(Ear.Left, ToneSpeechReadingType.AC, true),
            new IconData(Ear.Left, ToneSpeechReadingType.AC, false, AidedType.Unaided, true),
            new IconData(Ear.Left, ToneSpeechReadingType.BC),
            new IconData(Ear.Left, ToneSpeechReadingType.BC, true),
            new IconData(Ear.Left, ToneSpeechReadingType.AC, false, AidedType.Aided),
            new IconData(Ear.Left, ToneSpeechReadingType.AC, true, AidedType.Aided),
            new IconData(Ear.Left, ToneSpeechReadingType.BC, false, AidedType.Aided),
            new IconData(Ear.Left, ToneSpeechReadingType.BC, true, AidedType.Aided),
            new IconData(Ear.Left, ToneSpeechReadingType.ACNoResponse),
            new IconData(Ear.Left, ToneSpeechReadingType.ACNoResponse, true),
            new IconData(Ear.Left, ToneSpeechReadingType.ACNoResponse, false, AidedType.Unaided, true),
            new IconData(Ear.Left, ToneSpeechReadingType.BCNoResponse),
            new IconData(Ear.Left, ToneSpeechReadingType.BCNoResponse, true),
            new IconData(Ear.Left, ToneSpeechReadingType.UThreshold),
            new IconData(Ear.Left, ToneSpeechReadingType.UThreshold, false, AidedType.Aided),
            new IconData(Ear.Left, ToneSpeechReadingType.FreeField),
            new IconData(Ear.Left, ToneSpeechReadingType.FreeField, false, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.AC),
            new IconData(Ear.Right, ToneSpeechReadingType.AC, true),
            new IconData(Ear.Right, ToneSpeechReadingType.AC, false, AidedType.Unaided, true),
            new IconData(Ear.Right, ToneSpeechReadingType.BC),
            new IconData(Ear.Right, ToneSpeechReadingType.BC, true),
            new IconData(Ear.Right, ToneSpeechReadingType.AC, false, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.AC, true, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.BC, false, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.BC, true, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.ACNoResponse),
            new IconData(Ear.Right, ToneSpeechReadingType.ACNoResponse, true),
            new IconData(Ear.Right, ToneSpeechReadingType.ACNoResponse, false, AidedType.Unaided, true),
            new IconData(Ear.Right, ToneSpeechReadingType.BCNoResponse),
            new IconData(Ear.Right, ToneSpeechReadingType.BCNoResponse, true),
            new IconData(Ear.Right, ToneSpeechReadingType.UThreshold),
            new IconData(Ear.Right, ToneSpeechReadingType.UThreshold, false, AidedType.Aided),
            new IconData(Ear.Right, ToneSpeechReadingType.FreeField),
            new IconData(Ear.Right, ToneSpeechReadingType.FreeField, false, AidedType.Aided),
            new IconData(Ear.None, ToneSpeechReadingType.FreeField),
            new IconData(Ear.None, ToneSpeechReadingType.FreeField, false, AidedType.Aided),
            new IconData(Ear.Binaural, ToneSpeechReadingType.AC),
            new IconData(Ear.Binaural, ToneSpeechReadingType.AC, false, AidedType.Aided),
            new IconData(Ear.Binaural, ToneSpeechReadingType.BC),
            new IconData(Ear.Binaural, ToneSpeechReadingType.BC, false, AidedType.Aided),
            new IconData(Ear.Binaural, ToneSpeechReadingType.UThreshold),
            new IconData(Ear.Binaural, ToneSpeechReadingType.UThreshold, false, AidedType.Aided)
        };

        /// <summary>
        /// Canvas whose WPF resource lookup, which also walks its ancestors and the application
        /// resources, supplies every geometry.
        /// </summary>
        private Canvas targetCanvas;

        /// <summary>
        /// Only stores its arguments; no resource is looked up until first use.
        /// </summary>
        public DomainIconResolver(Canvas targetCanvas, IconSets? iconSet = null)
        {
            this.targetCanvas = targetCanvas;
            currentIconSet = iconSet;
        }

        public void ChangeIconSet(IconSets iconSet)
        {
            // Returning early on an unchanged set avoids a rebuild; CreateResolver sets
            // currentIconSet to null before calling back here so that this check lets the first
            // build through.
            if (iconSet == currentIconSet) return;
            currentIconSet = iconSet;
            // On the first call, CreateResolver calls back into this method, which fills the new
            // resolver; the code below then clears it and fills it once more.
            if (iconResolver == null)
            {
                CreateResolver();
            }

            // Clearing first keeps rules from a previous icon set out of the first-match order.
            iconResolver.Clear();

            foreach (var iconData in iconsData)
            {
                // The key is the ear and reading type, then optional Masked, Aided and Incorrect
                // suffixes in that fixed order; for example Right, BCNoResponse, masked gives
                // "RightBCNoResponseMasked".
                var resourceKey = $"{iconData.Ear.ToString()}{iconData.ToneSpeechReadingType.ToString()}" +
                                  (iconData.Masked ? "Masked" : string.Empty) +
                                  (iconData.AidedType == AidedType.Aided ? "Aided" : string.Empty) +
                                  (iconData.Incorrect ? "Incorrect" : string.Empty);

                // The icon-set name goes last, so a set only has to supply resources for the icons
                // that differ from the base ones.
                var resourceKeyWithIconSet = resourceKey + iconSet.ToString();

                PathGeometry resource;

                // TryFindResource gives null for a missing key, so the pattern fails and the base
                // key is used instead.
                if (targetCanvas.TryFindResource(resourceKeyWithIconSet) is PathGeometry resourceResource)
                {
                    resource = resourceResource;
                }
                else
                {
                    // FindResource throws when the base key is missing as well, so every entry in
                    // iconsData needs at least a base resource; a resource of another type becomes
                    // null through as.
                    resource = targetCanvas.FindResource(resourceKey) as PathGeometry;
                }

                // The rule compares all five fields, so a query matches only the entry built for
                // that exact combination.
                iconResolver
                    .Register(resource)
                    .AddRule(data =>
                         data.Masked == iconData.Masked && data.AidedType == iconData.AidedType &&
                         data.Ear == iconData.Ear && data.ToneSpeechReadingType == iconData.ToneSpeechReadingType &&
                         data.Incorrect == iconData.Incorrect);
            }
        }

        /// <summary>
        /// A combination not listed in iconsData, such as Ear.None with AC, matches no registered
        /// rule; the result then depends on ResolveFirstMatch.
        /// </summary>
        public PathGeometry Resolve(
            Ear ear,
            ToneSpeechReadingType speechReadingType,
            bool masked,
            AidedType aidedType,
            bool incorrect)
        {
            // Because the build is lazy, the first Resolve loads every icon using the set given to
            // the constructor, or the enum default if there was none.
            if (iconResolver == null)
            {
                CreateResolver();
            }

            return iconResolver.ResolveFirstMatch(new IconData(ear, speechReadingType, masked, aidedType, incorrect));
        }

        private void CreateResolver()
        {
            iconResolver = new ValueResolver<PathGeometry, IconData>();
            var iconSet = currentIconSet.GetValueOrDefault();
            // Clearing the stored set makes the equality check in ChangeIconSet pass for the same
            // value, so the new resolver gets filled.
            currentIconSet = null;
            ChangeIconSet(iconSet);
        }

        /// <summary>
        /// Value-type description of one icon combination, used both for the registration list and
        /// as the query in Resolve.
        /// </summary>
        private struct IconData
        {
            public AidedType AidedType;
            public Ear Ear;
            public bool Incorrect;
            public bool Masked;
            public ToneSpeechReadingType ToneSpeechReadingType;

            /// <summary>
            /// The optional parameters default to unmasked, unaided and not incorrect, which is
            /// what the short entries in iconsData rely on.
            /// </summary>
            public IconData(
                Ear ear,
                ToneSpeechReadingType toneSpeechReadingType,
                bool masked = false,
                AidedType aidedType = AidedType.Unaided,
                bool incorrect = false)
            {
                Ear = ear;
                ToneSpeechReadingType = toneSpeechReadingType;
                Masked = masked;
                AidedType = aidedType;
                Incorrect = incorrect;
            }
        }
    }
}
