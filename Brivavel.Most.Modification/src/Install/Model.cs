/*
 * The outcome of an install plan. State says whether to install, update or remove, and stays
 * Unknown when no change applies or inputs are missing. The Int64 fields hold the number of
 * modifications for each kind of change, plus download totals in bytes for adds, restores and
 * updates. The AsString properties convert those byte totals through the volume converter and
 * format them with no decimal places.
 */
using Brivavel.Model;
using Brivavel.Most.Modification.Model;
using Talritra.Factory;
using System;

namespace Brivavel.Most.Modification.Install
{
    public class Model
    {
        public enum States
        {
            Unknown,
            Install,
            Update,
            Remove,
        }

        public Int64 Add;
        public Int64 AddDownload;

        public Int64 Remove;
        public Int64 Restore;
        public Int64 RestoreDownload;

        public Int64 Update;
        public Int64 UpdateDownload;

        public Int64 Disable;
        public Int64 Enable;

        public String AddDownloadAsString
        {
            get
            {
                return Talritra.Application.VolumeConverter.FromBytes(this.AddDownload).ToString("0");
            }
        }
        public String RestoreDownloadAsString
        {
            get
            {
                return Talritra.Application.VolumeConverter.FromBytes(this.RestoreDownload).ToString("0");
            }
        }
        public String UpdateDownloadAsString
        {
            get
            {
                return Talritra.Application.VolumeConverter.FromBytes(this.UpdateDownload).ToString("0");
            }
        }

        public States State { get; set; }
    }
}
