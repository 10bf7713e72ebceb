using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

// The app's state is static (AppLogic, the device's network and storage): the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorviRen.Tests
{
    /// <summary>
    /// Once a test run: a data folder of the tests' own (ANDROID_DATA) and the news portal's stand-in on a free
    /// port, with the proxy pointed at it.
    /// </summary>
    public class Portal : IDisposable
    {
        public Portal()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(Path.GetTempPath(), "dorviren-tests-" + Guid.NewGuid().ToString("N")));
            this.Server = new NewsPortal.Server(0);
            this.Server.Start();

            var proxy = new WebProxy("127.0.0.1", this.Server.Port);
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
        }

        public NewsPortal.Server Server { get; private set; }

        public void Dispose()
        {
            this.Server.Stop();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<Portal>
    {
    }
}
