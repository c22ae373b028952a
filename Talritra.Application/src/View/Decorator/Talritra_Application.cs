using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;

namespace Talritra.Application.View.Decorator
{
    // Résumé :
    //     Represents a control that can be resized to any direction. By handling the 
    //     Resizer.Resizing event, you can manually size the container to any direction.
    public class Resizer : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        //
        // Résumé :
        //     Identifies the Resizer.Resizing routed event.
        public static readonly System.Windows.RoutedEvent ResizeBorderEvent = System.Windows.EventManager.RegisterRoutedEvent("Resizing",
            System.Windows.RoutingStrategy.Direct, typeof(ResizeBorderEventHandler), typeof(Resizer));

        private bool _contentLoaded;

        //
        // Résumé :
        //     Occurs when the Resizer is being resized.
        public event ResizeBorderEventHandler Resizing
        {
            add
            {
                AddHandler(ResizeBorderEvent, value);
            }
            remove
            {
                RemoveHandler(ResizeBorderEvent, value);
            }
        }

        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.View.Decorator.Resizer class.
        public Resizer()
        {
            InitializeComponent();
            Background = System.Windows.Media.Brushes.Transparent;
        }

        //
        // Résumé:
        //     Raises the Talritra.Application.View.Decorator.Resizer.Resizing routed event.
        //
        // Paramètres:
        //   position:
        //     The mouse position.
        public void ResizeWindow(System.Windows.Window parentWindow, System.Windows.Point position)
        {
            RaiseEvent(new ResizeBorderEventArgs(ResizeBorderEvent, parentWindow, position));
        }
        //
        // Résumé:
        //     InitializeComponent
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Talritra.Application;component/view/decorator/resizer.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        //
        // Résumé:
        //     Connect
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}

namespace Talritra.Application.View.Decorator
{
    // Résumé :
    //     Represents the shape used for indicating and invoking a resizing operation.
    public class ResizeBorder : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        //
        // Résumé :
        //     Identifies the Talritra.Application.View.Decorator.ResizeBorder.Thickness dependency
        //     property.
        //
        // Renvoie :
        //     The identifier for the Talritra.Application.View.Decorator.ResizeBorder.Thickness
        //     dependency property.
        public static readonly System.Windows.DependencyProperty ThicknessProperty;
        //
        // Résumé :
        //     Identifies the Talritra.Application.View.Decorator.ResizeBorder.CornerLength dependency
        //     property.
        //
        // Renvoie :
        //     The identifier for the Talritra.Application.View.Decorator.ResizeBorder.CornerLength
        //     dependency property.
        public static readonly System.Windows.DependencyProperty CornerLengthProperty;
        //
        // Résumé :
        //     Gets the default corner length value (in pixels).
        //
        // Renvoie :
        //     The corner length value (in pixels).
        public static double DefaultCornerLength;

        static ResizeBorder()
        {
            DefaultCornerLength = 5;
            System.Windows.FrameworkPropertyMetadata metadata = new System.Windows.FrameworkPropertyMetadata(DefaultThickness);
            ThicknessProperty = System.Windows.DependencyProperty.Register("Thickness", typeof(System.Windows.Thickness),
                typeof(ResizeBorder), metadata);
            metadata = new System.Windows.FrameworkPropertyMetadata(DefaultCornerLength);
            CornerLengthProperty = System.Windows.DependencyProperty.Register("CornerLength", typeof(System.Double),
                typeof(ResizeBorder), metadata);
        }

        protected System.Windows.Input.Cursor PreviousCursor;
        protected Resizer Resizer;
        private bool _contentLoaded;

        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.View.Decorator.ResizeBorder
        //     class.
        public ResizeBorder()
        {
            InitializeComponent();
        }

        //
        // Résumé:
        //     Gets the default System.Windows.Thickness value (in pixels).
        //
        // Renvoie:
        //     The default System.Windows.Thickness value (in pixels).
        public static System.Windows.Thickness DefaultThickness
        {
            get
            {
                System.Windows.Thickness framethickness = System.Windows.SystemParameters.WindowNonClientFrameThickness;
                System.Windows.Thickness bordersize = System.Windows.SystemParameters.WindowResizeBorderThickness;
                return new System.Windows.Thickness(framethickness.Left + bordersize.Left,
                    framethickness.Bottom + bordersize.Bottom,
                    framethickness.Right + bordersize.Right,
                    framethickness.Bottom + bordersize.Bottom);
            }
        }

        //
        // Résumé:
        //     Gets or sets the System.Windows.Thickness property of the resizable border.
        //
        // Renvoie:
        //     The System.Windows.Thickness of the resizable border.
        public System.Windows.Thickness Thickness
        {
            get { return (System.Windows.Thickness)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }
        //
        // Résumé:
        //     Gets a System.Windows.Window which is the parent window.
        //
        // Renvoie:
        //     A System.Windows.Window which is the parent window or null if it has not yet
        //     loaded.
        private System.Windows.Window Window
        {
            get { return System.Windows.Window.GetWindow(this); }
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Window != null)
            {
                Window.Unloaded += OnUnloaded;
            }
        }

