/*
 * Starts a WPF post-installation wizard. Static fields build an emergency logger, a container
 * factory and a separate reactive-tests container, and these feed the logger that is passed to the
 * base class. Each App instance then creates its own container from the same factory. When the
 * base class asks for the navigation view model, a declaration is built over that container, the
 * container is told that provider registration is complete, and the root window view model is
 * returned. On exit, the instance container is disposed before base shutdown runs.
 */
namespace PostInstallationWizard
{
    using Common;
    using Enterprise.Common;
    using Enterprise.Common.Localizing;
    using Enterprise.Common.LiteContainer;
    using Enterprise.Common.LiteContainer.EagerInitialization;
    using Enterprise.Common.Logging;
    using Enterprise.Common.Logging.Reactive;
    using Enterprise.Common.Services;
    using Enterprise.Common.Threading;
    using Enterprise.Installation.PostInstallationWizard;
    using Enterprise.Ui.Mmc.Presentation.Dialogs.Closers;
    using Enterprise.Ui.Mmc.Presentation.Navigation.ViewModel;
    using Kse.Containers;
    using Kse.Containers.Piw;
    using Resources.Strings;
    using System;
    using System.Linq;
    using System.Windows;

    public sealed class App : PostInstallationWizardApplicationBase<Features>
    {
        private const string LoggingComponentName = "Kse.Piw";

        /// <summary>
        /// Static initializers run in textual order, so this logger must stay above the factory and
        /// container fields that receive it.
        /// </summary>
        private static readonly IComponentLogger StartupEmergencyLogger = Enterprise.Common.Logging.StartupEmergencyLogger.CreateDefault("KSE", "Daldario Security for Exchange Servers");

        private static readonly ILiteContainerFactory LiteContainerFactory = new StrictXmlOverridableLiteContainerFactory(StartupEmergencyLogger);

        /// <summary>
        /// Built during type initialization, before any App constructor runs, because the
        /// constructor's base-call arguments read its facade provider.
        /// </summary>
        private static readonly ReactiveTestsDefaultContainer ReactiveTestsDefaultContainer = CreateReactiveTestsDefaultContainer(LiteContainerFactory);

        private readonly ILiteContainer _container;

        private readonly IEagerObjectsInitializer _eagerObjectsInitializer;

        /// <summary>
        /// Entry point, marked STA because WPF windows require a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main() => new App().Run();

        public App()
            : base(
                  new StringResourcesProviderFactory(),
                  new ReactiveTestsUntypedComponentLogger<PostInstallationWizardLifeCycleEvents>(
                        new AlwaysLoggingReactiveEventsProductLogger(new SupportInformationLoggerAdapter(StartupEmergencyLogger)),
                        LoggingComponentName,
                        new ReactiveTestsComponentLoggerAdapter<PostInstallationWizardLifeCycleEvents>(ReactiveTestsDefaultContainer.ReactiveTestsApplicationFacadeProvider().ReactiveTestsApplicationFacade, LoggingComponentName))
                  )
        {
            // This container is separate from the static reactive-tests container, although both
            // come from the same factory under the same name.
            _container = CreateContainer(LiteContainerFactory);
            _eagerObjectsInitializer = new EagerObjectsInitializer(_container);

            AppDomain.CurrentDomain.UnhandledException += (_, args) =>
                {
                    // Any thrown object that is not an Exception reaches the logger as null
                    // through the as cast.
                    StartupEmergencyLogger.WriteException(args.ExceptionObject as Exception);
                };
        }

        protected override NavigationWindowViewModel CreateNavigationViewModel(ISynchronizationContext synchronizationContext, IDialogCloser closer)
        {
            // The resolver lives only for this block and is disposed after the root view model is
            // obtained.
            using (AppDomainCodeBaseAssemblyResolverFactory.CreateX86AssemblyResolver(StartupEmergencyLogger))
            {
                ClrBugWalkaround.DoWalkaround<RemoteProviderEvent>();

                PiwContainerDeclaration declaration = new PiwContainerDeclaration(
                      _container,
                      _eagerObjectsInitializer,
                      this,
                      ReactiveTestsDefaultContainer.ReactiveTestsApplicationFacadeProvider(),
                      Parameters.Features.ToArray(),
                      synchronizationContext,
                      closer
                    );

                // Called after the declaration has been constructed over the container and before
                // the root view model is requested from it.
                _container.OnProvidersRegistrationIsComplete();

                return declaration.RootWindowViewModel();
            }
        }

        protected override void BeforeForceCloseApplication()
        {
        }

        protected override void OnExit(ExitEventArgs args)
        {
            // The null-conditional operator skips disposal when the field holds no container.
            _container?.Dispose();

            base.OnExit(args);
        }

        protected override string GetProductAdministratorSecurityGroupName()
        {
            // A fixed group name is returned to the base class, and no configuration is read.
            return "Kse Administrators";
        }

        private static ReactiveTestsDefaultContainer CreateReactiveTestsDefaultContainer(ILiteContainerFactory liteContainerFactory)
        {
            ILiteContainer container = CreateContainer(liteContainerFactory);

            // No second argument is supplied, and provider registration is completed only after
            // the wrapper exists.
            var defaultContainer = new ReactiveTestsDefaultContainer(container, null);

            container.OnProvidersRegistrationIsComplete();

            return defaultContainer;
        }

        private static ILiteContainer CreateContainer(ILiteContainerFactory liteContainerFactory)
        {
            // Both the static and the per-instance container are requested under this same name.
            return liteContainerFactory.CreateContainer("Piw");
        }
    }
}
