/*
 * Sends an audiometry test to Cority. It checks the input and the selected employee, converts the
 * test to the API model using the configured date format, and stamps the employee's organisational
 * fields and the examiner onto the model. It then posts the model through a newly built web
 * request. Both the synchronous and the asynchronous path return a SendDataResult: Success when
 * the post returns a response, and Warning with a message otherwise. CurrentEmployee and
 * SelectedExaminer are caller-set state that every send reads.
 */
using System;
using ObdeVex.Model.Audiometry;
using Bralera.CorityIntegration.Infrastructure.Consumer;
using Bralera.CorityIntegration.Infrastructure.Providers;
using Bralera.CorityIntegration.Model.AudiometricTest;
using Bralera.CorityIntegration.Model.Common;
using Bralera.CorityIntegration.Model.Employee;
using Bralera.CorityIntegration.Model.User;
using Bralera.CorityIntegration.Services;
using Bralera.CorityIntegration.Services.AudiometryTest;
using Bralera.Common.Logging;
using Bralera.UserNotification.WPF;

namespace CorityAPI.Integration.Module.Providers
{
    public class SendAudiometryDataService 
    {
        private ICorityUrlProvider corityUrlProvider; 

        private DateFormatProvider dateFormatProvider;

        private ILogger logger;

        private MessageBoxNotificationService notificationService;

        private ITokenProvider tokenProvider;

        public SendAudiometryDataService(ITokenProvider tokenProvider, ICorityUrlProvider corityUrlProvider, ILogger logger, DateFormatProvider dateFormatProvider, MessageBoxNotificationService notificationService)
        {
            this.corityUrlProvider = corityUrlProvider;
            this.tokenProvider = tokenProvider;
            this.logger = logger;
            this.notificationService = notificationService;

            this.dateFormatProvider = dateFormatProvider;
        }

        /// <summary>
        /// Must be set before sending; when it is null, a send returns a Warning without calling
        /// the API.
        /// </summary>
        public EmployeeModel CurrentEmployee { get; set; }

        /// <summary>
        /// Not checked before use: PrepareAudiometricTestModel reads its id, so it must be set
        /// before either send method runs.
        /// </summary>
        public UserModel SelectedExaminer { get; set; }

        public SendDataResult SendDataToCorityDatabase(AudiometryTest audiometryTest)
        {
            if (audiometryTest == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Audiometry test wasn't downloaded!");
            }

            if (CurrentEmployee == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Current Employee is empty!");
            }

            AudiometricTestModel audiometricTestModel = PrepareAudiometricTestModel(audiometryTest);

            // A new consumer and request are built on every call, so each send picks up the
            // current token and URL providers' state.
            var service = new AudiometricTestCorityWebRequest(new CorityAPIConsumer<AudiometricTestModel, AudiometricTestResponse>(tokenProvider, corityUrlProvider, logger, notificationService));
            var result = service.Post(audiometricTestModel);

            // A null response is the only failure signal checked here and is reported as a
            // Warning, not as an exception.
            if (result == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Can't send data");
            }

            return new SendDataResult(ESendDataResultType.Success, "Data has been sent!");
        }

        /// <summary>
        /// Mirrors SendDataToCorityDatabase but awaits PostAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<SendDataResult> SendDataToCorityDatabaseAsync(AudiometryTest audiometryTest)
        {
            if (audiometryTest == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Audiometry test wasn't downloaded!");
            }

            if (CurrentEmployee == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Current Employee is empty!");
            }

            var audiometricTestModel = PrepareAudiometricTestModel(audiometryTest);

            var service = new AudiometricTestCorityWebRequest(new CorityAPIConsumer<AudiometricTestModel, AudiometricTestResponse>(tokenProvider, corityUrlProvider, logger, notificationService));
            // ConfigureAwait(false) lets the rest of the method run off the caller's
            // synchronization context. Callers must switch back to the UI thread before touching
            // UI.
            var result = await service.PostAsync(audiometricTestModel).ConfigureAwait(false);

            if(result == null)
            {
                return new SendDataResult(ESendDataResultType.Warning, "Can't send data");
            }

            return new SendDataResult(ESendDataResultType.Success, "Data has been sent!");
        }

        private AudiometricTestModel PrepareAudiometricTestModel(AudiometryTest audiometryTest)
        {
            // The converter produces the test fields in the configured .NET-style date format. The
            // location and organisation fields are then copied from CurrentEmployee, overwriting
            // whatever the converter set.
            AudiometricTestModel corityAudiometricTest = CorityFormatConverter.ConvertToAudiometricTest(audiometryTest, dateFormatProvider.DotNetStyleDateFormat);

            corityAudiometricTest.building = CurrentEmployee.building;
            corityAudiometricTest.department = CurrentEmployee.department;
            corityAudiometricTest.division = CurrentEmployee.division;
            corityAudiometricTest.floorArea = CurrentEmployee.floorArea;
            corityAudiometricTest.geographicLocation = CurrentEmployee.geographicLocation;
            corityAudiometricTest.healthCenter = CurrentEmployee.healthCenter;
            corityAudiometricTest.location = CurrentEmployee.location;
            corityAudiometricTest.organization = CurrentEmployee.organization;

            // Employee and examiner are sent as id-only references, not full objects.
            corityAudiometricTest.employee = new ItemId { id = CurrentEmployee.id };
            corityAudiometricTest.administeredBy = new ItemId { id = SelectedExaminer.id };

            return corityAudiometricTest;
        }
    }

    /// <summary>
    /// Outcome category of a send. Every failure, whether from validation or from the API, is
    /// reported as Warning.
    /// </summary>
    public enum ESendDataResultType
    {
        Success,
        Warning
    }

    /// <summary>
    /// Immutable outcome of a send, pairing the category with a message for the user.
    /// </summary>
    public class SendDataResult
    {
        public SendDataResult(ESendDataResultType type, string message)
        {
            this.Message = message;
            this.Type = type;
        }

        public string Message { get; private set; }

        public ESendDataResultType Type { get; private set; }
    }
}
