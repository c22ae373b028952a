/*
 * Keeps a list of clients and tracks which one is active, following each client's IsActiveChanged
 * event. Active is re-pointed as items are inserted, replaced, removed or cleared. Added and
 * Removed fire for items entering or leaving the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Brivavel.Most.Engine.Model
{
  public class Clients : ObservableCollection<Client>
  {
    private Client active;
    protected override void ClearItems()
    {
      // Copied before the base clear, so each removed client can still be unsubscribed and
      // reported.
      var items = this.ToList();
      base.ClearItems();

      foreach (var item in items)
      {
        item.IsActiveChanged -= OnIsActiveChanged;
        Removed?.Invoke(this, item);
      }
      Active = null;
    }

    protected override void InsertItem(int index, Client item)
    {
      if (item != null)
      {
        base.InsertItem(index, item);
        Added?.Invoke(this, item);
        // The first client inserted becomes active, as does any later one that already reports
        // IsActive.
        if (Active == null || item.IsActive)
        {
          Active = item;
        }
        item.IsActiveChanged += OnIsActiveChanged;
      }
    }

    protected override void RemoveItem(int index)
    {
      var item = this[index];
      item.IsActiveChanged -= OnIsActiveChanged;
      if (Active == item)
      {
        // Picks the previous neighbour, or the next one when the first item is removed, before the
        // base removal shifts indexes. For example, removing active index 0 of three selects
        // this[1], which becomes index 0 afterwards. Removing the only item gives null.
        var i = index > 0 ? index - 1 : (Count > 1 ? 1 : -1);
        Active = i != -1 ? this[i] : null;
      }
      base.RemoveItem(index);
      Removed?.Invoke(this, item);
    }

    protected override void SetItem(int index, Client item)
    {
      if (item != null)
      {
        var old = this[index];
        old.IsActiveChanged -= OnIsActiveChanged;
        base.SetItem(index, item);
        Removed?.Invoke(this, old);
        Added?.Invoke(this, item);
        if (old.IsActive || item.IsActive)
        {
          Active = item;
        }
        item.IsActiveChanged += OnIsActiveChanged;
      }
    }

    public event EventHandler<Client> Added;
    public event EventHandler<Client> Removed;

    public Client Active
    {
      get => this.active;
      protected set
      {
        // The old client is deactivated before the new one is activated. If setting IsActive
        // raises IsActiveChanged back here, active already equals that client and the call stops
        // at this check.
        if (this.active != value)
        {
          if (this.active != null)
          {
            this.active.IsActive = false;
          }
          this.active = value;
          if (this.active != null)
          {
            this.active.IsActive = true;
          }
          ActiveChanged?.Invoke(this, value);
          OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Active)));
        }
      }
    }

    public event EventHandler<Client> ActiveChanged;

    private void OnIsActiveChanged(object sender, bool isActive)
    {
      if (sender is Model.Client client && isActive)
      {
        Active = client;
      }
    }

    public Client Find(string path)
    {
      // Matches Path without regard to case, returning the first match or null.
      return this.Where(item => String.Equals(item.Path, path, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
    }

  }
}
