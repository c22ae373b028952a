namespace Brivavel.Most.DarkFlat.Helpers
{
	using Brivavel.Most.DarkFlat.Helpers.Comparers;
	using Talritra.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using ViewModel = Brivavel.Most.DarkFlat.Modifications.Installed.Group.ViewModel;

	/// <summary>
	/// Compares the mods selected for install with those detected in the active client and rebuilds
	/// the grouped list, keeping each item's position from the previous call.
	/// </summary>
	public static class SelectedModificationsHelper
	{
		/// <summary>
		/// Result of the last successful call; used to restore where an installed-but-unselected
		/// mod sat inside its group. Stays unchanged when a call returns null.
		/// </summary>
		private static IEnumerable<ViewModel> _previousSelectedModificationsList = null;

		/// <summary>
		/// Получает список выбранных для установки модификаций
		/// </summary>
		/// <param name="hasUnidentifiedFiles">Имеет ли проект нераспознанные файлы (True/false)</param>
		/// <param name="hasModifiedFiles">Имеет ли проект модифицированные файлы (True/false)</param>
		/// <returns>Список выбранных для установки модификаций</returns>
		public static ObservableCollection<ViewModel> GetSelectedModificationsList(out bool hasUnidentifiedFiles, out bool hasModifiedFiles)
		{
			hasUnidentifiedFiles = false;
			hasModifiedFiles = false;

			// Can be null when there is no active client; the selected list is then empty too, so
			// the method returns before the flags are read from it.
			DarkFlat.Modifications.Installed.ViewModel installedModsGroupsVM = DarkFlat.Group.GroupViewModelExtension.ActualInstalledModsGroup();

			IList<DarkFlat.Modifications.Installed.Item.ViewModel> installedModsList = GetPlainList<DarkFlat.Modifications.Installed.Item.ViewModel>(installedModsGroupsVM);
			IList<DarkFlat.Modifications.Installed.Item.ViewModel> selectedModsList = GetPlainList<DarkFlat.Modifications.Installed.Item.ViewModel>(DarkFlat.Group.GroupViewModelExtension.ActualSelectedModsGroup());

			//Определяем: существуют ли выбранные для установки модификации, которых нет в списке обнаруженных модификаций, установленных в клиенте
			foreach (DarkFlat.Modifications.Installed.Item.ViewModel modToUncheck in selectedModsList.Except(installedModsList, new NameComparer()))
			{
				modToUncheck.IsReady = true;
				modToUncheck.IsInstalled = false;
			}

			Dictionary<DarkFlat.Modifications.Installed.Item.ViewModel, Tuple<int, string>> unmatchedMods = new Dictionary<DarkFlat.Modifications.Installed.Item.ViewModel, Tuple<int, string>>();
			// Lazy query; it is re-evaluated at each enumeration, so the later Except sees the
			// state after the flags below were set.
			IEnumerable<DarkFlat.Modifications.Installed.Item.ViewModel> unselectedMods = installedModsList.Except(selectedModsList, new NameComparer());

			//Определяем: существуют ли отображаемые модификации, которых нет в списке выбранных
			foreach (DarkFlat.Modifications.Installed.Item.ViewModel modToCheck in unselectedMods)
			{
				modToCheck.IsReady = false;
				modToCheck.IsInstalled = true;

				DarkFlat.Modifications.Installed.Item.ViewModel topParent = GetTopParent(modToCheck);

				//Проверяем, найдены ли модификации, родительские группы которых были выбраны пользователем
				if (selectedModsList.Select(mod => GetTopParent(mod).Name).Distinct().Contains(topParent.Name, System.StringComparer.InvariantCultureIgnoreCase))
				{
					int insertPosition = -1;
					// If several previous groups contain the name, the last match wins. Stays -1
					// on the first call, when there is no previous list.
					foreach (ViewModel previousVM in _previousSelectedModificationsList ?? Enumerable.Empty<ViewModel>())
					{
						List<string> previousVMSubItems = previousVM.Select(mod => mod.Name).ToList();
						if (previousVMSubItems.Contains(modToCheck.Name))
						{
							insertPosition = previousVMSubItems.IndexOf(modToCheck.Name);
						}
					}
					unmatchedMods.Add(modToCheck, new Tuple<int, string>(insertPosition, topParent.Name));
				}
			}

			//Группируем выбранные модификации вместе с отображаемыми, не попавшими в группы выбранных
			var matchedPairs = selectedModsList.Concat(unselectedMods.Except(unmatchedMods.Keys)).GroupBy(mod => GetTopParent(mod));
			var matchedList = new List<ViewModel>();

			foreach (var matchedPair in matchedPairs)
			{
				// Only roots that are group view models are kept; mods whose top parent is of
				// another type are dropped from the result.
				ViewModel? installedGroup = matchedPair.Key as ViewModel;
				if (installedGroup != null)
				{
					// The group object is reused, so its old children are cleared before
					// refilling.
					installedGroup.Clear();

					matchedPair.ForEach(mod => installedGroup.Add(mod));
					matchedList.Add(installedGroup);
				}
			}

			//Вносим в список модификации, сохраняя положение, в котором они находились до детекта в новых IVM;
			//Если позиция положения была не определена, или превышает количество элементов в списке, то добавляем в коллекцию
			foreach (var unmatchedMod in unmatchedMods)
			{
				DarkFlat.Modifications.Installed.Item.ViewModel modToInsert = unmatchedMod.Key;

				int insertPosition = unmatchedMod.Value.Item1;
				string parentName = unmatchedMod.Value.Item2;

				ViewModel? parent = matchedList.Find(res => res.Name.Equals(parentName, StringComparison.InvariantCultureIgnoreCase));
				if (parent != null)
				{
					// A position equal to Count is inserted at the end, which matches Add; for
					// example, with 3 items, position 3 goes last.
					if (insertPosition == -1 || insertPosition > parent.Count)
					{
						parent.Add(modToInsert);
					}
					else
					{
						parent.Insert(insertPosition, modToInsert);
					}
				}
			}

			if (matchedList == null || matchedList.Count == 0)
				return null;

			// Flags are set only when a non-empty list is returned; otherwise they stay false.
			hasUnidentifiedFiles = installedModsGroupsVM.HasUnidentifiedFiles;
			hasModifiedFiles = installedModsGroupsVM.HasModifiedFilesFiles;

			_previousSelectedModificationsList = matchedList;
			return new ObservableCollection<ViewModel>(matchedList);
		}

		/// <summary>
		/// Изменяет состояние выбранной модификации
		/// </summary>
		/// <param name="modToUncheck">Модификация, для которой изменяется состояние</param>
		public static void SwitchModificationState(Engine.Model.Client Client, DarkFlat.Modifications.Installed.Item.ViewModel modToUncheck)
		{
			if (modToUncheck == null)
				return;

			DarkFlat.Modifications.Installed.Item.ViewModel topParent = GetTopParent(modToUncheck);

			//Локальная переменная установленных в клиенте модификаций. Указать ее через Context.View.Modifications.ViewModel нельзя, поскольку модификация может быть непривязанной к текущему клиенту игры
			DarkFlat.Modifications.Item.ViewModel modsTreeVM = DarkFlat.Modifications.Item.Factory.Generate(Talritra.Application.Language.Name, topParent.Name, Client);

			//Проверяем, не является ли текущая модификация актуальной для редактирования
			DarkFlat.Modifications.Item.ViewModel currentVM = Context.View.Modifications.ViewModel;
			// When the generated tree is the one being edited, the live view model is used so the
			// change shows on screen.
			if (modsTreeVM.Name.Equals(currentVM.Name, StringComparison.InvariantCultureIgnoreCase))
				modsTreeVM = currentVM;

			DarkFlat.Modifications.Item.ViewModel? modToSwitch = modsTreeVM.Find(modToUncheck.Name);

			// Suspend and Resume bracket the status changes.
			modToSwitch?.Suspend();

			if (modToSwitch != null && modToUncheck.IsReady)
				modToSwitch.Status = DarkFlat.Modifications.Item.ViewModel.ItemStatus.Checked;
			else if (modToSwitch != null)
				modToSwitch.Status = DarkFlat.Modifications.Item.ViewModel.ItemStatus.Unchecked;

			if (modToSwitch != null && modToSwitch.IsEnabled && modToSwitch.IsLeaf)
				modToSwitch?.SwitchStatus();


			// The installed-list item flips its own ready state after the tree node is updated.
			modToUncheck.SwitchReadyState();

			modToSwitch?.Resume();
		}

		/// <summary>
		/// Follows Parent links up to the root; an item with no parent is its own top parent.
		/// </summary>
		internal static DarkFlat.Modifications.Installed.Item.ViewModel GetTopParent(DarkFlat.Modifications.Installed.Item.ViewModel item)
		{
			if (item.Parent == null)
				return item;

			return GetTopParent(item.Parent);
		}

		/// <summary>
		/// Flattens the tree into enabled modification items; non-matching nodes are searched
		/// through their children recursively, and duplicates are removed at the end.
		/// </summary>
		private static IList<T> GetPlainList<T>(IEnumerable<T> parent) where T : DarkFlat.Modifications.Installed.Item.ViewModel
		{
			var list = new List<T>();
			if (parent is null) return list;

			foreach (var item in parent)
			{
				//Если нашли лист и он поддерживаемый (отмеченный как enabled)
				//то добавляем его в список
				if (item.IsModification && item.Enabled)
				{
					list.Add(item);
				}
				//иначе ищем в подитемах
				else list.AddRange(GetPlainList<T>(
					//"расплющиваем" все подитемы, рекурсия сделает все остальное
					(IEnumerable<T>)parent.SelectMany(it => it)));
			}

			//удаляем дубликаты
			return list.Distinct().ToList();
		}
	}
}
