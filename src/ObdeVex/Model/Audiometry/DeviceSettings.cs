/*
 * Immutable description of the audiometer that produced a test, serialized as a data contract
 * alongside AudiometryTest.
 */
namespace ObdeVex.Model.Audiometry
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Name = "DeviceSettings", Namespace = "https://www.bralera.com/")]
    public class DeviceSettings : IExtensibleDataObject
    {
        [DataMember]
        public readonly DateTime CalibrationDate;

        [DataMember]
        public readonly string PhonesType1;

        [DataMember]
        public readonly string PhonesType2;

        [DataMember]
        public readonly string ProductName;

        [DataMember]
        public readonly int SerialNumber;

        [DataMember]
        public readonly bool InsertSelected;

        /// <summary>
        /// Only the first two phone entries are kept. A null or empty array leaves both phone types
        /// null, and a single entry sets only PhonesType1.
        /// </summary>
        public DeviceSettings(string[] phones, int serialNumber = 0, bool insertSelected = false, string productName = null, DateTime calibrationDate = default)
        {
            if (phones != null)
            {
                if (phones.Length >= 1)
                    this.PhonesType1 = phones[0];

                if (phones.Length >= 2)
                    this.PhonesType2 = phones[1];
            }

            this.SerialNumber = serialNumber;
            this.InsertSelected = insertSelected;
            
            this.ProductName = productName;
            this.CalibrationDate = calibrationDate;
        }

        /// <summary>
        /// Keeps unrecognized XML members through a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
