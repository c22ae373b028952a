namespace Brivavel.Most.Common.Services.ReportServices.LogCollectors
{
    /// <summary>
    /// Описывает типы лог-файлов, собираемых системой
    /// </summary>
    public static class LogTypes
    {
        /// <summary>Тип для лога приложения</summary>
        public const string AppLogType = "app";

        /// <summary>Тип для логов кэша Python клиента</summary>
        public const string PythonLogType = "python";

        /// <summary>Тип для файла диагностики DirectX</summary>
        public const string DxDiagLogType = "dxdiag";

        /// <summary>Тип для информации о датчиках (сенсорах) системы</summary>
        public const string SensorsLogType = "sensors";

        /// <summary>Тип для файла детальной информации о дисках, включая SMART-данные</summary>
        public const string DiskSmartLogType = "smart";

        /// <summary>Тип для информации о системных процессах</summary>
        public const string ProcessLogType = "process";

        /// <summary>Тип для информации о программах в автозагрузке</summary>
        public const string StartupLogType = "startup";

        /// <summary>Тип для файла сетевой конфигурации</summary>
        public const string IpConfigLogType = "ipconfig";

        /// <summary>Тип для файла установленных модификаций</summary>
        public const string InstalledModsLogType = "mods";

        /// <summary>Тип для файла списка системных файлов</summary>
        public const string SystemFilesLogType = "sysfiles";

        /// <summary>Тип для файла журнала событий Windows</summary>
        public const string WindowsEventsLogType = "events";

        /// <summary>Тип для файла списка установленных программ</summary>
        public const string InstalledProgramsLogType = "programs";
    }
}
