using Nuggets.PrintyMcPrintface;

namespace ObdeVex.Modules.Common.ViewModels
{
    /// <summary>
    /// A printout header made of the custom data header beside a module's information header
    /// (patient, examiner, test date, device).
    /// </summary>
    public class CombinedPrintHeaderViewModel : DocumentMetaData
    {
        public CombinedPrintHeaderViewModel(CustomDataPrintPreviewViewModel customData, InformationHeaderViewModel informationHeader)
        {
            CustomData = customData;
            InformationHeader = informationHeader;
        }

        public CustomDataPrintPreviewViewModel CustomData { get; }

        public InformationHeaderViewModel InformationHeader { get; }
    }
}
