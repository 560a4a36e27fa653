// Stand-in for the WPF side of Caliburn.Micro 3 (no registry serves it): finding a model's view,
// showing it in a window or inside another view, calling a model's method from a button or menu
// item, and the bootstrapper that starts the program.
namespace Caliburn.Micro
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Threading;

    public static class ViewLocator
    {
        /// <summary>Creates X.Views.NameView for X.ViewModels.NameViewModel, or null when there is none.</summary>
        public static UIElement LocateForModel(object model)
        {
            var modelType = model.GetType();
            var viewName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            var viewType = modelType.Assembly.GetType(viewName);
            if (viewType == null)
            {
                return null;
            }

            var view = (FrameworkElement)Activator.CreateInstance(viewType);
            view.DataContext = model;
            return view;
        }
    }

    public class WindowManager : IWindowManager
    {
        public bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return this.CreateWindow(rootModel, true).ShowDialog();
        }

        public void ShowWindow(object rootModel)
        {
            this.CreateWindow(rootModel, false).Show();
        }

        /// <summary>
        /// Activates the model, then shows its view in a window titled by its DisplayName that
        /// TryClose closes with its dialog result.
        /// </summary>
        private Window CreateWindow(object rootModel, bool isDialog)
        {
            (rootModel as IActivate)?.Activate();
            var view = ViewLocator.LocateForModel(rootModel);
            var window = view as Window ?? new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = rootModel;
            window.SetBinding(Window.TitleProperty, new Binding("DisplayName"));
            if (rootModel is Screen screen)
            {
                screen.CloseView = result =>
                {
                    if (isDialog && result.HasValue)
                    {
                        window.DialogResult = result;
                    }
                    else
                    {
                        window.Close();
                    }
                };
                window.Closed += (sender, e) =>
                {
                    screen.CloseView = null;
                    screen.Deactivate(true);
                };
            }

            return window;
        }
    }

    public static class View
    {
        /// <summary>Shows the view of the bound model as the content of a ContentControl.</summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.RegisterAttached(
            "Model", typeof(object), typeof(View), new PropertyMetadata(null, OnModelChanged));

        public static object GetModel(DependencyObject d) => d.GetValue(ModelProperty);

        public static void SetModel(DependencyObject d, object value) => d.SetValue(ModelProperty, value);

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentControl)d).Content = e.NewValue == null ? null : ViewLocator.LocateForModel(e.NewValue);
        }
    }

    public static class Message
    {
        /// <summary>
        /// Names a method of the element's DataContext that a click calls with its parameters'
        /// defaults (a returned task is awaited, so its error reaches the application); the element
        /// is enabled by the model's Can{Method} property where it has one.
        /// </summary>
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)d;
            var methodName = (string)e.NewValue;
            element.SetBinding(UIElement.IsEnabledProperty, new Binding("Can" + methodName) { FallbackValue = true });
            RoutedEventHandler handler = async (sender, args) =>
            {
                var target = element.DataContext;
                var method = target?.GetType().GetMethods()
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().All(p => p.IsOptional));
                if (method?.Invoke(target, method.GetParameters().Select(p => p.DefaultValue).ToArray()) is Task task)
                {
                    await task;
                }
            };
            element.AddHandler(element is MenuItem ? MenuItem.ClickEvent : ButtonBase.ClickEvent, handler);
        }
    }

    public class BootstrapperBase
    {
        /// <summary>Joins the bootstrapper to the application's start and unhandled errors.</summary>
        protected void Initialize()
        {
            IoC.GetInstance = this.GetInstance;
            Application.Current.Startup += (sender, e) =>
            {
                this.Configure();
                this.OnStartup(sender, e);
            };
            Application.Current.DispatcherUnhandledException += this.OnUnhandledException;
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return null;
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }

        protected virtual void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
        }

        protected void DisplayRootViewFor<TViewModel>()
        {
            ((WindowManager)IoC.Get<IWindowManager>()).ShowWindow(IoC.Get<TViewModel>());
        }
    }
}
