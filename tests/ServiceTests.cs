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

        private readonly int port = SUS_Settings.GetCurrentSettings().Port;
        private readonly TestService service = new TestService();
        private readonly ChannelFactory<ISolbeniaUpdateService> factory;
        private readonly ISolbeniaUpdateService client;

        #endregion

        #region Constructors

        public ServiceTests()
        {
            service.CallOnStart();
            factory = new ChannelFactory<ISolbeniaUpdateService>(new BasicHttpBinding(), String.Format("http://localhost:{0}/SUS/", port));
            client = factory.CreateChannel();
        }

        public void Dispose()
        {
            factory.Abort();
            service.CallOnStop();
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
            string package = Path.GetTempFileName();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.True(client.Install(new UpdateInfo { PathMSI = package, InstallPath = location }));
            string installLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SOLBENIA", "UpdateService", "InstallLog.txt");
            Assert.Contains(String.Format("{0} to {1}", package, location), File.ReadAllText(installLog));
        }

        [Fact]
        public void InstallRefusesMissingPackageAndQuote()
        {
            Assert.False(client.Install(new UpdateInfo { PathMSI = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()), InstallPath = "app" }));
            Assert.False(client.Install(new UpdateInfo { PathMSI = Path.GetTempFileName(), InstallPath = "app\" TARGETDIR=\"x" }));
        }

        [Fact]
        public void StopClosesTheEndpoint()
        {
            service.CallOnStop();
            Assert.ThrowsAny<CommunicationException>(() => client.Ping());
        }

        [Fact]
        public void MexAnswersMetadataRequest()
        {
            var mex = new MetadataExchangeClient(new Uri(String.Format("http://localhost:{0}/mex", port)), MetadataExchangeClientMode.MetadataExchange);
            Assert.NotNull(mex.GetMetadata());
        }

        [Fact]
        public void InstallerRegistersTheServiceToStartAutomatically()
        {
            ServiceInstaller installer = new ProjectInstaller().Installers.OfType<ServiceInstaller>().Single();
            Assert.Equal(service.ServiceName, installer.ServiceName);
            Assert.Equal(ServiceStartMode.Automatic, installer.StartType);
        }

        #endregion
    }
}
