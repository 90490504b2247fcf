using Prism.Mvvm;

namespace ObdeVex.Modules.Common.Model
{
    /// <summary>
    /// One custom data field of a patient as the patient details edit it: the attribute's id and
    /// name, and the patient's value. Editing the value raises <see cref="ValueChanged"/>.
    /// </summary>
    public class PatientCustomDataItem : BindableBase
    {
        private string value;

        public delegate void ValueChangedHandler(int id, string name, string value);

        public event ValueChangedHandler ValueChanged;

        public int Id { get; set; }

        public string Name { get; set; }

        public string Value
        {
            get => value;
            set
            {
                if (SetProperty(ref this.value, value))
                {
                    ValueChanged?.Invoke(Id, Name, value);
                }
            }
        }
    }
}
