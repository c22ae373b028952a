namespace Brivavel.Most.DarkFlat.Group
{
	using Brivavel.Most.DarkFlat.Modifications.Installed;
	using System.Linq;

	public static class GroupViewModelExtension
	{
		/// <summary>
		/// Возвращает отображаемый список групп с модификациями, установленных в клиенте игры
		/// </summary>
		public static DarkFlat.Modifications.Installed.ViewModel ActualInstalledModsGroup()
		{
			DarkFlat.Modifications.Installed.ViewModel res = new DarkFlat.Modifications.Installed.ViewModel();

			Engine.Model.Client? client = Context.View.Clients.Active;
			if (client is null)
				return null;

			Configuration.Model.Configuration configuration = DarkFlat.Configurations.Factory.Select(client);
			// Builds from the client's actual modifications, unlike the selected variant below.
			Modification.Model.Modifications mods = client.Modifications?.Actual;

			DarkFlat.Modifications.Installed.Factory.Build(res, configuration, mods, client, false);

			return res;
		}

		/// <summary>
		/// Возвращает отображаемый список групп с модификациями, выбранными для установки
		/// </summary>
		public static DarkFlat.Modifications.Installed.ViewModel ActualSelectedModsGroup()
        {
			DarkFlat.Modifications.Installed.ViewModel res = new DarkFlat.Modifications.Installed.ViewModel();

			Engine.Model.Client client = Context.View.Clients.Active;
			if (client is null)
				return null;

			Configuration.Model.Configuration configuration = DarkFlat.Configurations.Factory.Select(client);
			Modification.Model.Modifications mods = client.Modifications?.Selected;

			DarkFlat.Modifications.Installed.Factory.Build(res, configuration, mods, client, false);

			return res;
		}

		/// <summary>
		/// Возвращает количество модификаций в группе, установленных в клиенте
		/// </summary>
		/// <param name="groupVM">Модификационная группа, для которой нужно определить количество установленных модификаций</param>
		public static int ActualInstalledModsCount(this ViewModel groupVM)
		{
			DarkFlat.Modifications.Installed.ViewModel? installedList = GroupViewModelExtension.ActualInstalledModsGroup();

			return installedList?.FirstOrDefault(group => group.Name.Equals(groupVM.Key))?.Count ?? 0;
		}
	}
}
