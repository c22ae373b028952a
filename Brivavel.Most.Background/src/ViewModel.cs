/*
 * Adapts a Background.Model for WPF binding by turning its change events into PropertyChanged
 * notifications. Assigning Model moves the event handlers from the old model to the new one and
 * points the two nested ProgressViewModel instances at its Common and Download counters. It then
 * announces the dependent properties once. Each ProgressViewModel derives progress, percentage and
 * remaining size from one Progress counter. It announces all of them again whenever the total, the
 * running amount or the finished amount changes. Dispose detaches the model by setting it to null.
 */
using System;
using System.ComponentModel;
using Talritra;
using Talritra.Application;

namespace Brivavel.Most.Background
{
    public class ViewModel : IDisposable, INotifyPropertyChanged
    {
        protected Model model;

        protected CurrentApplication _currentApp =>
            ServiceLocator.GetService<CurrentApplication>();

        public ViewModel()
        {
            Common = new ProgressViewModel();
            Download = new ProgressViewModel();
        }

        public virtual void Dispose()
        {
            Model = null;
        }

        protected void OnPropertyChanged( string name )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Model Model
        {
            get
            {
                return model;
            }
            set
            {
                if ( model != value )
                {
                    Unsubsribe( model );

                    // The progress view models switch first, so their notifications for the new
                    // counters go out before Path and IsProlonged are announced.
                    Common.Model = value?.Common;
                    Download.Model = value?.Download;

                    model = value;

                    Subsribe( model );

                    // Update passes fixed arguments, which the handlers ignore; only the property
                    // names reach listeners.
                    Update();
                }
            }
        }

        private void Subsribe( Model model )
        {
            if ( null != model )
            {
                model.IsProlongedChanged += OnIsProlongedChanged;
                model.PathChanged += OnPathChanged;
            }
        }
        private void Unsubsribe( Model model )
        {
            if ( null != model )
            {
                model.IsProlongedChanged -= OnIsProlongedChanged;
                model.PathChanged -= OnPathChanged;
            }
        }

        #region Common

        public ProgressViewModel Common { get; set; }
        public ProgressViewModel Download { get; set; }

        #endregion

        #region ByFile

        public bool IsProlonged
        {
            get
            {
                return model?.IsProlonged ?? false;
            }
        }

        public string Path
        {
            get
            {
                // Only the file name is shown, so C:\mods\a.pkg gives a.pkg. A null model or an
                // empty path gives an empty string.
                if ( null == model || string.IsNullOrEmpty( model.Path ) ) return string.Empty;

                return System.IO.Path.GetFileName( model.Path );
            }
        }

        private void OnPathChanged( object sender, string e )
        {
            OnPropertyChanged( "Path" );
        }

        private void OnIsProlongedChanged( object sender, bool e )
        {
            OnPropertyChanged( "IsProlonged" );
        }

        private void Update()
        {
            OnPathChanged( this, string.Empty );
            OnIsProlongedChanged( this, false );
        }

        public class ProgressViewModel : INotifyPropertyChanged
        {
            protected Model.Progress model;

            protected void OnPropertyChanged( string name )
            {
                PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public Model.Progress Model
            {
                get
                {
                    return model;
                }
                set
                {
                    if ( model != value )
                    {
                        Unsubsribe( model );

                        model = value;

                        Subsribe( model );

                        Update();
                    }
                }
            }

            private void Subsribe( Model.Progress model )
            {
                if ( null != model )
                {
                    model.TotalChanged += OnTotalChanged;
                    model.ProcessingChanged += OnProgressChanged;
                    model.ProcessedChanged += OnProgressChanged;
                }
            }
            private void Unsubsribe( Model.Progress model )
            {
                if ( null != model )
                {
                    model.TotalChanged -= OnTotalChanged;
                    model.ProcessingChanged -= OnProgressChanged;
                    model.ProcessedChanged -= OnProgressChanged;
                }
            }

            public bool IsActive
            {
                get
                {
                    return model.Processed < model.Total;
                }
            }
            public long Total
            {
                get
                {
                    // Reads 1 while no counter is attached.
                    return model?.Total ?? 1;
                }
            }
            public string TotalAsString
            {
                get
                {
                    return VolumeConverter.FromBytes( Total ).ToString( "0" );
                }
            }

            public long Progress
            {
                get
                {
                    if ( null == model ) return 0;

                    // Finished amount plus the amount in progress. Processing is zeroed each time
                    // Processed grows, so the two are not counted twice.
                    return model.Processed + model.Processing;
                }
            }
            public string ProgressAsString
            {
                get
                {
                    return VolumeConverter.FromBytes( Progress ).ToString( "0" );
                }
            }

            public long PercentageProgress
            {
                get
                {
                    if ( 0 >= Total ) return 0;

                    // Integer division truncates. Processed 300, Processing 50 and Total 1000 give
                    // 35, and a Total of 0 or below gives 0 without dividing.
                    return Progress * 100 / Total;
                }
            }
            public string PercentageProgressAsString
            {
                get
                {
                    return PercentageProgress.ToString() + "%";
                }
            }

            public long Remains
            {
                get
                {
                    if ( null == Model ) return 0;

                    // When Processed plus Processing exceeds Total, the result is negative and
                    // IsDownloading reads false.
                    return Model.Total - ( Model.Processed + Model.Processing );
                }
            }
            public string RemainsAsString
            {
                get
                {
                    return VolumeConverter.FromBytes( Remains ).ToString( "0" );
                }
            }
            public bool IsDownloading
            {
                get
                {
                    return Remains > 0;
                }
            }

            private void OnTotalChanged( object sender, long e )
            {
                OnPropertyChanged( "Total" );
                OnPropertyChanged( "TotalAsString" );

                // Every derived value depends on Total, so a change of total announces them all
                // again.
                OnProgressChanged( sender, e );
            }

            private void OnProgressChanged( object sender, long e )
            {
                OnPropertyChanged( "IsActive" );
                OnPropertyChanged( "IsDownloading" );

                OnPropertyChanged( "PercentageProgress" );
                OnPropertyChanged( "PercentageProgressAsString" );

                OnPropertyChanged( "Progress" );
                OnPropertyChanged( "ProgressAsString" );

                OnPropertyChanged( "Remains" );
                OnPropertyChanged( "RemainsAsString" );
            }

            private void Update()
            {
                // Raises every property once for a newly attached counter, or for none.
                OnTotalChanged( this, 0 );
            }
        }
        #endregion
    }
}