        private void OnUnloaded(object sender, System.EventArgs e)
        {
            ResetResizing();
        }

        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Resizer = e.Source as Resizer;
            if (Resizer != null && System.Windows.Input.Mouse.Capture(sender as System.Windows.IInputElement))
            {
                MouseMove += OnResizing;

                PreviousCursor = System.Windows.Input.Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = Resizer.Cursor;
            }
        }
        private void OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ResetResizing();
        }

        private void OnResizing(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Resizer != null && Window != null)
            {
                Resizer.ResizeWindow(Window, e.GetPosition(Window));
            }
        }

        private void ResizeLeftTop(object sender, ResizeBorderEventArgs e)
        {
            ResizeTop(sender, e);
            ResizeLeft(sender, e);
        }
        private void ResizeLeftBottom(object sender, ResizeBorderEventArgs e)
        {
            ResizeBottom(sender, e);
            ResizeLeft(sender, e);
        }
        private void ResizeRightTop(object sender, ResizeBorderEventArgs e)
        {
            ResizeTop(sender, e);
            ResizeRight(sender, e);
        }
        private void ResizeRightBottom(object sender, ResizeBorderEventArgs e)
        {
            ResizeBottom(sender, e);
            ResizeRight(sender, e);
        }
        private void ResizeLeft(object sender, ResizeBorderEventArgs e)
        {
            double width = ApplyConstraints(e.ParentWindow.MinWidth, e.ParentWindow.MaxWidth, e.ParentWindow.Width - e.Position.X);
            double left = e.ParentWindow.Left + e.ParentWindow.Width - width;
            e.ParentWindow.Width = width;
            e.ParentWindow.Left = left;
        }
        private void ResizeRight(object sender, ResizeBorderEventArgs e)
        {
            if (e.Position.X >= 0)
            {
                e.ParentWindow.Width = e.Position.X;
            }
        }
        private void ResizeTop(object sender, ResizeBorderEventArgs e)
        {
            double height = ApplyConstraints(e.ParentWindow.MinHeight, e.ParentWindow.MaxHeight, e.ParentWindow.Height - e.Position.Y);
            double top = e.ParentWindow.Top + e.ParentWindow.Height - height;
            e.ParentWindow.Top = top;
            e.ParentWindow.Height = height;
        }
        private void ResizeBottom(object sender, ResizeBorderEventArgs e)
        {
            if (e.Position.Y >= 0)
            {
                e.ParentWindow.Height = e.Position.Y;
            }
        }

        private void ResetResizing()
        {
            if (Resizer != null)
            {
                MouseMove -= OnResizing;
                Resizer = null;
                System.Windows.Input.Mouse.Capture(null);
                System.Windows.Input.Mouse.OverrideCursor = PreviousCursor;
            }
        }
        private static double ApplyConstraints(double min, double max, double value)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }

            return value;
        }

        //
        // Résumé:
        //     InitializeComponent
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Talritra.Application;component/view/decorator/resizeborder.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        //
        // Résumé:
        //     _CreateDelegate
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        //
        // Résumé:
        //     Connect
        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((ResizeBorder)target).Loaded += OnLoaded;
                    break;
                case 2:
                    ((System.Windows.Controls.Grid)target).MouseLeftButtonDown += OnMouseLeftButtonDown;
                    ((System.Windows.Controls.Grid)target).MouseLeftButtonUp += OnMouseLeftButtonUp;
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}
namespace Talritra.Application.Watcher
{
    // Résumé :
    //     Provides an interface for languages watchers.
    public class Language : ILanguage, System.IDisposable
    {
        //
        // Résumé :
        //     Gets all languages.
        //
        // Renvoie :
        //     An System.Collections.Generic.IEnumerable<System.String> that contains all languages.
        public static System.Collections.Generic.IEnumerable<string> Names
        {
            get
            {
                return Talritra.Application.Language.Names;
            }
        }

        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Watcher.Language class.
        public Language()
        {
            Talritra.Application.Language.CurrentChanged += OnLanguageChanged;
        }

        //
        // Résumé:
        //     Gets the name of the language that is used by the application.
        //
        // Renvoie:
        //     The name of the language that is used by the application.
        public string Name
        {
            get
            {
                return Talritra.Application.Language.Name;
            }
        }

        //
        // Résumé:
        //     Occurs when the name of the current language changed.
        public event System.EventHandler<string> NameChanged;

        //
        // Résumé:
        //     Gets the display name of the language that is used by the application.
        //
        // Renvoie:
        //     The display name of the language that is used by the application.
        public string DisplayName
        {
            get
            {
                return Talritra.Application.Language.DisplayName;
            }
        }

        //
        // Résumé:
        //     Occurs when the display name of the current language changed.
        public event System.EventHandler<string> DisplayNameChanged;

