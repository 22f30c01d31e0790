/*
 * Builds the wizard's root navigation view model through a container. The constructor registers a
 * factory that wraps the chosen features, and RootWindowViewModel resolves it after registration
 * is complete.
 */
namespace Kse.Containers.Piw
{
    using Enterprise.Common.LiteContainer;
    using Enterprise.Common.LiteContainer.EagerInitialization;
    using Enterprise.Common.Threading;
    using Enterprise.Ui.Mmc.Presentation.Dialogs.Closers;
    using Enterprise.Ui.Mmc.Presentation.Navigation.ViewModel;

    /// <summary>
    /// Command-line arguments are parsed into these values ignoring case, so "server" gives Server.
    /// </summary>
    public enum Features
    {
        Server,
        Console
    }

    public sealed class PiwContainerDeclaration
    {
        private readonly ILiteContainer _container;

        public PiwContainerDeclaration(ILiteContainer container, IEagerObjectsInitializer eagerObjectsInitializer, object application, ReactiveTestsDefaultContainer facadeProvider, Features[] features, ISynchronizationContext synchronizationContext, IDialogCloser closer)
        {
            _container = container;
            // The features array itself becomes the page list, so each chosen feature is one page,
            // in the order given.
            container.Register(() => new NavigationWindowViewModel(features));
        }

        public NavigationWindowViewModel RootWindowViewModel() => _container.Resolve<NavigationWindowViewModel>();
    }
}
