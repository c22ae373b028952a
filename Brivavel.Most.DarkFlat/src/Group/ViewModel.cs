/*
 * View model of one modification group. NewItemsCount builds the group's item tree for the active
 * client once, flattens it to enabled leaves and counts those marked updated. Hint is a text
 * property that notifies on change.
 */
namespace Brivavel.Most.DarkFlat.Group
{
	using Brivavel.Most.DarkFlat.Modifications.Item;
	using Talritra.Application;
	using System.Collections.Generic;
	using System.Linq;

	public class ViewModel : Talritra.Control.ViewModel.ImageItem<Modification.Model.Group>
	{
		/// <summary>
		/// Filled on the first GetGroupMods call and not rebuilt afterwards, so it reflects the
		/// client that was active at that first call.
		/// </summary>
		private IList<DarkFlat.Modifications.Item.ViewModel>? _groupMods;
		private int _newItemsCount;

		public ViewModel(Modification.Model.Group model) : base(model)  { }

		public int NewItemsCount
        {
			get
            {
				IList<DarkFlat.Modifications.Item.ViewModel> groupMods = GetGroupMods();
				if (groupMods == null || groupMods.Count == 0)
				{
					this._newItemsCount = 0;
				}
				else
				{
					// Example: leaves A (updated), B and C (updated) give 2.
					this._newItemsCount = groupMods.Where(mod => mod.IsUpdated).Count();
				}

				return this._newItemsCount;
			}
        }

		/// <summary>
		/// Keeps enabled leaves. For any other item it recurses over the children of every item in
		/// the list, and Distinct then drops leaves reached more than once. A null input gives an
		/// empty list.
		/// </summary>
		private static IList<T> GetPlainList<T>(IEnumerable<T> parentList)
			where T : DarkFlat.Modifications.Item.ViewModel
		{
			var list = new List<T>();
			if (parentList is null) return list;

			foreach (var item in parentList)
			{
				//Если нашли лист и он поддерживаемый (отмеченный как enabled)
				//то добавляем его в список
				if (item.IsLeaf && item.IsEnabled)
				{
					list.Add(item);
				}
				//иначе ищем в подитемах
				else list.AddRange(GetPlainList<T>(
					//"расплющиваем" все подитемы, рекурсия сделает все остальное
					(IEnumerable<T>)parentList.SelectMany(it => it)));
			}

			//удаляем дубликаты
			return list.Distinct().ToList();
		}

		private IList<DarkFlat.Modifications.Item.ViewModel>? GetGroupMods()
		{
			if (_groupMods == null)
			{
				//Локальная переменная установленных в клиенте модификаций
				DarkFlat.Modifications.Item.ViewModel modsTreeVM = DarkFlat.Modifications.Item.Factory.Generate(Talritra.Application.Language.Name, this.Key, Context.View.Clients.Active);
				_groupMods = GetPlainList<DarkFlat.Modifications.Item.ViewModel>(modsTreeVM).ToList();
			}

			return _groupMods;
		}

		private string? hint;
		public string? Hint
		{
			get
			{
				return this.hint;
			}
			set
			{
				// PropertyChanged is raised only when the value actually changes.
				if (this.hint != value)
				{
					this.hint = value;
					this.OnPropertyChanged(nameof(Hint));
				}
			}
		}
	}
}
