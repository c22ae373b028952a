/*
 * Keeps a priority-ordered stack of status views and shows the top one in a single ContentControl.
 * A Status joins its Statuses list when IsVisible turns true and leaves when it turns false. Each
 * change re-runs Update, which puts the view of the last list entry into the host's Content on the
 * host's dispatcher. Setting a Status's Model also sets its ViewModel, which becomes the
 * DataContext of its View when that view is a ContentControl.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Talritra.Control.Context
{
    public abstract class Status
    {
        #region Priority

        /// <summary>
        /// Order matters: IndexFor compares these values, so later members rank higher and are
        /// shown over earlier ones.
        /// </summary>
        public enum StatusPriority
        {
            Default,
            Temporary,
            Permanent
        }

        #endregion

        public Status(StatusPriority priority, Statuses statuses)
        {
            this.Priority = priority;
            this.Statuses = statuses;
        }

        public virtual void Dispose()
        {
            IsVisible = false;
            Model = null;
        }

        public abstract object View { get; set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // Only real changes act, so setting true twice does not insert the status into the
                // list twice.
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    if (this.isVisible)
                    {
                        this.Statuses.Add(this);
                    }
                    else
                    {
                        this.Statuses.Remove(this);
                    }
                }
            }
        }
        public StatusPriority Priority { get; protected set; }

        public virtual object Model
        {
            get { return model; }
            set
            {
                if (this.model != value)
                {
                    this.model = value;
                    // Model and ViewModel hold the same object unless a subclass overrides one of
                    // these properties.
                    ViewModel = value;
                }
            }
        }

        public virtual object ViewModel
        {
            get { return viewModel; }
            protected set 
            {
                if (this.viewModel != value)
                {
                    viewModel = value;
                    (View as ContentControl)?.SetValue(ContentControl.DataContextProperty, value);
                }
            }
        }
        protected Statuses Statuses;
        bool isVisible = false;
        protected object model;
        object viewModel;
    }

    public class Statuses : IDisposable
    {
        public Statuses()
        {

        }

        public void Dispose()
        {
            this.View = null;
            this.Model.Clear();
        }

        public ContentControl View
        {
            get { return this.view; }
            // Setting the host shows the current top status in it at once.
            set { this.view = value; Update(); }
        }

        protected object Content
        {
            get { return this.View?.Content; }
            set
            {
                if (this.View != null)
                {
                    // Invoke runs synchronously on the host's UI thread, so Content can be set
                    // from a thread other than the host's.
                    this.View.Dispatcher.Invoke(delegate
                    {
                        this.View.Content = value;
                        CommandManager.InvalidateRequerySuggested(); // Обновляет доступность функций отмены (Отказ от приказов и Остановка)
                    });
                }
            }
        }

        public void Add(Status status)
        {
            lock (this.Model)
            {
                // Example: list [Default, Permanent] plus a Temporary inserts at index 1, giving
                // [Default, Temporary, Permanent], and Permanent stays on top.
                Model.Insert(IndexFor(status.Priority), status);
            }
            Update();
        }

        public void Remove(Status status)
        {
            lock (this.Model)
            {
                Model.Remove(status);
            }
            Update();
        }

        void Update()
        {
            object content;
            lock (this.Model)
            {
                // The last entry has the highest priority and, among equals, was added most
                // recently; an empty list clears the host.
                content = Model.Count > 0 ? Model[Model.Count - 1].View : null;
            }
            Content = content;
        }

        int IndexFor(Status.StatusPriority priority)
        {
            for (int i = 0; i < Model.Count; i++)
            {
                // Strict comparison places a new status after existing ones of equal priority.
                if (Model[i].Priority > priority) { return i; }
            }
            return Model.Count;
        }

        protected ContentControl view;
        public List<Status> Model = new List<Status>();
    }

}
