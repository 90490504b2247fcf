/*
 * Wraps the shared audiometer interop singleton in an object whose startTest and status delegates
 * let a caller start a test and poll its state. The constructor binds both delegates to this
 * instance's own methods, and each instance gets a new GUID string as its id.
 */
using System;
using System.Threading.Tasks;
using ObdeVex.Modules.Audiometer.Tests.Audiometer;
using Bralera.Hardware.Audiometer;


namespace ObdeVex.Modules.Audiometer.Interop
{
    public class AI
    {
        public string id = Guid.NewGuid().ToString();
        public Func<object, Task<object>> startTest;
        public Func<object, Task<object>> status;
        public AI()
        {
            startTest = StartTest;
            status = Status;
        }

        AudiometerInteropSingleton Interop => AudiometerInteropSingleton.Instance;

        public async Task<object> StartTest(object data)
        {
            Interop.StartTest();
            return null;

        }
        public async Task<object> Status(object data)
        {
            // Null until a test has been started; after that it is a new TestStatus snapshot of
            // the running test.
            return Interop.Status;
        }
    }
}
