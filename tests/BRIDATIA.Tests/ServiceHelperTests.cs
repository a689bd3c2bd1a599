/*
 * Calls ServiceHelper with a service that does not exist. Starting throws an Exception naming it
 * in angle brackets and never runs the callback. Stopping returns false and passes the exception
 * to the handler. Both status checks are false.
 */
using System;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    /// <summary>
    /// Mono has no service manager, so only the error paths run here.
    /// </summary>
    public class ServiceHelperTests
    {
        [Fact]
        public void FailedServiceStartIsReportedByName()
        {
            var requested = false;
            var error = Assert.Throws<Exception>(() => ServiceHelper.ServiceRun("bridatia-missing", () => requested = true));
            Assert.Equal("ServiceStartFailed:<bridatia-missing>", error.Message);
            Assert.False(requested);
        }

        [Fact]
        public void FailedStopGoesToTheHandler()
        {
            Exception stopError = null;
            Assert.False(ServiceHelper.ServiceStop("bridatia-missing", null, e => stopError = e));
            Assert.NotNull(stopError);
            Assert.False(ServiceHelper.IsServiceActive("bridatia-missing"));
            Assert.False(ServiceHelper.CheckServiceInstalled("bridatia-missing"));
        }
    }
}
