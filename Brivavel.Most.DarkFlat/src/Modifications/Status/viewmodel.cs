/*
 * Extends the background modifications view model with a localized one-line summary of install
 * metrics. The constructor builds the summary from the model's current metrics and subscribes to
 * MetricsChanged. Each change rebuilds Metrics, updates Action from the metrics' state and raises
 * change notifications.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

using Brivavel.Most.Background.Modifications;
using Brivavel.Most.Modification.Install;

using Talritra;
using static Talritra.Resources;


namespace Brivavel.Most.DarkFlat.Modifications.Status
{
	using Background;

	public class ViewModel: Background.Modifications.ViewModel
	{
		protected static class Logger
		{
			private static string Message(string key, long value)
				=> string.Format(Talritra.Resources.Message(key), value);

			private static string Message(string key, long value1, string value2)
				=> string.Format(Talritra.Resources.Message(key), value1, value2);

			/// <summary>
			/// Appends one localized phrase for each nonzero count, in the order add, remove,
			/// update, restore, enable, disable. For add, update and restore, the variant that
			/// includes the download size is used when the download amount is nonzero. Example:
			/// Add=3, AddDownload=0 and Remove=1 give the Add phrase with 3 followed by the Remove
			/// phrase with 1. When all counts are zero the result is an empty string.
			/// </summary>
			public static string Generate(Brivavel.Most.Modification.Install.Model metrics)
			{
				StringBuilder builder=new StringBuilder();

				if (metrics.Add>0)
				{
					if (metrics.AddDownload==0)
						builder.AppendFormat(Message("Most.Modifications.Metrics.Add.Format", metrics.Add));
					else
						builder.AppendFormat(Message("Most.Modifications.Metrics.AddDownload.Format", metrics.Add, metrics.AddDownloadAsString));
				}
				if (metrics.Remove>0)
				{
					builder.AppendFormat(Message("Most.Modifications.Metrics.Remove.Format", metrics.Remove));
				}
				if (metrics.Update>0)
				{
					if (metrics.UpdateDownload==0)
						builder.AppendFormat(Message("Most.Modifications.Metrics.Update.Format", metrics.Update));
					else
						builder.AppendFormat(Message("Most.Modifications.Metrics.UpdateDownload.Format", metrics.Update, metrics.UpdateDownloadAsString));
				}
				if (metrics.Restore>0)
				{
					if (metrics.RestoreDownload==0)
						builder.AppendFormat(Message("Most.Modifications.Metrics.Restore.Format", metrics.Restore));
					else
						builder.AppendFormat(Message("Most.Modifications.Metrics.RestoreDownload.Format", metrics.Restore, metrics.RestoreDownloadAsString));
				}
				if (metrics.Enable>0)
				{
					builder.AppendFormat(Message("Most.Modifications.Metrics.Enable.Format", metrics.Enable));
				}
				if (metrics.Disable>0)
				{
					builder.AppendFormat(Message("Most.Modifications.Metrics.Disable.Format", metrics.Disable));
				}

				return builder.ToString();
			}
		}

		public ViewModel(Model model, Brivavel.Most.Background.Model downloadProgress): base(model, downloadProgress)
		{
			model.MetricsChanged+=OnMetricsChanged;
			Metrics=Logger.Generate(model.Metrics);
		}

		public string Metrics { get; protected set; }

		private Brivavel.Most.Modification.Install.Model.States action;

		public Brivavel.Most.Modification.Install.Model.States Action
		{
			get => action;
			protected set
			{
				if (action!=value)
				{
					action=value;
					OnPropertyChanged("Action");
				}
			}
		}

		/// <summary>
		/// Metrics is rebuilt and announced on every change, while Action raises its notification
		/// only when the state actually differs.
		/// </summary>
		private void OnMetricsChanged(object sender, Brivavel.Most.Modification.Install.Model e)
		{
			Metrics=Logger.Generate(e);
			Action=e?.State??0;
			OnPropertyChanged("Metrics");
		}
	}
}
