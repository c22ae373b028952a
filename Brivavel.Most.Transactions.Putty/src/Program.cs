/*
 * Runs parse, load, edit and save in order; each stage runs only if the one before succeeded, so
 * the file is written only after a fully successful edit.
 */
using Brivavel.Most.Patch.Model;
using Brivavel.Most.Transactions.Putty.Engine;
using Brivavel.Most.Transactions.Putty.Storage;

namespace Brivavel.Most.Transactions.Putty
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            if (Engine.Arguments.Parse(args, out Arguments arguments))
            {
                if (Storage.Transactions.Load(arguments.Path, out Document document))
                {
                    if (Engine.Transactions.Putty(arguments, document))
                    {
                        Storage.Transactions.Save(document);
                    }
                }
            }
        }
    }
}
