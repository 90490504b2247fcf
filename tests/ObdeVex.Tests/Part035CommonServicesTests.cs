/*
 * Exercises the shared services one at a time: pairing app arguments out of a custom-scheme URI, a
 * storage folder under the user's application data, a JSON queue that can sign its output, the
 * regional culture, an ear-selection notifier and reading a value through a closure's member
 * expression. Each test builds its service directly and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq.Expressions;
using System.Text;
using Bralera.Common.Services;
using Bralera.Common.Services.Helpers;
using ObdeVex.Common.Tools.Providers;
using ObdeVex.Domain;
using Xunit;

namespace ObdeVex.Tests
{
    public class Part035CommonServicesTests
    {
        public class Patient
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public void UriArgumentsArePairedFromThePathAndAnOddLastKeyGetsAnEmptyValue()
        {
            // The path segments after the host pair up as key then value, so four keys come out,
            // the escaped space is decoded, and the trailing key has no partner.
            var service = new UriSchemaNamedAppArgumentsService("obdevex://open/patient/Ann%20Lee/mode/kiosk/patient/Bob/pcmode");

            Assert.Equal(new[] { "patient", "mode", "patient", "pcmode" }, service.GetKeys());
            Assert.Equal("Ann Lee", service.GetFirstValue("patient"));
            // Duplicate keys keep their order, so GetFirstValue returns the earlier value and
            // GetValues returns both.
            Assert.Equal(new[] { "Ann Lee", "Bob" }, service.GetValues("patient"));
            Assert.True(service.TryGetFirstValue("pcmode", out string pcMode));
            Assert.Equal(string.Empty, pcMode);
            Assert.False(service.TryGetFirstValue("screen", out _));
            // A null URI yields no pairs rather than an exception.
            Assert.Empty(new UriSchemaNamedAppArgumentsService(null).KeyValuePairs);
        }

        [Fact]
        public void DiskStorageProviderCreatesTheFolderUnderApplicationData()
        {
            // A fresh Guid name keeps this run from meeting any other folder and lets the finally
            // block remove exactly this one; a non-recursive delete works because nothing is
            // written into it.
            string sub = "ObdeVexTests-" + Guid.NewGuid().ToString("N");
            var provider = new DiskStorageProvider(sub);
            try
            {
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), sub), provider.StoragePath);
                Assert.True(Directory.Exists(provider.StoragePath));
            }
            finally
            {
                Directory.Delete(provider.StoragePath);
            }
        }

        [Fact]
        public void JsonQueueRoundTripsPlainAndSignedDataAndRejectsATamperedEnvelope()
        {
            string folder = TestCertificate.NewFolder();

            using (var privateKey = new PrivateKeyCertificateProvider(File.ReadAllBytes(Path.Combine(folder, "cert.pfx")), "secret"))
            {
                var queue = new JsonSerializerQueue(privateKey, new PublicKeyCertificateProvider(File.ReadAllBytes(Path.Combine(folder, "cert.cer"))));
                var patient = new Patient { Name = "Ann", Age = 42 };

                var plain = new MemoryStream();
                Assert.True(queue.Serialize(patient, plain));
                // Serialize leaves the stream at its end, so it is rewound before reading.
                plain.Position = 0;
                Assert.Equal("Ann", queue.Deserialize<Patient>(plain).Name);

                var signed = new MemoryStream();
                Assert.True(queue.SignAndSerialize(patient, signed));
                signed.Position = 0;
                Assert.Equal(42, queue.DeserializeSignedData<Patient>(signed).Age);

                // The envelope carries the data as base64; another patient in it breaks the signature.
                string envelope = Encoding.UTF8.GetString(signed.ToArray());
                string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"Name\":\"Ann\",\"Age\":43}"));
                // Swaps the envelope's Data value for a payload with a different age; the NotEqual
                // check proves the pattern matched, so the null result reflects a changed payload.
                string tampered = System.Text.RegularExpressions.Regex.Replace(envelope, "\"Data\":\"[^\"]*\"", "\"Data\":\"" + data + "\"");
                Assert.NotEqual(envelope, tampered);
                Assert.Null(queue.DeserializeSignedData<Patient>(new MemoryStream(Encoding.UTF8.GetBytes(tampered))));
            }
        }

        [Fact]
        public void RegionalCultureIsTheCurrentCultureOffWindows()
        {
            Assert.Equal(CultureInfo.CurrentCulture, RegionalSettingCultureProvider.CurrentCulture);
        }

        [Fact]
        public void EarNotifierRaisesOnlyOnAChange()
        {
            var notifier = new UserChangedEarNotifier();
            var raised = new List<Ear>();
            notifier.SelectedEarChanged = raised.Add;

            notifier.SelectedEar = Ear.Right;
            // Setting the same ear twice raises only once, which is why the list holds a single
            // Right.
            notifier.SelectedEar = Ear.Right;
            notifier.SelectedEar = Ear.Left;

            Assert.Equal(new List<Ear> { Ear.Right, Ear.Left }, raised);
        }

        [Fact]
        public void ExpressionHelperReadsTheMemberValue()
        {
            var patient = new Patient { Name = "Ann" };
            // The captured local reaches the expression tree as a field on a closure object rather
            // than as a constant, so the helper must evaluate that inner member access before
            // reading Name.
            Expression<Func<string>> nameOf = () => patient.Name;

            Assert.Equal("Ann", ExpressionHelper<string>.GetValueFromMemberExpression((MemberExpression)nameOf.Body));
        }
    }
}
