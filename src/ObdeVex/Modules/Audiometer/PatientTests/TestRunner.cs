/*
 * Runs one audiometer test for a patient and turns its result into a test record.
 * RunAudiometerTest produces an AudiometryTest, which is serialized to XML and stored as UTF-8
 * bytes on a test named Audiogram that comes from the injected factory. The method then looks up
 * the device by the serial number the run reported and raises its calibration date.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ObdeVex.Common;
using ObdeVex.Common.DatabaseProviders;
using ObdeVex.Domain;
using ObdeVex.Model;
using ObdeVex.Model.Audiometry;
using ObdeVex.Tests.Audiometer;
using Bralera.DataProvider;
using Bralera.DataProvider.Factories;

namespace ObdeVex.Modules.Audiometer.PatientTests
{
    class TestRunner : ISinglePatientTest
    {
        private readonly IDatabase _database;
        private readonly Bralera.DataProvider.Factories.ITestFactory _testFactory;

        public TestRunner(IDatabaseProvider databaseProvider, ITestFactory testFactory)
        {
            _database = databaseProvider?.Database;
            _testFactory = testFactory;
        }

        public string Name => "Audiometer Test";


        public ITest Run(IPatient patient)
        {
            // The using block disposes the runner only after the result, serial number and
            // calibration have been read.
            using (var tst = new RunAudiometerTest())
            {
                var audiometerTest = tst.Run();
                // A null result returns null, and no test record is created.
                if (audiometerTest == null)
                    return null;
                var serializer = new XmlSerializer(typeof(AudiometryTest));
                var sw = new StringWriter();
                serializer.Serialize(sw, audiometerTest);
                sw.Close();
                var data = sw.ToString();

                var test = _testFactory.CreateNewTest();
                test.Name = "Audiogram";
                test.Data = Encoding.UTF8.GetBytes(data);

                //check for device and update calibration date
                var serial = tst.SerialNumber ?? "";
                var calibration = tst.Calibration;
                Device device = null;

                var devices = ServiceLocator.Instance.DeviceService.GetDevices().Result;
                // The first device whose serial matches is used. A null serial is compared as the
                // empty string, so it can match a device whose stored serial is empty.
                foreach (var tmpDevice in devices)
                {
                    if (tmpDevice.SerialNumber == serial)
                    {
                        device = tmpDevice;
                        break;
                    }
                }
                // With no match, a new Device starts with the run's serial and calibration date.
                if (device == null)
                {
                    device = new Device();
                    device.SerialNumber = serial;
                    device.CalibrationDate = calibration;
                }
                // The date only moves forward: a stored date earlier than the run's calibration is
                // replaced, and a later one is kept.
                if (device.CalibrationDate < calibration)
                    device.CalibrationDate = calibration;

                return test;
            }
        }
    }
}
