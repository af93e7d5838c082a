/*
 * Checks that the storage service reads back the values last set on the static ClientIdManager.
 */
namespace Telbeno.Zalsatia.Tests
{
    using Telbeno.Zalsatia.Common;
    using Telbeno.Zalsatia.UsaService;
    using Xunit;

    public class ClientIdTests
    {
        [Fact]
        public void UsaBusinessServiceReturnsWhatClientIdManagerKeeps()
        {
            // ClientIdManager is static, so these values stay in place for any later test in the
            // same process.
            ClientIdManager.SetClientIdValue("C-1234");
            ClientIdManager.SetState(ClientIdState.LowRisk);
            ClientIdManager.SetResearchDescriptionValue("Patent search");

            IUsaBusinessService service = new UsaBusinessService();
            Assert.Equal("C-1234", service.GetClientId());
            Assert.Equal(ClientIdState.LowRisk, service.GetClientIdState());
            Assert.Equal("Patent search", service.GetResearchDescription());
        }
    }
}
