/*
 * Windows service that, on start, reads the configured port and opens a WCF host for
 * SolbeniaUpdateService on localhost. The host has a basic HTTP endpoint under /SUS/ and a
 * metadata exchange endpoint under /mex. Stopping closes and clears the host, so a later start
 * builds a fresh one. A start failure is logged and rethrown.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;

namespace ZalneTo
{
    public class SUService : ServiceBase
    {
        #region Properties

        internal static string SERVICE_NAME = "ZalneTo";

        #endregion

        #region View
        public static void Main()
        {
            ServiceBase.Run(new SUService());
        }

        #endregion

        #region Fields  

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the open WCF host between OnStart and OnStop, and is null while the service is
        /// stopped.
        /// </summary>
        public ServiceHost serviceHost = null;

        #endregion

        #region Constructors

        public SUService()
        {
            this.ServiceName = SERVICE_NAME;
        }

        #endregion

        #region Methods

        protected override void OnStart(string[] args)
        {
            Logger.LogMessage("Try to start service...");
            // A host left over from an earlier start is closed before it is replaced, so two hosts
            // do not compete for the same port.
            if (serviceHost != null)
            {
                serviceHost.Close();
            }
            try
            {
                BaseLib.Project_features.ProgramUpdates.SUS_Settings settings = BaseLib.Project_features.ProgramUpdates.SUS_Settings.GetCurrentSettings();
                // Without settings there is no port, so the start fails through the catch below.
                if (settings == null) throw new Exception("Settings is null! Can't get port for start service!");
                int port = settings.Port;

                // For port 8080 this gives host localhost, port 8080 and path /SUS/, and metadata
                // is served on the same port under /mex.
                string baseAddress = String.Format(@"http://localhost:{0}/SUS/", port);

                serviceHost = new ServiceHost(typeof(SolbeniaUpdateService));
                serviceHost.AddServiceEndpoint(typeof(ISolbeniaUpdateService), new BasicHttpBinding(), new Uri(baseAddress));
                // ServiceMetadataBehavior lets the host publish the contract description that the
                // mex endpoint serves.
                serviceHost.Description.Behaviors.Add(new ServiceMetadataBehavior());
                serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexHttpBinding(), String.Format("http://localhost:{0}/mex", port));
                serviceHost.Open();
                Logger.LogMessage(String.Format("Service was started successfully: {0}",baseAddress));
            }
            catch (Exception ex)
            {
                Logger.LogExeption(ex, "Error at start service!");
                // Rethrowing makes the service start fail instead of leaving it running without a
                // host.
                throw;
            }
        }

        protected override void OnStop()
        {
            if (serviceHost != null)
            {
                serviceHost.Close();
                serviceHost = null;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "ZalneTo";
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
