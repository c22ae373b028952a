/*
 * Builds and drives a tree of selectable modification entries for one configuration group. Factory
 * finds the group in the client's configuration. For each configuration item it resolves a
 * Modification for the client's realm and copies in the localized texts, then recurses into child
 * items so the tree mirrors the configuration. Every node shares the root's Modifications set,
 * collapsed-name set and selection holder, so checking any node edits one set and one selection
 * serves the whole tree. Check state flows down through CheckChildren and UncheckChildren and back
 * up through UpdateStatus, and exclusive (OR) siblings uncheck each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;

using Brivavel;
using Brivavel.Most.Configuration;
using Brivavel.Most.Configuration.Model;
using Brivavel.Most.Configuration.Storage.Raw;
using Brivavel.Most.Configuration.Model.Raw;
using Brivavel.Most.Engine;
using Brivavel.Most.Modification.Model;

using Talritra;
using Talritra.Application;
using static Talritra.Resources;

using FormKind = Brivavel.Most.Configuration.Model.Raw.Item.FormKind;
using Exception = System.Exception;

namespace Brivavel.Most.DarkFlat.Modifications.Item
{
	public static class Factory
	{
		/// <summary>
		/// Returns null in these cases: the group is empty, the client or its configuration is
		/// null, the group is not found, or any step throws (the error is logged). Only the root
		/// receives the client's selected-modifications set and read-only flag. Descendants take
		/// both from their parent, and the root is selected once the whole subtree exists.
		/// </summary>
		public static ViewModel Generate(string language, string group, Engine.Model.Client client)
		{
			ViewModel viewModel = null;
			try
			{
				if (!string.IsNullOrEmpty(group)&&client!=null)
					if (client?.Configuration!=null)
					{
						string realm=client.Realm;
						string version=client.Configuration.Version;
						bool isReadOnly=client.Modifications.IsReadOnly;

						Brivavel.Most.Configuration.Model.Item hit=client.Configuration.Find(group);
						if (hit!=null)
						{
							Brivavel.Most.Modification.Model.Modification modification=Generate(realm, client.Transactions, hit);

							viewModel=Build(language, hit, new ViewModel(client.Modifications.Selected, modification, isReadOnly));

							foreach (Brivavel.Most.Configuration.Model.Item item in hit.Items)
								viewModel.Add(Generate(language, realm, isReadOnly, client.Transactions, viewModel, item));

							// Selecting through the shared selector raises IsSelected and Selected
							// and runs the updated-state check for the root's name.
							viewModel.Selected=viewModel;
						}
					}
			}
			catch (Exception e)
			{
				// A bad realm path or a missing localization anywhere in the subtree throws into
				// here, so the caller gets null rather than a partly built tree.
				viewModel=null;
				Logger.Log("Modifications: Generate ViewModel failed", e);
			}
			return viewModel;
		}

		/// <summary>
		/// Builds one child node and its subtree recursively. The child constructor supplies the
		/// indent, the shared sets and the read-only flag from the parent. A null model yields
		/// null.
		/// </summary>
		private static ViewModel Generate(string language, string realm, bool isReadOnly, Engine.Model.Client.ClientTransactions transactions, ViewModel parent, Brivavel.Most.Configuration.Model.Item model)
		{
			ViewModel viewModel=null;
			if (model!=null)
			{
				Brivavel.Most.Modification.Model.Modification modification=Generate(realm, transactions, model);

				viewModel=Build(language, model, new ViewModel(parent, modification));
				foreach (Brivavel.Most.Configuration.Model.Item item in model.Items)
					viewModel.Add(Generate(language, realm, isReadOnly, transactions, viewModel, item));
			}
			return viewModel;
		}

		/// <summary>
		/// Throws LocalizationsNotFound when the item has no localization. Otherwise it copies the
		/// texts selected for the language, plus the item's kind, into the given node and returns
		/// that same node.
		/// </summary>
		private static ViewModel Build(string language, Brivavel.Most.Configuration.Model.Item model, ViewModel viewModel)
		{
			if (model.Localization==null)
				throw new Configuration.LocalizationsNotFound(model.Name, null);

			string title, url, movie, author, description, attention, hyperlink;
			model.Localization.Select(language, out title, out url, out movie, out author, out description, out string preview, out attention, out hyperlink);

			viewModel.Kind=model.Kind;

			viewModel.Title=title;

			viewModel.Url=url;
			viewModel.Movie=movie;
			viewModel.Author=author;

			viewModel.Description=description;
			viewModel.Attention=attention;
			viewModel.Hyperlink=hyperlink;

			// The preview name is passed to the storage cache's Combine together with "Shared"
			// before it is stored.
			viewModel.Preview=Configuration.Storage.Raw.Storage.Cache.Combine("Shared", preview);
			return viewModel;
		}

		/// <summary>
		/// Re-applies a list of modifications by name. Each name is looked up depth-first and
		/// toggled, and only enabled leaves are touched, so group nodes get their status from
		/// UpdateStatus. Because this toggles rather than sets, an unchecked leaf named once ends
		/// Checked, while one named twice is switched back to Unchecked. The names are copied to a
		/// list first, so the loop no longer reads the passed collection while toggles edit the
		/// tree's Modifications set.
		/// </summary>
		public static ViewModel Build(ViewModel viewModel, Brivavel.Most.Modification.Model.Modifications modifications)
		{
			if ((viewModel!=null)&&(modifications!=null))
			{
				List<string> names=modifications.Select(modification => modification.Name).ToList();
				foreach (string name in names)
				{
					ViewModel item=viewModel.Find(name);
					if ((item!=null)&&(item.IsEnabled)&&(item.IsLeaf))
						item.SwitchStatus();
				}
			}
			return viewModel;
		}

		/// <summary>
		/// Returns null for a null item. Otherwise it resolves the item's package files and patch
		/// file for the realm. Any failure there, including a lookup for a realm the item lacks, is
		/// rethrown with the item's name and the original as the inner exception.
		/// </summary>
		public static Brivavel.Most.Modification.Model.Modification Generate(string realm, Engine.Model.Client.ClientTransactions transactions, Brivavel.Most.Configuration.Model.Item item)
		{
			Brivavel.Most.Modification.Model.Modification model=null;
			if (item!=null)
				try
				{
					model=new Brivavel.Most.Modification.Model.Modification()
					{
						Name=item.Name,
						Enabled=item.Enabled,
						Package=Engine.Factory.Model.Modifications.Files.Generate(item.Paths[realm], transactions),
						Patch=Engine.Factory.Model.Modifications.File.Generate(item.Patches[realm], transactions)
					};
				}
				catch (Exception cause)
				{
					throw new Exception("Path of '"+item.Name+"' item is incorrect", cause);
				}
			return model;
		}
	}

	/// <summary>
	/// One tree node, which is also the observable collection of its child nodes.
	/// </summary>
	public class ViewModel: ObservableCollection<ViewModel>, INotifyContainerChanged
	{
		public enum ItemStatus
		{
			Unchecked=0,
			Checked,
			PartiallyChecked
		}

		/// <summary>
		/// Indent added per nesting level. The root starts at -32, so its direct children sit at 0,
		/// grandchildren at 32, and so on.
		/// </summary>
		private const double Step = 32;
		public ItemStatus status = ItemStatus.Unchecked;

		public ViewModel(Brivavel.Most.Modification.Model.Modifications modifications, Brivavel.Most.Modification.Model.Modification modification, bool isReadOnly)
		{
			Indent=new GridLength(-Step);

			Parent=null;
			Modifications=modifications;
			Modification=modification;
			IsReadOnly=isReadOnly;

			// The root creates the collapsed-name set and the selector, and every descendant holds
			// these same instances.
			CollapsedItems=new HashSet<string>();
			Selector=new ItemSelector() { Root=this };
		}

		public ViewModel(ViewModel parent, Brivavel.Most.Modification.Model.Modification modification)
		{
			Indent=new GridLength(parent.Indent.Value+Step);

			Parent=parent;
			Modifications=parent.Modifications;
			Modification=modification;
			IsReadOnly=parent.IsReadOnly;

			// The shared set means expand or collapse state is keyed by Name across the whole
			// tree.
			CollapsedItems=parent.CollapsedItems;
			Selector=parent.Selector;
		}

		public ViewModel Parent { get; protected set; }

		public class ItemSelector
		{
			public ViewModel Root;
			public ViewModel Selected;
		}

		protected ItemSelector Selector { get; set; }

		/// <summary>
		/// The value lives in the shared selector, so reading or writing it through any node
		/// affects the whole tree. The setter notifies the previous and the new node's IsSelected
		/// and the root's Selected, then clears the new selection's "updated" mark.
		/// </summary>
		public ViewModel Selected
		{
			get => Selector.Selected;
			set
			{
				ViewModel selected = Selector.Selected;
				Selector.Selected=value;
				if (selected!=null)
					selected.OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));

				value?.OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));

				Selector.Root?.OnPropertyChanged(new PropertyChangedEventArgs("Selected"));

				CheckIsUpdatedState();
			}
		}

		public bool IsSelected
		{
			// Assigning false does nothing; a node loses selection only when another node is
			// selected.
			get => Selected==this;
			set
			{
				if (value)
					Selected=this;
			}
		}

		public HashSet<string> CollapsedItems { get; protected set; }

		public Brivavel.Most.Modification.Model.Modifications Modifications { get; protected set; }
		public Brivavel.Most.Modification.Model.Modification Modification { get; protected set; }

		public GridLength Indent { get; protected set; }

		public string Name => Modification?.Name;

		public string Url { get; set; }
		public string Movie { get; set; }
		public string Author { get; set; }

		/// <summary>
		/// Groups return null. A leaf sums the sizes of its package files, and a total of zero, or
		/// no package, also gives null.
		/// </summary>
		public string Size
		{
			get
			{
				if (!IsLeaf)
					return null;

				long size=Modification?.Package?.Sum(file => file.Size)??0;
				return size>0? VolumeConverter.FromBytes(size).ToString("0"): null;
			}
		}

		public FormKind Kind { get; set; }

		public string Title { get; set; }
		public string Description { get; set; }
		public string Attention { get; set; }
		public string Hyperlink { get; set; }

		public string Preview { get; set; }

		/// <summary>
		/// Disabled items show a grayscale image from the helper; enabled items return the preview
		/// path as it is.
		/// </summary>
		public object PreviewSource
		{
			get
			{
				if (!IsEnabled)
					return Brivavel.Most.DarkFlat.Helpers.PreviewGrayscaleImageSourceHelper.GetGrayscaleImageSourceForPreview(Preview);

				return Preview;
			}
		}

		public bool IsReadOnly { get; protected set; }

		public bool IsEnabled => Modification?.Enabled??true;

		/// <summary>
		/// Membership of this node's Modification in the shared set. Setting it adds or removes the
		/// Modification and raises a container change.
		/// </summary>
		public bool IsChecked
		{
			get => Modifications.Contains(Modification);
			protected set
			{
				if (value)
					Check();
				else
					Uncheck();
			}
		}

		/// <summary>
		/// True for direct children of the root. The root itself has no parent, so it is not a
		/// group.
		/// </summary>
		public bool IsGroup => Selector.Root==Parent;

		public bool IsLeaf => Count==0;

		public bool HasUrl => !string.IsNullOrEmpty(Url);

		public bool HasMovie => !string.IsNullOrEmpty(Movie);

		/// <summary>
		/// IsChecked is assigned on every set, even when the status is unchanged. Both Checked and
		/// PartiallyChecked keep the Modification in the shared set, while the Status notification
		/// fires only on a real change.
		/// </summary>
		public ItemStatus Status
		{
			get => status;
			set
			{
				IsChecked=value!=ItemStatus.Unchecked;
				if (status!=value)
				{
					status=value;
					OnPropertyChanged(new PropertyChangedEventArgs("Status"));
				}
			}
		}

		/// <summary>
		/// Forces the whole subtree to Checked, then lets ancestors recompute; ResetStatus does the
		/// same for Unchecked.
		/// </summary>
		public void SetStatus()
		{ 
			CheckChildren();
			Status=ItemStatus.Checked;
			UpdateParentStatus();
		}

		public void ResetStatus()
		{
			UncheckChildren();
			Status=ItemStatus.Unchecked;
			UpdateParentStatus();
		}

		/// <summary>
		/// Unchecked turns the subtree on, while Partial or Checked turns it off, so a click on a
		/// partial group clears it. All set edits run inside a ContainerChangedLocker on the shared
		/// Modifications.
		/// </summary>
		public void SwitchStatus()
		{
			using (new ContainerChangedLocker(Modifications))
			{
				switch (Status)
				{
					case ItemStatus.Unchecked:
						CheckChildren();
						Status=ItemStatus.Checked;
						break;
					case ItemStatus.PartiallyChecked:
						UncheckChildren();
						Status=ItemStatus.Unchecked;
						break;
					case ItemStatus.Checked:
						UncheckChildren();
						Status=ItemStatus.Unchecked;
						break;
				}
				UpdateParentStatus();
			}
		}

		/// <summary>
		/// Disabled children are left untouched. Among OR children only the first enabled one is
		/// checked and later ones are unchecked, while plain children are all checked. Example:
		/// with children [OR a, OR b, plain c] all unchecked, a becomes Checked, b stays Unchecked
		/// and c becomes Checked. Only a and c recurse, because b's status did not change.
		/// </summary>
		private void CheckChildren()
		{
			bool isExclusiveItemChecked=false;
			foreach (ViewModel child in this)
				if (child.IsEnabled)
				{
					ItemStatus status=child.Status;

					if (child.Kind==FormKind.OR)
					{
						if (child.IsEnabled)
						{
							child.Status=(child.IsEnabled&&isExclusiveItemChecked)? ItemStatus.Unchecked: ItemStatus.Checked;
							if (child.Status==ItemStatus.Checked)
								isExclusiveItemChecked=true;
						}
						else
						{
							child.Status=ItemStatus.Unchecked;
						}
					}
					else
					{
						child.Status=ItemStatus.Checked;
					}

					if (status!=child.Status)
						if (child.Status==ItemStatus.Checked)
							child.CheckChildren();
						else
							child.UncheckChildren();
				}
		}

		/// <summary>
		/// Clears every child, disabled ones included, down to the leaves.
		/// </summary>
		private void UncheckChildren()
		{
			foreach (ViewModel child in this)
			{
				child.Status=ItemStatus.Unchecked;
				child.UncheckChildren();
			}
		}

		/// <summary>
		/// Clears every OR child except the given one, together with its subtree, so that only one
		/// exclusive option stays on.
		/// </summary>
		private void UncheckOr(ViewModel excludeItem=null)
		{
			foreach (ViewModel child in this)
				if ((child.Kind==FormKind.OR)&&(child!=excludeItem))
				{
					child.Status=ItemStatus.Unchecked;
					child.IsChecked=false;

					child.UncheckChildren();
				}
		}

		/// <summary>
		/// An OR node clears its OR siblings on every call, whatever its own status, and then the
		/// parent recomputes.
		/// </summary>
		private void UpdateParentStatus()
		{
			if (Kind==FormKind.OR)
				Parent?.UncheckOr(this);

			Parent?.UpdateStatus();
		}

		/// <summary>
		/// Derives the status from the children. Any partially checked child makes this node
		/// partial. With exclusive children: one checked plus all list items checked gives Checked;
		/// fewer list items gives Partial. With no exclusive children: all list items checked gives
		/// Checked, some gives Partial, none gives Unchecked. A leaf comes out Unchecked.
		/// </summary>
		public void UpdateStatus()
		{
			ItemStatus status=Status;

			bool partiallyChecked=false;

			int exclusiveItemsCount=0;
			int checklistItemsCount=0;

			int checkedExclusiveItemsCount=0;
			int checkedChecklistItemsCount=0;
			foreach (ViewModel child in this)
			{ 
				// One partially checked child settles the result, so the scan stops there.
				if (child.Status==ItemStatus.PartiallyChecked)
				{
					partiallyChecked=true;
					break;
				}
				else
				if (child.Kind==FormKind.OR)
				{
					++exclusiveItemsCount;
					if (child.Status!=ItemStatus.Unchecked)
						++checkedExclusiveItemsCount;
				}
				else
				{ 
					++checklistItemsCount;
					if (child.Status!=ItemStatus.Unchecked)
						++checkedChecklistItemsCount;
				}
			}

			if (partiallyChecked)
			{
				Status=ItemStatus.PartiallyChecked;
			}
			else
			if (exclusiveItemsCount>0)
			{
				// Example: 2 OR children with 1 checked and 3 plain children all checked gives
				// Checked; with only 2 of the 3 plain children checked it gives Partial.
				if (checkedExclusiveItemsCount>0)
					Status=checkedChecklistItemsCount<checklistItemsCount? ItemStatus.PartiallyChecked: ItemStatus.Checked;
				else
					Status=checkedChecklistItemsCount>0? ItemStatus.PartiallyChecked: ItemStatus.Unchecked;
			}
			else
			if (checkedChecklistItemsCount>0)
			{
				Status=checkedChecklistItemsCount<checklistItemsCount? ItemStatus.PartiallyChecked: ItemStatus.Checked;
			}
			else
			{ 
				Status=ItemStatus.Unchecked;
			}

			// Propagation climbs only while statuses change, so it stops at the first ancestor
			// whose status stays the same.
			if (status!=Status)
			{
				if (Kind==FormKind.OR)
					Parent?.UncheckOr(this);

				Parent?.UpdateStatus();
			}
		}


		public bool IsExpandable => Count>0;

		/// <summary>
		/// A node counts as expanded when its Name is absent from the shared collapsed set, so
		/// nodes with the same Name expand and collapse together.
		/// </summary>
		public bool IsExpanded
		{
			get => !CollapsedItems.Contains(Name);
			set
			{
				if (IsExpanded!=value)
				{
					if (value)
						Expand();
					else
						Collapse();
					OnPropertyChanged(new PropertyChangedEventArgs("IsExpanded"));
				}
			}
		}

		#region INotifyContainerChanged

		/// <summary>
		/// The container-change members all forward to the shared Modifications, so
		/// ContainerChanged handlers end up attached to that set and not to the node.
		/// </summary>
		public void Suspend()
		{
			Modifications.Suspend();
		}

		public void Resume()
		{
			Modifications.Resume();
		}

		public void NotifyContainerChanged()
		{
			Modifications.NotifyContainerChanged();
		}

		public event NotifyContainerChangedEventHandler ContainerChanged
		{
			add => Modifications.ContainerChanged+=value;
			remove => Modifications.ContainerChanged-=value;
		}

		#endregion

		/// <summary>
		/// Depth-first search that checks the node itself before its children and returns the first
		/// node whose Name matches.
		/// </summary>
		public ViewModel Find(string name)
		{
			if (Name==name)
				return this;

			foreach (ViewModel item in this)
			{
				ViewModel target=item.Find(name);
				if (target!=null)
					return target;
			}
			return null;
		}

		private void Check()
		{
			Modifications.Add(Modification);
			NotifyContainerChanged();
		}

		private void Uncheck()
		{
			Modifications.Remove(Modification);
			NotifyContainerChanged();
		}

		public void Expand()
		{
			CollapsedItems.Remove(Name);
		}
		public void Collapse()
		{
			CollapsedItems.Add(Name);
		}

		/// <summary>
		/// Runs after every selection change and does nothing when there are no unseen updated
		/// modifications.
		/// </summary>
		private void CheckIsUpdatedState()
		{
			// check and remove updated modification state anyways
			Brivavel.Most.Configuration.Model.UpdatedModifications.UpdatedModsUserInfo updatedMods = Context.View.Configurations.Model.UpdatedModifications;
			if (updatedMods==null||updatedMods.IsEmpty)
				return;

			if (updatedMods.UnseenUpdatedModifications.ContainsKey(Selected.Name))
			{
				// remove as it is now seen
				updatedMods.UnseenUpdatedModifications.Remove(Selected.Name);
				// store changes
				Brivavel.Most.Configuration.Storage.Raw.UpdatedModifications.Serialize(updatedMods);

				// update viewmodel
				Selected.OnPropertyChanged(new PropertyChangedEventArgs("IsUpdated"));
				Context.View.Modifications.Groups.ViewModel.UpdateActiveGroupIsUpdatedState();
			}
		}

		/// <summary>
		/// Disabled items are never marked. Otherwise an item counts as updated while its name is
		/// in the unseen-updates map.
		/// </summary>
		public bool IsUpdated
		{
			get
			{
				if (!IsEnabled)
					return false;

				Brivavel.Most.Configuration.Model.UpdatedModifications.UpdatedModsUserInfo updatedMods = Context.View.Configurations.Model.UpdatedModifications;
				if (updatedMods.IsEmpty)
				{
					return false;
				}

				if (updatedMods.UnseenUpdatedModifications.TryGetValue(Name, out _))
				{
					return true;
				}

				return false;
			}
		}
	}
}
