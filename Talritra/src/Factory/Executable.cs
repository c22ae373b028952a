using System.Reflection;

namespace Talritra.Factory
{
    public static class Executable
    {
        /// <summary>
        /// The executable of the assembly, with its version as "1.2.3.4".
        /// </summary>
        public static Talritra.Model.Executable Generate(Assembly assembly)
        {
            return new Talritra.Model.Executable() { Version = assembly.GetName().Version.ToString() };
        }
    }
}