        //
        // Résumé:
        //     Releases all resources used by the Talritra.Application.Watcher.Language class.
        public void Dispose()
        {
            Talritra.Application.Language.CurrentChanged -= OnLanguageChanged;
        }
        //
        // Résumé:
        //     Called when the current language changed.
        private void OnLanguageChanged(object sender, Model.Language e)
        {
            NameChanged?.Invoke(this, Name);
            DisplayNameChanged?.Invoke(this, DisplayName);
        }
    }
}

namespace Talritra.Application.ViewModel
{
    public class Languages : System.Collections.ObjectModel.ObservableCollection<Language>
    {
        private bool isExpanded;

        //
        // Résumé:
        //     Gets a value whether items are expandable or not.
        //
        // Renvoie:
        //     A true if items are expandable; otherwise, false.
        public bool IsExpandable => true;

        //
        // Résumé:
        //     Gets or sets a value whether items are expanded or not.
        //
        // Renvoie:
        //     A true if items are expanded; otherwise, false.
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsExpanded)));
                }
            }
        }
        //
        // Résumé:
        //     Gets a active language.
        //
        // Renvoie:
        //     The active language, or null if none is active.
        public Language Selected
        {
            get
            {
                foreach (Language language in this)
                {
                    if (language.IsActive)
                    {
                        return language;
                    }
                }
                return null;
            }
        }
        //
        // Résumé:
        //     Called when selected changed.
        public void OnSelectedChanged()
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Selected"));
        }
        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.ViewModel.Languages class.
        public Languages(System.Collections.Generic.IEnumerable<Language> collection) : base(collection)
        {
        }
    }
}

namespace Talritra.Application.ViewModel
{
    //
    // Résumé:
    //     Converts property name to string.
    public static class ExpressionExtensions
    {
        //
        // Résumé:
        //     Converts a property name to string.
        //
        // Paramètres:
        //   propertyExpression:
        //     The name of the property to convert.
        //
        // Renvoie:
        //     The converted string.
        public static string NameForProperty<TDelegate>(this System.Linq.Expressions.Expression<TDelegate> propertyExpression)
        {
            System.Linq.Expressions.Expression body = propertyExpression.Body as System.Linq.Expressions.UnaryExpression != null
                       ? ((System.Linq.Expressions.UnaryExpression)propertyExpression.Body).Operand
                       : propertyExpression.Body;
            if (!(body is System.Linq.Expressions.MemberExpression))
            {
                throw new System.ArgumentException("Property must be a MemberExpression");
            }
            return ((System.Linq.Expressions.MemberExpression)body).Member.Name;
        }
    }
    //
    // Résumé:
    //     Provides a base implementation of a view model.
    public abstract class ViewModelBase : PropertyChangedBase
    {
    }
    //
    // Résumé:
    //     Provides change notification for public properties.
    public abstract class PropertyChangedBase : System.ComponentModel.INotifyPropertyChanged
    {
        //
        // Résumé:
        //     Occurs when a property value changes.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        //
        // Résumé:
        //     Refresh view model.
        public void Refresh()
        {
            NotifyOfPropertyChange(string.Empty);
        }

        //
        // Résumé:
        //     Notifies subscribers of the property change.
        //
        // Paramètres:
        //   property:
        //     The property name.
        protected virtual void NotifyOfPropertyChange<TProperty>(System.Linq.Expressions.Expression<System.Func<TProperty>> property)
        {
            OnPropertyChanged(ExpressionExtensions.NameForProperty(property));
        }
        //
        // Résumé:
        //     Notifies subscribers of the property change.
        //
        // Paramètres:
        //   propertyName:
        //     The property name.
        protected virtual void NotifyOfPropertyChange([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }
        //
        // Résumé:
        //     Raises the System.ComponentModel.INotifyPropertyChanged.PropertyChanged event.
        //
        // Paramètres:
        //   propertyName:
        //     The name of the property that changed.
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        //
        // Résumé:
        //     Sets a field value and notifies of the change.
        //
        // Paramètres:
        //   field:
        //     Field reference.
        //
        //   value:
        //     New value.
        //
        //   propertyName:
        //     Property name.
        //
        // Renvoie:
        //     true if value was set; otherwise, false.
        protected virtual bool SetAndNotify<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            NotifyOfPropertyChange(propertyName);
            return true;
        }
    }
}

namespace Talritra.Application.ViewModel
{
    // Résumé :
    //     Provides property change notifications.
    public class Language : System.ComponentModel.INotifyPropertyChanged
    {
        // Résumé :
        //     Gets or set model.
        //
        // Renvoie :
        //     An Model.Language that represents a model.
        public Model.Language Model { get; set; }
        //
        // Résumé:
        //     Gets the language name.
        //
        // Renvoie:
        //     A string that represents the language name.
        public string Name
        {
            get { return Model?.Name; }
        }

        //
        // Résumé:
        //     Gets the language display name.
        //
        // Renvoie:
        //     A string that represents the language display name.
        public string DisplayName
        {
            get { return Model?.DisplayName; }
        }
        //
        // Résumé:
        //     Gets resource.
        //
        // Renvoie:
        //     A System.Windows.ResourceDictionary that contains resource.
        public System.Windows.ResourceDictionary Resource
        {
            get { return Model?.Resource; }
        }

