namespace Brivavel.Most.Settings.Information
{
    public static class Factory
    {
        /// <summary>
        /// The view model is the view's DataContext, where the modifications page reaches it to
        /// refresh the video cache size.
        /// </summary>
        public static View View(Engine.Model.Clients clients)
        {
            return
                new View
                {
                    DataContext =
                        new ViewModel
                        {
                            Clients = clients,
                        },
                };
        }
    }
}
