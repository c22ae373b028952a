using System.Collections.Generic;
using System.Linq;

namespace Talritra.Application.Factory.ViewModel
{
    public static class Languages
    {
        /// <summary>
        /// One row per language, in the order given; null gives null.
        /// </summary>
        public static Application.ViewModel.Languages Generate(IEnumerable<Model.Language> model)
        {
            return model == null ? null : new Application.ViewModel.Languages(model.Select(language => new Application.ViewModel.Language(language)));
        }

        public static Application.ViewModel.Languages Build(Application.ViewModel.Languages viewModel)
        {
            return viewModel;
        }
    }
}
