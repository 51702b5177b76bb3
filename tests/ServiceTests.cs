/*
 * xUnit tests that start the update service in-process, talk to it as a WCF client over basic
 * HTTP, and check ping, install, stop, metadata and installer registration. xUnit builds a new
 * instance for each test. Each test therefore gets a freshly started service and a new channel,
 * and Dispose stops the service afterwards. The port read from the settings file builds both the
 * service address and the metadata address. The install tests use temp files as packages and read
 * the service's install log from the common application data folder.
 */
using BaseLib.Project_features.ProgramUpdates;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using Xunit;

namespace ZalneTo.Tests
{
    public class ServiceTests : IDisposable
    {
        #region Fields

        /// <summary>
        /// Requires SUS_Settings.xml beside the test assembly, because GetCurrentSettings returns
        /// null without it and reading Port would then throw.
        /// </summary>
        private readonly int port = SUS_Settings.GetCurrentSettings().Port;
        private readonly TestService service = new TestService();
        private readonly ChannelFactory<ISolbeniaUpdateService> factory;
        private readonly ISolbeniaUpdateService client;

        #endregion

        #region Constructors

        public ServiceTests()
        {
            // Starting the service first means its endpoint is listening by the time a test makes
            // its first call.
            service.CallOnStart();
            factory = new ChannelFactory<ISolbeniaUpdateService>(new BasicHttpBinding(), String.Format("http://localhost:{0}/SUS/", port));
            client = factory.CreateChannel();
        }

        public void Dispose()
        {
            // Abort tears the factory down without a graceful close, which still works when the
            // test has already stopped the service.
            factory.Abort();
            service.CallOnStop();
        }

        #endregion

        #region Methods

        private static string NewPackage()
        {
            string package = Path.GetTempFileName();
            // Writes eight fixed bytes so that the package exists and is not empty, unlike the
            // bare temp file used in the failing case.
            File.WriteAllBytes(package, new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
            return package;
        }

        #endregion

        #region Tests

        [Fact]
        public void PingAnswersTrue()
        {
            Assert.True(client.Ping());
        }

        [Fact]
        public void InstallRunsMsiexecOnThePackage()
        {
            string package = NewPackage();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A fresh GUID folder under temp makes the text this run looks for unique in the log.
            Assert.True(client.Install(new UpdateInfo { PathMSI = package, InstallPath = location }));
            string installLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SOLBENIA", "UpdateService", "InstallLog.txt");
            // The log builds up across runs, so the check looks for this run's "package to
            // location" text instead of comparing the whole file.
            Assert.Contains(String.Format("{0} to {1}", package, location), File.ReadAllText(installLog));
        }

        [Fact]
        public void InstallRefusesMissingPackageAndQuoteAndReportsFailedRun()
        {
            // A package path that doesn't exist and an install path carrying a double quote must
            // each return false.
            Assert.False(client.Install(new UpdateInfo { PathMSI = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), InstallPath = "app" }));
            Assert.False(client.Install(new UpdateInfo { PathMSI = NewPackage(), InstallPath = "app\" TARGETDIR=\"x" }));
            // an empty file is no package: msiexec fails on it
            Assert.False(client.Install(new UpdateInfo { PathMSI = Path.GetTempFileName(), InstallPath = "app" }));
        }

        [Fact]
        public void StopClosesTheEndpoint()
        {
            // Stops the service mid-test, after which the open channel must fail with a
            // communication error instead of answering.
            service.CallOnStop();
            Assert.ThrowsAny<CommunicationException>(() => client.Ping());
        }

        [Fact]
        public void MexAnswersMetadataRequest()
        {
            // Queries the metadata exchange endpoint at /mex on the same port, which is separate
            // from the /SUS/ service address.
            var mex = new MetadataExchangeClient(new Uri(String.Format("http://localhost:{0}/mex", port)), MetadataExchangeClientMode.MetadataExchange);
            Assert.NotNull(mex.GetMetadata());
        }

        [Fact]
        public void InstallerRegistersTheServiceToStartAutomatically()
        {
            // Single fails the test unless the project installer holds exactly one
            // ServiceInstaller.
            ServiceInstaller installer = new ProjectInstaller().Installers.OfType<ServiceInstaller>().Single();
            Assert.Equal(service.ServiceName, installer.ServiceName);
            Assert.Equal(ServiceStartMode.Automatic, installer.StartType);
        }

        #endregion
    }
}
