/*
 * Checks that Init, lacking a radio, reports the failure through ErrorOccurred and returns.
 */
using System.Threading.Tasks;
using NotNORREVIA_SideProjecktForNorrevia_FreeTime;
using Xunit;

namespace ShadowStream.Tests
{
    public class BluetoothServerTests
    {
        // This machine has no Bluetooth radio, so listening fails at once.
        [Fact]
        public async Task InitWithoutRadioReportsTheErrorAndReturns()
        {
            var server = new BluetoothServer();
            string error = null;
            server.ErrorOccurred += message => error = message;

            // Init blocks its thread, so it runs on the pool; racing it against 30 seconds fails
            // the test instead of hanging it.
            var init = Task.Run(server.Init);

            Assert.Same(init, await Task.WhenAny(init, Task.Delay(30000)));
            await init;
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
