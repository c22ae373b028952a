/*
 * Checks that ContainerChangedLocker defers notices. Changes raised under nested locks produce a
 * single notice only when the outermost lock ends, and a lock with no change produces none.
 */
using Talritra.Application;
using Xunit;

namespace Brivavel.Most.Tests.TalritraApplication
{
    public class ContainerChangedTests
    {
        [Fact]
        public void ChangesUnderLocksArriveAsOneNoticeWhenTheLastLockEnds()
        {
            ContainerChangedNotifier notifier = new ContainerChangedNotifier();
            int notices = 0;
            notifier.ContainerChanged += () => notices++;

            using (new ContainerChangedLocker(notifier))
            {
                using (new ContainerChangedLocker(notifier))
                {
                    notifier.NotifyContainerChanged();
                    notifier.NotifyContainerChanged();
                }
                // The inner lock has ended, but the outer one still holds the notice back.
                Assert.Equal(0, notices);
            }
            Assert.Equal(1, notices);

            // A lock with no change in it tells nothing.
            using (new ContainerChangedLocker(notifier))
            {
            }
            Assert.Equal(1, notices);
        }
    }
}
