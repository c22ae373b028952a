/*
 * Holds a client's three modification sets (expected, selected and actual) and turns changes to
 * any of them into notifications. Each setter moves its subscription from the old set to the new
 * one. It then raises its typed event on the UI dispatcher and a ContainerChanged through a shared
 * notifier. That notifier also receives every ContainerChanged from the held sets. Suspend and
 * Resume are passed straight to the notifier.
 */
using Talritra.Application;
using System;
using System.Windows;
using ModificationSet = Brivavel.Most.Modification.Model.Modifications;

namespace Brivavel.Most.Engine.Model
{
  public class Modifications : INotifyContainerChanged
  {
    private ModificationSet expected;
    private ModificationSet selected;
    private ModificationSet actual;

    private readonly ContainerChangedNotifier containerChangedNotifier = new();

    public Client Client { get; set; }
    public bool IsReadOnly { get; set; }
    public ModificationSet Expected
    {
      get => this.expected;
      set
      {
        // Compared by reference. The old set is unsubscribed first, so it stops forwarding its
        // changes once replaced.
        if (this.expected != value)
        {
          Unsubscribe(this.expected);
          this.expected = value;
          Subscribe(this.expected);
          NotifyExpectedChanged();
        }
      }
    }
    public void NotifyExpectedChanged()
    {
      // The typed event runs synchronously on the UI thread and is skipped when there is no
      // current Application. ContainerChanged below is requested from the calling thread either
      // way.
      Application.Current?.Dispatcher.Invoke(() =>
      {
        ExpectedChanged?.Invoke(this, this.expected);
      });
      NotifyContainerChanged();
    }
    public event EventHandler<ModificationSet> ExpectedChanged;
    public ModificationSet Selected
    {
      get => this.selected;
      set
      {
        if (this.selected != value)
        {
          Unsubscribe(this.selected);
          this.selected = value;
          Subscribe(this.selected);
          NotifySelectedChanged();
        }
      }
    }
    public void NotifySelectedChanged()
    {
      Application.Current?.Dispatcher.Invoke(() =>
      {
        SelectedChanged?.Invoke(this, this.selected);
      });
      NotifyContainerChanged();
    }
    public event EventHandler<ModificationSet> SelectedChanged;
    public ModificationSet Actual
    {
      get => this.actual;
      set
      {
        if (this.actual != value)
        {
          Unsubscribe(this.actual);
          this.actual = value;
          Subscribe(this.actual);
          NotifyActualChanged();
        }
      }
    }
    public void NotifyActualChanged()
    {
      Application.Current?.Dispatcher.Invoke(() =>
      {
        ActualChanged?.Invoke(this, this.actual);
      });
      NotifyContainerChanged();
    }
    public event EventHandler<ModificationSet> ActualChanged;

    public void Suspend()
    {
      containerChangedNotifier.Suspend();
    }

    public void Resume()
    {
      containerChangedNotifier.Resume();
    }

    public void NotifyContainerChanged()
    {
      containerChangedNotifier.NotifyContainerChanged();
    }

    public event NotifyContainerChangedEventHandler ContainerChanged
    {
      // Handlers are stored on the notifier, so they receive both setter notifications and those
      // forwarded from the held sets.
      add => this.containerChangedNotifier.ContainerChanged += value;
      remove => this.containerChangedNotifier.ContainerChanged -= value;
    }

    private void Subscribe(ModificationSet value)
    {
      // A null set is neither subscribed nor unsubscribed, so clearing a property to null is
      // allowed.
      if (value != null)
      {
        value.ContainerChanged += NotifyContainerChanged;
      }
    }

    private void Unsubscribe(ModificationSet value)
    {
      if (value != null)
      {
        value.ContainerChanged -= NotifyContainerChanged;
      }
    }
  }
}
