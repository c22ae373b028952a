/*
 * Hands out one lazily created Talritra.Control.Context.Statuses object for the whole process.
 * Generate returns that same shared object, while Build returns whatever context it is given,
 * unchanged.
 */
namespace Talritra.Control.Factory.Context
{
    public static class Statuses
    {
        private static Talritra.Control.Context.Statuses statuses;

        public static Talritra.Control.Context.Statuses Instance
        {
            get
            {
                // The object is created on the first read, so every later read of Instance or call
                // to Generate returns that same object.
                if (statuses == null)
                    statuses = new Talritra.Control.Context.Statuses();

                return statuses;
            }
        }

        public static Talritra.Control.Context.Statuses Generate()
        {
            return Instance;
        }

        public static Talritra.Control.Context.Statuses Build(Talritra.Control.Context.Statuses context)
        {
            return context;
        }
    }
}
