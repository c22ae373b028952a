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
    public static class Current
    {
        public static bool Available;
        public static Guid Id;
        public static AssemblyInfo AssemblyInfo;
        public static Configuration Configuration;
        public static Logger Logger;
        public static ProcessStartInfo RunOnClose;
        public static Handlers Handlers;

        public static event ExitEventHandler Exit;

        public static void Initialize(Guid id, AssemblyInfo assemblyInfo, string dataPath)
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
        
        public static void Uninitialize()
        {
            // Handlers receive the current WPF application as sender, or null if none exists, and
            // always get null event arguments.
            Exit?.Invoke(WpfApplication.Current, null);
            // Clearing the subscribers means a second call raises nothing, so each handler runs at
            // most once.
            Exit = null;
        }

        /// <summary>
        /// This is set only by Initialize, from the assembly in assemblyInfo.
        /// </summary>
        public static Talritra.Model.Executable Executable { get; private set; }
        public static Model.MainWindow MainWindow { get; set; }
        public static Model.MessageBox MessageBox { get; set; }
        public static Model.Upgrade Upgrade { get; set; }
        
        public static void RunAndClose(ProcessStartInfo runOnClose) 
        {
            // A null argument keeps any RunOnClose set earlier instead of clearing it, and
            // shutdown still proceeds.
            if (runOnClose != null)
                RunOnClose = runOnClose;

            Shutdown();
        }

        public static void Shutdown()
        {
            // This does nothing when no WPF application object exists.
            WpfApplication.Current?.Shutdown();
        }
    }
}
