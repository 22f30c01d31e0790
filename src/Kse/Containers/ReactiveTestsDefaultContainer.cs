/*
 * Registers one shared subject in the container, either the given facade or a new Subject when it
 * is null, and exposes that subject and this provider.
 */
namespace Kse.Containers
{
    using Enterprise.Common.LiteContainer;
    using System.Reactive.Subjects;

    public sealed class ReactiveTestsDefaultContainer
    {
        private readonly ILiteContainer _container;

        public ReactiveTestsDefaultContainer(ILiteContainer container, ISubject<object> facade)
        {
            _container = container;
            // The null check runs inside the factory, so it happens at resolve time.
            container.Register(() => facade ?? new Subject<object>());
        }

        public ISubject<object> ReactiveTestsApplicationFacade => _container.Resolve<ISubject<object>>();

        public ReactiveTestsDefaultContainer ReactiveTestsApplicationFacadeProvider() => this;
    }
}
