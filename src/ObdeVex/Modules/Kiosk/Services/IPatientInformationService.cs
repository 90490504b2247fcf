/*
 * Holds patient data keyed by Guid property ids, together with the current staging test. It also
 * offers lookup of a custom input's first value, questionnaire recording, and queuing a message.
 */
using ObdeVex.Modules.Common.Model;
using System;
using System.Collections.Generic;
using ObdeVex.Modules.Kiosk.Model;

namespace ObdeVex.Modules.Kiosk.Services
{
    public interface IPatientInformationService
    {
        Dictionary<Guid, DisplayNameAndValuePair> Data { get; }
        StagingTest Test { get; set; }

        DisplayNameAndValuePair GetData(Guid property);
        void QueueMessage();
        void SetData(Guid property, DisplayNameAndValuePair value);
        bool TryGetFirstValue(string customInputName, out string value);
        void SetQuestionnaire(int callerId, string question, string response);
    }
}
