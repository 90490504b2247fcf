/*
 * Holds the currently selected reading options, such as ear, conduction, masking, aided state,
 * no-response and syllabication. It raises ReadingTypeModelChanged with the property's name
 * whenever one of them actually changes. Every setter goes through SetField, so assigning an equal
 * value raises nothing.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ObdeVex.Domain;
using ObdeVex.Model.Audiometry;

namespace ObdeVex.Common.AudiometryChart.Model
{
    public class ReadingTypeHolder
    {
        private AidedType aidedType;

        private ConductionType conductionType;

        private Ear earOnSelectedGraph;

        private bool masked;

        private bool noResponse;

        private Ear selectedEar;

        private Syllabication syllabication;

        public ReadingTypeHolder()
        {
            // This goes through the property setter, but no handler can be attached yet inside the
            // constructor, so no event reaches anyone.
            SelectedEar = Ear.None;
        }

        public AidedType AidedType
        {
            get => aidedType;
            set => SetField(ref aidedType, value);
        }

        public ConductionType ConductionType
        {
            get => conductionType;
            set => SetField(ref conductionType, value);
        }

        public Ear EarOnSelectedGraph
        {
            get => earOnSelectedGraph;
            set => SetField(ref earOnSelectedGraph, value);
        }

        public bool Masked
        {
            get => masked;
            set => SetField(ref masked, value);
        }

        public bool NoResponse
        {
            get => noResponse;
            set => SetField(ref noResponse, value);
        }

        public Ear SelectedEar
        {
            get => selectedEar;
            set => SetField(ref selectedEar, value);
        }

        public Syllabication Syllabication
        {
            get => syllabication;
            set => SetField(ref syllabication, value);
        }

        /// <summary>
        /// The class does not implement INotifyPropertyChanged, so listeners must subscribe to this
        /// event directly to see changes.
        /// </summary>
        public event PropertyChangedEventHandler ReadingTypeModelChanged;

        /// <summary>
        /// CallerMemberName fills caller with the calling property's name, for example "Masked";
        /// every field here is an enum or a bool, so target is never null.
        /// </summary>
        private bool SetField<T>(ref T target, T value, [CallerMemberName] string caller = null)
        {
            if (target.Equals(value)) return false;

            target = value;

            // The field is updated before the event fires, so handlers that read the property see
            // the new value.
            ReadingTypeModelChanged?.Invoke(this, new PropertyChangedEventArgs(caller));

            return true;
        }
    }
}
