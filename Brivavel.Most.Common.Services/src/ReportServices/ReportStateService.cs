using System.ComponentModel;

namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// The state of the report being generated, shared by the tray and the information screen, so
    /// each sees a report that the other started. The property names match the information view
    /// model's, which forwards these changes under the same names.
    /// </summary>
    public class ReportStateService : INotifyPropertyChanged
    {
        public static ReportStateService Instance { get; } = new ReportStateService();

        private bool _isReportGenerating;
        private string _reportStatus;
        private double _reportProgress;

        private ReportStateService()
        {
        }

        public bool IsReportGenerating
        {
            get => _isReportGenerating;
            set
            {
                _isReportGenerating = value;
                OnPropertyChanged(nameof(IsReportGenerating));
            }
        }

        public string ReportStatus
        {
            get => _reportStatus;
            set
            {
                _reportStatus = value;
                OnPropertyChanged(nameof(ReportStatus));
            }
        }

        public double ReportProgress
        {
            get => _reportProgress;
            set
            {
                _reportProgress = value;
                OnPropertyChanged(nameof(ReportProgress));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
