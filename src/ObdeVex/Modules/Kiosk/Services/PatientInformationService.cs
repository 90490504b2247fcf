/*
 * Collects the input of one kiosk session: form field values keyed by GUID, questionnaire answers
 * keyed by caller id, and the staging test. QueueMessage takes a snapshot of them as printout
 * data, hands it to the message enqueuer on a thread-pool task, and then clears the session.
 * DeclaredData separately lists the field GUIDs declared by the patient-form slides of the current
 * application descriptor. It is rebuilt at construction and each time the descriptor-changed event
 * fires.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.ApplicationDefinition;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services.Printing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class PatientInformationService : IPatientInformationService
    {
        private readonly IAppDescryptorService appDefinitionService;
        private readonly KioskPrintoutDataProvider kioskPrintoutDataProvider;
        private readonly KioskPrintoutMessageEnqueuer kioskPrintoutMailSendingService;
        private StagingTest test;
        /// <summary>
        /// Holds only the fields set during this session; GetData returns a default value for any
        /// other key.
        /// </summary>
        public Dictionary<Guid, DisplayNameAndValuePair> Data { get; } = new Dictionary<Guid, DisplayNameAndValuePair>();
        public IList<Guid> DeclaredData = new List<Guid>();
        public Dictionary<int, KeyValuePair<string, string>> QuestionnaireResults { get; } = new Dictionary<int, KeyValuePair<string, string>>();

        public PatientInformationService(
            IAppDescryptorService appDefinitionService,
            KioskPrintoutMessageEnqueuer kioskPrintoutMailSendingService,
            KioskPrintoutDataProvider kioskPrintoutDataProvider
            )
        {
            this.appDefinitionService = appDefinitionService;
            this.kioskPrintoutMailSendingService = kioskPrintoutMailSendingService;
            this.kioskPrintoutDataProvider = kioskPrintoutDataProvider;
            if(appDefinitionService.ApplicationDescryptor is not null)
            {
                LoadPatientData(appDefinitionService.ApplicationDescryptor);
            }

            appDefinitionService.ApplicationDescryptorChanged += AppDefinitionService_ApplicationDescryptorChanged;
        }

        public StagingTest Test
        {
            get => test;
            set
            {
                if (test != value)
                {
                    test = value;
                }
            }
        }

        public DisplayNameAndValuePair GetData(Guid key)
        {
            if (Data.ContainsKey(key))
            {
                return Data[key];
            }

            return default;
        }

        public void QueueMessage()
        {
            // A message is sent when any field has a non-empty value, a test is set, or a
            // questionnaire answer exists. For example, a session with only empty fields and no
            // test sends nothing. The session is cleared either way.
            if (Data.Any(field => !String.IsNullOrEmpty(field.Value.Value)) || Test is not null || QuestionnaireResults.Any())
            {
                // The snapshot is taken before Task.Run because ClearData runs right away,
                // possibly before the task starts. The lists passed to the provider are new lists
                // made by ToList, so clearing the dictionaries does not empty them.
                var dataCopy = GetPrintoutDataInstance();

                Task.Run(() => kioskPrintoutMailSendingService.EnqueueMessageSendingAsync(dataCopy));
            }

            ClearData();
        }

        public void SetData(Guid key, DisplayNameAndValuePair value)
        {
            if (Data.ContainsKey(key))
            {
                Data[key] = value;
            }
            else
            {
                Data.Add(key, value);
            }
        }

        public void SetQuestionnaire(int callerId, string question, string response)
        {
            var kv = new KeyValuePair<string, string>(question, response);
            // Setting the same callerId again replaces its earlier question and answer, so each
            // caller adds at most one entry.
            QuestionnaireResults[callerId] = kv;
        }

        public bool TryGetFirstValue(string customInputName, out string value)
        {
            // Takes the first match in dictionary enumeration order. It succeeds when that entry's
            // Value is non-null, so an empty string still counts as found.
            var res = Data.FirstOrDefault(k => k.Value.InputName == customInputName);
            if (res.Value.Value is not null)
            {
                value = res.Value.Value;
                return true;
            }

            value = null;
            return false;
        }
        private void AppDefinitionService_ApplicationDescryptorChanged(object sender, EventArgs e)
        {
            LoadPatientData(appDefinitionService.ApplicationDescryptor);
        }

        private void ClearData()
        {
            // DeclaredData is kept, because it depends on the descriptor rather than on the
            // session.
            Data.Clear();
            QuestionnaireResults.Clear();
            Test = null;
        }

        private KioskPrintoutData GetPrintoutDataInstance()
        {
            return kioskPrintoutDataProvider.GetPrintoutDataInstance(
                Test,
                Data.Select(field => field.Value).ToList(),
                QuestionnaireResults.Select(result => result.Value).ToList()
            );
        }

        private void LoadPatientData(ApplicationDescryptor applicationDescryptor)
        {
            // The list is cleared first, so a null descriptor leaves it empty.
            DeclaredData.Clear();
            if (applicationDescryptor is null)
            {
                return;
            }

            // Only slides whose SlideType is "PatientForm" count. A child with no "Guid" property
            // gets a new one through SetPropertyValue. A malformed stored value makes Guid.Parse
            // throw.
            var patientForms = applicationDescryptor.ViewsOrder.Where(e => e.SlideType == "PatientForm");
            foreach (var patientForm in patientForms)
            {
                var children = patientForm.Children;
                if (children != null)
                {
                    foreach(var child in children)
                    {
                        if(child.TryGetPropertyValue("Guid", out string stringGuid))
                        {
                            DeclaredData.Add(Guid.Parse(stringGuid));
                        }
                        else
                        {
                            Guid newGuid = Guid.NewGuid();
                            DeclaredData.Add(newGuid);
                            child.SetPropertyValue("Guid", newGuid.ToString());
                        }
                    }
                }
            }
        }
    }
}