        // Résumé :
        //     Gets a value indicating whether this instance is active.
        //
        // Renvoie :
        //     True if the instance is active; otherwise, False.
        public bool IsActive
        {
            get { return Name == Talritra.Application.Language.Name; }
        }

        // Résumé:
        //     Initializes a new instance of the Talritra.Application.ViewModel.Language
        //     class.
        public Language(Model.Language model)
        {
            Model = model;
            Talritra.Application.Language.NameChanged += OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, string e)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsActive"));
        }

        // Résumé:
        //     Occurs when a property value changes.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}

namespace Talritra.Application.ViewModel
{
    // Résumé :
    //     Provides property change notifications.
    public class Window : System.ComponentModel.INotifyPropertyChanged
    {
        // Résumé :
        //     Gets an unknown title value.
        //
        // Renvoie :
        //     A string that represents an unknown title value.
        public const string Unknown = "Unknown";

        private Talritra.Application.Model.Window model;
        private Talritra.Application.Model.AssemblyInfo assemblyInfo;

        // Résumé:
        //     Initializes a new instance of the Talritra.Application.ViewModel.Window class.
        public Window(Talritra.Application.Model.Window model, Talritra.Application.Model.AssemblyInfo assemblyInfo)
        {
            this.model = model;
            this.assemblyInfo = assemblyInfo;
        }

