/*
 * Implements IPatientInformationService without keeping or sending anything. Writes are discarded,
 * reads give default or a failed lookup, and the queue attempt reports false.
 */
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Kiosk.Model;
using ObdeVex.Modules.Kiosk.Services;
using System;
using System.Collections.Generic;

namespace ObdeVex.Modules.KioskEditor.FakeServices
{
	class FakePatientInformationService : IPatientInformationService
	{
		/// <summary>
		/// Starts empty, and no member of this class adds to it.
		/// </summary>
		public Dictionary<Guid, DisplayNameAndValuePair> Data { get; } = new Dictionary<Guid, DisplayNameAndValuePair>();

		public StagingTest Test { get; set; }

		DisplayNameAndValuePair IPatientInformationService.GetData(Guid property)
		{
			return default;
		}
		
		public void SetData(Guid property, DisplayNameAndValuePair value)
		{ }

		public bool TryGetFirstValue(string customInputName, out string value)
		{
			// The out value is null and the result is false, so every lookup reports no match.
			value = null;
			return false;
		}

		public bool TryToQueueIncompleteDataMessage()
		{
			return false;
		}

		void IPatientInformationService.SetQuestionnaire(int callerId, string question, string response)
	    {
	    }

	    void IPatientInformationService.QueueMessage()
	    {
	    }
    }
}
