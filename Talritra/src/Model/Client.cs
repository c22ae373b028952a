using System;

namespace Talritra.Model
{
    /// <summary>
    /// A game client folder and what its files say: version, realm, the platform that installed
    /// it, its programs and its modification folders.
    /// </summary>
    public class Client
    {
        private bool isActive;

        public Client()
        {
        }

        /// <summary>
        /// Copies everything but the listeners of IsActiveChanged.
        /// </summary>
        public Client(Client client)
        {
            Path = client.Path;
            Platform = client.Platform;
            Abbreviation = client.Abbreviation;
            Realm = client.Realm;
            Version = client.Version;
            Extensions = client.Extensions;
            Runner = client.Runner;
            Executables = client.Executables;
            isActive = client.isActive;
        }

        public string Path { get; set; }

        /// <summary>
        /// "Launcher", "GameCenter" or "Steam".
        /// </summary>
        public string Platform { get; set; }

        public string Abbreviation { get; set; }

        public string Realm { get; set; }

        public string Version { get; set; }

        public Extensions Extensions { get; set; } = new Extensions();

        public Runner Runner { get; set; } = new Runner();

        public Executables Executables { get; set; } = new Executables();

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive != value)
                {
                    isActive = value;
                    IsActiveChanged?.Invoke(this, value);
                }
            }
        }

        public event EventHandler<bool> IsActiveChanged;
    }
}
