/*
 * Registers the program as a Windows service at install time, running it under the LocalSystem
 * account and starting it automatically with the system.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace SelviNex.M3Services
{
    /// <summary>
    /// RunInstaller(true) lets installation tools such as InstallUtil find and run this class in
    /// the assembly.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();

            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;

            // serviceInstaller1
            this.serviceInstaller1.Description = "M3Services for Rover ERP";
            this.serviceInstaller1.DisplayName = "M3Services";
            this.serviceInstaller1.ServiceName = "M3Services";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                        this.serviceProcessInstaller1,
                        this.serviceInstaller1});
        }
    }
}
