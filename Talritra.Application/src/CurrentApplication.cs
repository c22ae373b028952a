/*
 * Holds the running application's shared state and drives its shutdown. Initialize must run first:
 * it sets the identity, builds Executable from the assembly, and builds Configuration and Logger
 * on the same data path. RunAndClose stores a ProcessStartInfo in RunOnClose before asking WPF to
 * shut down.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Talritra.Application.Handler;
using Talritra.Application.Model;
using Talritra.Factory;
using Talritra.Model;
using WpfApplication = System.Windows.Application;

namespace Talritra.Application
{
    public class CurrentApplication
    {
        public bool Available;
        public Guid Id;
        public AssemblyInfo AssemblyInfo;
        public Configuration Configuration;
        public Logger Logger;
        public ProcessStartInfo RunOnClose;
        public Handlers Handlers;

        public event ExitEventHandler Exit;

        public void Initialize(Guid id, AssemblyInfo assemblyInfo, string dataPath)
        {
            Available      = true;
            Id             = id;
            AssemblyInfo   = assemblyInfo;
            Executable     = Talritra.Factory.Executable.Generate(assemblyInfo.Assembly);
            Configuration  = new Configuration(dataPath);
            Logger         = new Logger(dataPath);
            MainWindow     = new Model.MainWindow();
            MessageBox     = new Model.MessageBox();
            Upgrade        = new Model.Upgrade();
            Handlers       = new Handlers();
        }
        
        public void Uninitialize()
        {
            // Raises Exit with the current WPF application as sender and null arguments; clearing
            // the event afterwards means a second call raises nothing.
            Exit?.Invoke(WpfApplication.Current, null);
            Exit = null;
        }

        public Talritra.Model.Executable Executable { get; private set; }
        public Model.MainWindow MainWindow { get; set; }
        public Model.MessageBox MessageBox { get; set; }
        public Model.Upgrade Upgrade { get; set; }
        
        public void RunAndClose(ProcessStartInfo runOnClose) 
        {
            // A null argument keeps any RunOnClose value set earlier instead of clearing it.
            if (runOnClose != null)
                RunOnClose = runOnClose;

            Shutdown();
        }

        public void Shutdown()
        {
            // Does nothing when no WPF application is current.
            WpfApplication.Current?.Shutdown();
        }
    }
}
