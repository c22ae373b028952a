/*
 * Plain data snapshot of the main window, the client list and the media player that a View is
 * built from and exported back to.
 */
using System.Collections.Generic;

namespace Brivavel.Most.DarkFlat
{
    public class Model
    {
        public Talritra.Application.Model.Window MainWindow;

        public List<Brivavel.Model.Raw.Client> Clients;

        public Brivavel.Model.Raw.MediaPlayer MediaPlayer;
    }
}
