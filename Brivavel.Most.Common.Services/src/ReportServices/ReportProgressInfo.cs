namespace Brivavel.Most.Common.Services.ReportServices
{
    /// <summary>
    /// One step of report generation: how far it is (0-100) and what it is doing.
    /// </summary>
    public class ReportProgressInfo
    {
        public double Percentage { get; set; }

        public string Status { get; set; }
    }
}
