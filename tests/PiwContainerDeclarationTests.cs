/*
 * Checks that PiwContainerDeclaration turns the chosen features into the root view model's pages
 * in the order given.
 */
namespace Tests
{
    using Enterprise.Common.LiteContainer;
    using Kse.Containers.Piw;
    using Xunit;

    public class PiwContainerDeclarationTests
    {
        [Fact]
        public void RootWindowViewModelHasAPagePerChosenFeature()
        {
            ILiteContainer container = new StrictXmlOverridableLiteContainerFactory(null).CreateContainer("Piw");
            var declaration = new PiwContainerDeclaration(container, null, null, null, new[] { Features.Console, Features.Server }, null, null);

            // This container builds its service provider only here, so resolving before this call
            // would fail.
            container.OnProvidersRegistrationIsComplete();

            // Console comes before Server here, which shows the caller's order is kept rather than
            // the enum order.
            Assert.Equal(new[] { Features.Console, Features.Server }, declaration.RootWindowViewModel().Pages);
        }
    }
}
