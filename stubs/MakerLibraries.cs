// Stand-in for the maker's libraries, which cannot be had: only the members the wizard calls.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using Enterprise.Common.Localizing;
using Enterprise.Common.LiteContainer;
using Enterprise.Common.Logging;
using Enterprise.Common.Logging.Reactive;
using Enterprise.Common.Threading;
using Enterprise.Ui.Mmc.Presentation.Dialogs.Closers;
using Enterprise.Ui.Mmc.Presentation.Navigation.ViewModel;
using Microsoft.Extensions.DependencyInjection;

namespace Common
{
    public static class ClrBugWalkaround
    {
        public static void DoWalkaround<T>() => RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
    }
}

namespace Enterprise.Common
{
    public static class AppDomainCodeBaseAssemblyResolverFactory
    {
        public static IDisposable CreateX86AssemblyResolver(IComponentLogger logger)
        {
            ResolveEventHandler resolve = (_, args) =>
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "x86", new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            return Disposable.Create(() => AppDomain.CurrentDomain.AssemblyResolve -= resolve);
        }
    }
}

namespace Enterprise.Common.Localizing
{
    public interface IStringResourcesProviderFactory { }
}

namespace Resources.Strings
{
    public class StringResourcesProviderFactory : IStringResourcesProviderFactory { }
}

namespace Enterprise.Common.LiteContainer
{
    public interface ILiteContainer : IDisposable
    {
        void Register<T>(Func<T> provider) where T : class;

        T Resolve<T>();

        void OnProvidersRegistrationIsComplete();
    }

    public interface ILiteContainerFactory
    {
        ILiteContainer CreateContainer(string name);
    }

    public class StrictXmlOverridableLiteContainerFactory : ILiteContainerFactory
    {
        public StrictXmlOverridableLiteContainerFactory(IComponentLogger logger) { }

        public ILiteContainer CreateContainer(string name) => new Container();

        private sealed class Container : ServiceCollection, ILiteContainer
        {
            private ServiceProvider _provider;

            public void Register<T>(Func<T> provider) where T : class => this.AddSingleton(_ => provider());

            public T Resolve<T>() => _provider.GetRequiredService<T>();

            public void OnProvidersRegistrationIsComplete() => _provider = this.BuildServiceProvider();

            public void Dispose() => _provider?.Dispose();
        }
    }
}

namespace Enterprise.Common.LiteContainer.EagerInitialization
{
    public interface IEagerObjectsInitializer { }

    public class EagerObjectsInitializer : IEagerObjectsInitializer
    {
        public EagerObjectsInitializer(ILiteContainer container) { }
    }
}

namespace Enterprise.Common.Logging
{
    public interface IComponentLogger
    {
        void WriteException(Exception exception);
    }

    public class StartupEmergencyLogger : IComponentLogger
    {
        private readonly string _path;

        private StartupEmergencyLogger(string path) => _path = path;

        public static StartupEmergencyLogger CreateDefault(string productShortName, string productName) => new StartupEmergencyLogger(Path.Combine(Path.GetTempPath(), productShortName + ".log"));

        public void WriteException(Exception exception) => File.AppendAllText(_path, DateTime.Now.ToString("o") + " " + exception + Environment.NewLine);
    }

    public class SupportInformationLoggerAdapter
    {
        public SupportInformationLoggerAdapter(IComponentLogger logger) { }
    }
}

namespace Enterprise.Common.Logging.Reactive
{
    public class AlwaysLoggingReactiveEventsProductLogger
    {
        public AlwaysLoggingReactiveEventsProductLogger(SupportInformationLoggerAdapter logger) { }
    }

    public class ReactiveTestsComponentLoggerAdapter<TEvents>
    {
        public ReactiveTestsComponentLoggerAdapter(IObserver<object> facade, string componentName) { }
    }

    public class ReactiveTestsUntypedComponentLogger<TEvents>
    {
        public ReactiveTestsUntypedComponentLogger(AlwaysLoggingReactiveEventsProductLogger productLogger, string componentName, ReactiveTestsComponentLoggerAdapter<TEvents> adapter) { }
    }
}

namespace Enterprise.Common.Services
{
    public class RemoteProviderEvent { }
}

namespace Enterprise.Common.Threading
{
    public interface ISynchronizationContext { }
}

namespace Enterprise.Ui.Mmc.Presentation.Dialogs.Closers
{
    public interface IDialogCloser { }
}

namespace Enterprise.Ui.Mmc.Presentation.Navigation.ViewModel
{
    public class NavigationWindowViewModel
    {
        public NavigationWindowViewModel(IEnumerable pages) => Pages = pages;

        public IEnumerable Pages { get; }
    }
}

namespace Enterprise.Installation.PostInstallationWizard
{
    public class PostInstallationWizardLifeCycleEvents { }

    public class PostInstallationWizardParameters<TFeatures>
    {
        public PostInstallationWizardParameters(string[] args) => Features = args.Select(arg => (TFeatures)Enum.Parse(typeof(TFeatures), arg, true)).ToArray();

        public TFeatures[] Features { get; }
    }

    public abstract class PostInstallationWizardApplicationBase<TFeatures> : Application, ISynchronizationContext, IDialogCloser
    {
        protected PostInstallationWizardApplicationBase(IStringResourcesProviderFactory stringResourcesProviderFactory, ReactiveTestsUntypedComponentLogger<PostInstallationWizardLifeCycleEvents> logger) =>
            DispatcherUnhandledException += (_, e) => BeforeForceCloseApplication();

        protected PostInstallationWizardParameters<TFeatures> Parameters { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(GetProductAdministratorSecurityGroupName()))
            {
                throw new UnauthorizedAccessException();
            }

            Parameters = new PostInstallationWizardParameters<TFeatures>(e.Args);
            new Window { Content = new ListBox { ItemsSource = CreateNavigationViewModel(this, this).Pages } }.Show();
        }

        protected abstract NavigationWindowViewModel CreateNavigationViewModel(ISynchronizationContext synchronizationContext, IDialogCloser closer);

        protected abstract void BeforeForceCloseApplication();

        protected abstract string GetProductAdministratorSecurityGroupName();
    }
}