        // Résumé:
        //     Occurs when a property value changes.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        //
        // Résumé:
        //     Gets or sets model.
        //
        // Renvoie:
        //     An Model.Window that represents the model of the mainWindow.
        public Talritra.Application.Model.Window Model
        {
            get
            {
                return model;
            }
            set
            {
                this.model = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Model)));
            }
        }
        //
        // Résumé:
        //     Gets or sets assembly info.
        //
        // Renvoie:
        //     An Model.AssemblyInfo that represents the assembly info.
        public Talritra.Application.Model.AssemblyInfo AssemblyInfo
        {
            get
            {
                return assemblyInfo;
            }
            set
            {
                this.assemblyInfo = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("Title"));
            }
        }
        // Résumé:
        //     Gets the title of the mainWindow.
        //
        // Renvoie:
        //     A string that represents the title of the mainWindow.
        public string Title
        {
            get
            {
                return (this.assemblyInfo?.Title ?? Unknown) + " " + (this.assemblyInfo?.Version ?? string.Empty);
            }
        }
        //
        // Résumé:
        //     Gets or sets the left side of the mainWindow.
        //
        // Renvoie:
        //     The left side of the mainWindow.
        public double Left
        {
            get
            {
                return this.model?.Left ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.Left = value;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the top side of the mainWindow.
        //
        // Renvoie:
        //     The top side of the mainWindow.
        public double Top
        {
            get
            {
                return this.model?.Top ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.Top = value >= 0 ? value : 0;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the width of the mainWindow.
        //
        // Renvoie:
        //     The width of the mainWindow.
        public double Width
        {
            get
            {
                return this.model?.Width ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.Width = value;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the min width of the mainWindow.
        //
        // Renvoie:
        //     The min width of the mainWindow.
        public double MinWidth
        {
            get
            {
                return this.model?.MinWidth ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.MinWidth = value;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the height of the mainWindow.
        //
        // Renvoie:
        //     The height of the mainWindow.
        public double Height
        {
            get
            {
                return this.model?.Height ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.Height = value;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the min height of the mainWindow.
        //
        // Renvoie:
        //     The min height of the mainWindow.
        public double MinHeight
        {
            get
            {
                return this.model?.MinHeight ?? default;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.MinHeight = value;
                }
            }
        }
        //
        // Résumé:
        //     Gets or sets the state of the mainWindow.
        //
        // Renvoie:
        //     A System.Windows.WindowState that indicates whether a window is restored,
        //     minimized, or maximized.
        public System.Windows.WindowState WindowState
        {
            get
            {
                return this.model?.WindowState ?? System.Windows.WindowState.Normal;
            }
            set
            {
                if (this.model != null)
                {
                    this.model.WindowState = value;
                }
            }
        }
        //
        // Résumé:
        //     Notifies listeners that mainWindow`s value changed.
        //
        // Paramètres:
        //   name:
        //     mainWindow`s name.
        protected void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

    }
}

namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents a model of the mainWindow.
    public class MainWindow
    {
        // Résumé :
        //     Gets or sets the window model.
        //
        // Renvoie :
        //     A Model.Window that contains the window model.
        public Window Model { get; set; } = new Window();

        // Résumé :
        //     Gets or sets a mainWindow.
        //
        // Renvoie :
        //     A System.Windows.Window that contains a mainWindow.
        public System.Windows.Window Window
        {
            get
            {
                return window;
            }
            set
            {
                if (this.window != value)
                {
                    this.window = value;
                    WindowChanged?.Invoke(System.Windows.Application.Current, value);
                }
            }
        }

        // Résumé :
        //     Occurs when mainWindow changed.
        public event EventHandler<System.Windows.Window> WindowChanged;

        private System.Windows.Window window;
    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents a message box.
    public class MessageBox
    {

        // Résumé :
        //     Gets a current application.
        //
        // Renvoie :
        //     An Model.CurrentApplication that contains a current application.
        private CurrentApplication _currentApp
        {
            get
            {
                return ServiceLocator.GetService<CurrentApplication>();
            }
        }

        //
        // Résumé:
        //     Shows a message box.
        public void Show(System.Windows.UIElement messageBox)
        {
            if (_currentApp.MainWindow.Window is object)
            {
                System.Windows.UIElement content = _currentApp.MainWindow.Window.Content as System.Windows.UIElement;
                _currentApp.MainWindow.Window.Content = default;
                _currentApp.MainWindow.Window.Content = GenerateDecorator(content, messageBox);
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        //
        // Résumé:
        //     Hides a message box.
        public void Hide()
        {
            if (_currentApp.MainWindow.Window is object)
            {
                object content = _currentApp.MainWindow.Window.Content;
                _currentApp.MainWindow.Window.Content = default;
                _currentApp.MainWindow.Window.Content = DestroyDecorator(content);
            }
        }

        private object GenerateDecorator(System.Windows.UIElement content, System.Windows.UIElement messageBox)
        {
            var canvas = new System.Windows.Controls.Canvas
            {
                Background = System.Windows.Media.Brushes.Black,
                Opacity = 0.5,
                OpacityMask = System.Windows.Media.Brushes.Black
            };

            return new System.Windows.Controls.Grid
            {
                Tag = content,
                Children = { content, canvas, messageBox }
            };
        }
        private object DestroyDecorator(object content)
        {
            if (content is System.Windows.Controls.Grid grid && grid.Tag != null)
            {
                grid.Children.Clear();
                content = grid.Tag;
            }
            return content;
        }
    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents an upgrade.
    public class Upgrade
    {

        // Résumé :
        //     Gets a current application.
        //
        // Renvoie :
        //     An Model.CurrentApplication that contains a current application.
        private CurrentApplication _currentApp
        {
            get
            {
                return ServiceLocator.GetService<CurrentApplication>();
            }
        }

        //
        // Résumé:
        //     Gets or sets the version of the upgrade.
        //
        // Renvoie:
        //     A string that represents the version of the upgrade.
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                if (version != value)
                {
                    version = value;
                    VersionChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when version changed.
        public event EventHandler<string> VersionChanged;


        //
        // Résumé:
        //     Gets or sets the size of the upgrade.
        //
        // Renvoie:
        //     A System.Int64 that represents the size of the upgrade.
        public long Size
        {
            get
            {
                return size;
            }
            set
            {
                if (size != value)
                {
                    size = value;
                    SizeChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when size changed.
        public event EventHandler<long> SizeChanged;


        //
        // Résumé:
        //     Gets or sets a url of the upgrade.
        //
        // Renvoie:
        //     A string that represents a url of the upgrade.
        public string Url
        {
            get
            {
                return url;
            }
            set
            {
                if (url != value)
                {
                    url = value;
                    UrlChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when url changed
        public event EventHandler<string> UrlChanged;

        //
        // Résumé:
        //     Gets or sets the path of the upgrade.
        //
        // Renvoie:
        //     A string that represents the path of the upgrade.
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                if (path != value)
                {
                    path = value;
                    PathChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when path changed
        public event EventHandler<string> PathChanged;

        //
        // Résumé:
        //     Applies new upgrade.
        //
        // Paramètres:
        //   value:
        //     The new upgrade instance.
        public void Apply(Upgrade value)
        {
            Version = value.Version;
            Url = value.Url;
            Size = value.Size;
            Path = value.Path;
        }

        //
        // Résumé:
        //     Gets a value that indicates whether the upgrade is required.
        //
        // Renvoie:
        //     A true if the upgrade is required; otherwise, a false.
        public bool IsRequired
        {
            get => !string.IsNullOrEmpty(Version) && Talritra.Version.Compare(_currentApp.Executable.Version, Version) < 0;
        }


        private string version;
        private long size;
        private string url;
        private string path;
    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents a thread-safe wrapper that async monitors value changing.
    //
    // Paramètres de type :
    //   T:
    //     The type of the value.
    public class ValueQueue<T>
    {
        //
        // Résumé:
        //     Initializes a new instance of the ValueQueue class.
        //
        // Paramètres:
        //   name:
        //     The name.
        //
        //   initialValue:
        //     The initial value.
        public ValueQueue(string name, T initialValue)
        {
            Name = name;
            value = initialValue;
        }

        //
        // Résumé:
        //     Gets or sets the value.
        //
        // Renvoie:
        //     The value.
        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                System.Windows.Application.Current?.Dispatcher.Invoke(() => Push(value));
            }
        }
        // Résumé :
        //     Occurs when value changed.
        public event EventHandler<T> Changed;

        //
        // Résumé:
        //     Puts the value to queue.
        //
        // Paramètres:
        //   value:
        //     The value.
        private void Push(T value)
        {
            this.values.Enqueue(value);
            if (this.values.Count == 1)
            {
                ProcessQueue();
            }
        }

        //
        // Résumé:
        //     Processes the queued values.
        private void ProcessQueue()
        {
            while (this.values.Count > 0)
            {
                try
                {
                    T value = this.values.Peek();
                    if (!value.Equals(this.value))
                    {
                        Console.WriteLine($"[{Name}] {value}");
                        this.value = value;
                        Changed?.Invoke(this, this.value);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Log(GetType().ToString(), ex);
                }
                this.values.Dequeue();
            }
        }

        private string Name;
        private T value;
        private Queue<T> values = new Queue<T>();
    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents an assembly info.
    public class AssemblyInfo
    {
        //
        // Résumé:
        //     Initializes a new instance of the Model.AssemblyInfo class.
        //
        // Paramètres:
        //   assembly:
        //     The assembly.
        public AssemblyInfo(Assembly assembly)
        {
            Assembly = assembly;
        }

        //
        // Résumé:
        //     Gets or sets the assembly. An assembly instance.
        //
        // Renvoie:
        //     A System.Reflection.Assembly that represents the assembly.
        public Assembly Assembly { get; protected set; }
        //
        // Résumé:
        //     Gets the company's.
        //
        // Renvoie:
        //     A string that represents the company's.
        public string Company { get => GetAttributeValue<AssemblyCompanyAttribute>(attr => attr.Company); }
        //
        // Résumé:
        //     Gets the product.
        //
        // Renvoie:
        //     A string that represents the product.
        public string Product { get => GetAttributeValue<AssemblyProductAttribute>(attr => attr.Product); }

        //
        // Résumé:
        //     Gets the version of the application.
        //
        // Renvoie:
        //     A string that represents the version of the application.
        public string Version
        {
            get
            {
                var version = string.Empty;
                System.Version ver = Assembly.GetName().Version;
                if (ver != null)
                {
                    version = $"{ver.Major}.{ver.Minor}.{ver.Build}.{ver.Revision}";
                }
                return version;
            }
        }
        //
        // Résumé:
        //     Gets the description.
        //
        // Renvoie:
        //     A string that represents the description.
        public string Description { get => GetAttributeValue<AssemblyDescriptionAttribute>(attr => attr.Description); }
        //
        // Résumé:
        //     Gets the copyright.
        //
        // Renvoie:
        //     A string that represents the copyright.
        public string Copyright { get => GetAttributeValue<AssemblyCopyrightAttribute>(attr => attr.Copyright); }
        //
        // Résumé:
        //     Gets the title.
        //
        // Renvoie:
        //     A string that represents the title.
        public string Title { get => GetAttributeValue<AssemblyTitleAttribute>(attr => attr.Title, Path.GetFileNameWithoutExtension(Assembly.CodeBase)); }


        // Résumé :
        //     Gets an attribute value.
        //
        // Paramètres :
        //   resolveFunc:
        //     The attribute.
        //
        //   defaultResult:
        //     The default result.
        //
        // Paramètres de type :
        //   TAttr:
        //     The type of the attribute.
        protected string GetAttributeValue<TAttr>(Func<TAttr, string> resolveFunc, string defaultResult = null) where TAttr : Attribute
        {
            var attributes = Assembly.GetCustomAttributes(typeof(TAttr), false);
            return attributes.Length > 0 ? resolveFunc((TAttr)attributes[0]) : defaultResult;
        }

    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents a language by name and resource.
    public class Language
    {
        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Model.Language class.
        //
        // Paramètres:
        //   name:
        //     A culture name that contains a culture abbreviated name.
        //
        //   resource:
        //     A System.Windows.ResourceDictionary that contains resource.
        public Language(string name, ResourceDictionary resource)
        {
            Name = name;
            DisplayName = CultureInfo.GetCultureInfoByIetfLanguageTag(name).DisplayName;
            Culture = new CultureInfo(name);
            Resource = resource;
        }

        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Model.Language class.
        //
        // Paramètres:
        //   name:
        //     A culture name that contains a culture abbreviated name.
        //
        //   displayName:
        //     A culture name that contains a culture display name.
        //
        //   resource:
        //     A System.Windows.ResourceDictionary that contains resource.
        public Language(string name, string displayName, ResourceDictionary resource)
        {
            Name = name;
            DisplayName = displayName;
            Culture = new CultureInfo(name);
            Resource = resource;
        }

        //
        // Résumé:
        //     Gets the name.
        //
        // Renvoie:
        //     A string that contains the name.
        public string Name { get; protected set; }
        //
        // Résumé:
        //     Gets the display name.
        //
        // Renvoie:
        //     A string that contains the display name.
        public string DisplayName { get; protected set; }

        //
        // Résumé:
        //     Gets the culture by name.
        //
        // Renvoie:
        //     A System.Globalization.CultureInfo that contains the culture by name.
        public CultureInfo Culture { get; protected set; }
        //
        // Résumé:
        //     Gets resource.
        //
        // Renvoie:
        //     A System.Windows.ResourceDictionary that contains resource.
        public ResourceDictionary Resource { get; protected set; }

        //
        // Résumé:
        //     Belorussian language.
        public static class Belorussian
        {
            //
            // Résumé:
            //     Name of the language.
            public const string Name = "be-BY";
            //
            // Résumé:
            //     Display name of the language.
            public const string Title = "Беларускі";
        }

        //
        // Résumé:
        //     Russian language.
        public static class Russian
        {
            //
            // Résumé:
            //     Name of the language.
            public const string Name = "ru-RU";
            //
            // Résumé:
            //     Display name of the language.
            public const string Title = "Русский";
        }
    }
}
namespace Talritra.Application.Model
{
    // Résumé :
    //     Represents a window with properties Width, Height, MinWidth, MinHeight,
    //     Left, Top and WindowState.
    public class Window
    {
        // Résumé :
        //     Represents default size factor.
        public const double DefaultSizeFactor = 0.75;
        //
        // Résumé:
        //     Represents default min width size.
        public const double DefaultMinWidth = 1525;
        //
        // Résumé:
        //     Represents default min height size.
        public const double DefaultMinHeight = 800;

        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Model.Window class.
        public Window() : this(DefaultSizeFactor)
        {
        }
        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Model.Window class.
        //
        // Paramètres:
        //   sizeFactor:
        //     The size factor.
        public Window(double sizeFactor)
        {
            this.width = SystemParameters.PrimaryScreenWidth * sizeFactor;
            this.height = SystemParameters.PrimaryScreenHeight * sizeFactor;
            MinWidth = DefaultMinWidth;
            MinHeight = DefaultMinHeight;
            this.left = (SystemParameters.PrimaryScreenWidth - this.width) / 2;
            this.top = (SystemParameters.PrimaryScreenHeight - this.height) / 2;
            this.windowState = WindowState.Normal;
            RestoreBounds = Rect.Empty;
        }
        //
        // Résumé:
        //     Initializes a new instance of the Talritra.Application.Model.Window class.
        //
        // Paramètres:
        //   bounds:
        //     The bounds.
        //
        //   WindowState:
        //     State of the window.
        public Window(Rect bounds, WindowState windowState)
        {
            this.width = bounds.Width;
            this.height = bounds.Height;
            MinWidth = DefaultMinWidth;
            MinHeight = DefaultMinHeight;
            this.left = bounds.Left;
            this.top = bounds.Top;
            WindowState = windowState;
            RestoreBounds = Rect.Empty;
        }

        //
        // Résumé:
        //     Gets or sets the left.
        //
        // Renvoie:
        //     An Double that represents the left value.
        [XmlAttribute]
        public double Left
        {
            get
            {
                return left;
            }
            set
            {
                if (left != value)
                {
                    left = value;
                    LeftChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when left changed.
        public event EventHandler<double> LeftChanged;


        //
        // Résumé:
        //     Gets or sets the top.
        //
        // Renvoie:
        //     An Double that represents the top value.
        [XmlAttribute]
        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                if (top != value)
                {
                    top = value;
                    TopChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when top changed.
        public event EventHandler<double> TopChanged;


        //
        // Résumé:
        //     Gets or sets the width size.
        //
        // Renvoie:
        //     An Double that represents the width size value.
        [XmlAttribute]
        public double Width
        {
            get
            {
                return width;
            }
            set
            {
                if (width != value)
                {
                    width = value;
                    WidthChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when width changed.
        public event EventHandler<double> WidthChanged;
        // Résumé :
        //     Gets or sets the min width.
        //
        // Renvoie:
        //     An Double that represents the min width value.
        [XmlIgnore]
        public double MinWidth { get; set; }


        //
        // Résumé:
        //     Gets or sets the height.
        //
        // Renvoie:
        //     An Double that represents the height value.
        [XmlAttribute]
        public double Height
        {
            get
            {
                return height;
            }
            set
            {
                if (height != value)
                {
                    height = value;
                    HeightChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when height changed.
        public event EventHandler<double> HeightChanged;
        // Résumé :
        //     Gets or sets the min height.
        //
        // Renvoie:
        //     An Double that represents the min height value.
        [XmlIgnore]
        public double MinHeight { get; set; }

        //
        // Résumé:
        //     Gets or sets the state.
        //
        // Renvoie:
        //     An System.Windows.WindowState that represents the state value.
        [XmlAttribute]
        public WindowState WindowState
        {
            get
            {
                return windowState;
            }
            set
            {
                if (windowState != value)
                {
                    windowState = value;
                    WindowStateChanged?.Invoke(this, value);
                }
            }
        }
        // Résumé :
        //     Occurs when window state changed.
        public event EventHandler<WindowState> WindowStateChanged;

        //
        // Résumé:
        //     Sets the restore bounds.
        //
        // Renvoie:
        //     An System.Windows.Rect that represents the restore bounds value.
        [XmlIgnore]
        public Rect RestoreBounds
        {
            set
            {
                if (value.IsEmpty)
                {
                    return;
                }
                this.left = value.Left;
                this.top = value.Top;
                Width = value.Width;
                Height = value.Height;
            }
        }

        //
        // Résumé:
        //     Gets or sets the last exit time.
        //
        // Renvoie:
        //     A System.DateTime that represents the last exit time.
        [XmlIgnore]
        public DateTime LastExitTime { get; set; }


        //
        // Résumé:
        //     Gets or sets the last exit time string.
        //
        // Renvoie:
        //     A string that represents the last exit time string.
        [XmlAttribute]
        public string LastExitTimeString
        {
            get
            {
                return this.LastExitTime.ToString(lastExitTimeStringFormat, CultureInfo.InvariantCulture);
            }
            set
            {
                this.LastExitTime = DateTime.ParseExact(value, lastExitTimeStringFormat, CultureInfo.InvariantCulture);
            }
        }

        private const string lastExitTimeStringFormat = "dd.MM.yyyy HH:mm:ss";

        private double left, top, width, height;
        private WindowState windowState;
    }
}
namespace Talritra.Application.Handler
{
    // Résumé :
    //     Represents a closing of the application handler.
    public class ApplicationClosing : WindowHandler
    {
        public ApplicationClosing()
        {
            Bindings = new List<CommandBinding>()
            {
                new CommandBinding(ApplicationCommands.Close, OnCloseApplication)
            };
        }

        private void OnCloseApplication(object sender, ExecutedRoutedEventArgs e)
        {
            _currentApp.RunAndClose(e.Parameter as ProcessStartInfo);
        }
    }
}
namespace Talritra.Application.Handler
{
    // Résumé :
    //     Represents a containing of the application handlers.
    public class Handlers
    {
        public ApplicationClosing ApplicationClosing { get; } = new ApplicationClosing();
        public LanguageChanged LanguageChanged { get; } = new LanguageChanged();
    }
}
namespace Talritra.Application.Handler
{
    // Résumé :
    //     Represents a language changed handler.
    public class LanguageChanged : WindowHandler
    {
        public LanguageChanged()
        {
            Bindings = new List<CommandBinding>()
            {
                new CommandBinding(Commands.ChangeLanguageCommand, OnChangeLanguageApplication)
            };
        }

        private void OnChangeLanguageApplication(object sender, ExecutedRoutedEventArgs e)
        {
            Language.Name = e.Parameter as string;
        }
    }
}
namespace Talritra.Application.Handler
{
    // Résumé :
    //     Represents a message box handler.
    public class MessageBoxHandler : WindowHandler
    {
        protected Talritra.Application.Interfaces.IDialogService _dialogService
        {
            get
            {
                return ServiceLocator.GetService<Talritra.Application.Interfaces.IDialogService>();
            }
        }


        // Résumé :
        //     Создаёт и отображает диалговое окно.
        //
        // Paramètres :
        //   message:
        //     Сообщение.
        //
        //   title:
        //     Заголовок окна.
        //
        //   buttons:
        //     Кнопки.
        //
        //   image:
        //     Изображение.
        //
        // Renvoie :
        //     Значение MessageBoxResult, которое указывает, какая кнопка была нажата
        //     пользователем.
        public MessageBoxResult ShowDialog(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            return _dialogService.Show(message, title, buttons, image, MessageBoxResult.None, MessageBoxResult.None, null);
        }

        // Résumé :
        //     Создаёт и отображает диалговое окно.
        //
        // Paramètres :
        //   message:
        //     Сообщение.
        //
        //   title:
        //     Заголовок окна.
        //
        //   buttons:
        //     Кнопки.
        //
        //   image:
        //     Изображение.
        //
        // Renvoie :
        //     Значение MessageBoxResult, которое указывает, какая кнопка была нажата
        //     пользователем.
        public Task<MessageBoxResult> ShowDialogAsync(string message, string title, MessageBoxButton buttons, MessageBoxImage image)
        {
            return _dialogService.ShowAsync(message, title, buttons, image, MessageBoxResult.None, MessageBoxResult.None, null);
        }


        // Résumé :
        //     Shows a message box.
        //
        // Paramètres :
        //   messageBox:
        //     The message box.
        //
        //   onOk:
        //     Called when OK pressed.
        //
        //   onCancel:
        //     Called when Cancel pressed.
        public void Show(UIElement messageBox, ExecutedRoutedEventHandler onOk, ExecutedRoutedEventHandler onCancel)
        {
            Bindings = new List<CommandBinding>()
            {
                new CommandBinding(Commands.OK, onOk),
                new CommandBinding(Commands.Cancel, onCancel),
            };
            Show(messageBox);
        }
    }
}
