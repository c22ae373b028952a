/*
 * Copies Language and HTML field for field between the raw and model forms of a per-language
 * update entry, one method for each direction. Both methods read the argument's properties
 * directly, so neither accepts null.
 */
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Model.Raw;

namespace Brivavel.Most.Configuration.Factory
{
    public static class UpdateLocalization
    {
        public static Model.UpdateLocalization Generate(Model.Raw.UpdateLocalization rawUpdateLocalization)
        {
            return new Model.UpdateLocalization
            {
                Language = rawUpdateLocalization.Language,
                HTML = rawUpdateLocalization.HTML
            };
        }

        public static Model.Raw.UpdateLocalization Generate(Model.UpdateLocalization updateLocalization)
        {
            return new Model.Raw.UpdateLocalization
            {
                Language = updateLocalization.Language,
                HTML = updateLocalization.HTML
            };
        }
    }
}
