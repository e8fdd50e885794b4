/*
 * Covers the settings round trip through an explicit file, the retry in FileUtility.GetFileStream
 * and the mapping between enum values and their descriptions. Parallel runs are disabled for the
 * whole assembly because its tests share Settings.Instance, the settings file and PATH.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NotificationPortal.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SaveThenLoadGivesBackTheItemsAndAMissingFileKeepsThem()
        {
            var path = Path.GetTempFileName();
            var items = new List<MenuItem>
            {
                new() { Path = "/tmp", Title = "一", SortKeyItem = SortKeyItem.LastWriteTime, SortOrderItem = SortOrderItem.Descending },
                new() { Path = "/var", Title = "二", SortOrderItem = SortOrderItem.Ascending },
            };
            Settings.Instance = new Settings { MenuItems = items };

            Settings.Save(path);
            Settings.Instance = new Settings();
            Settings.Load(path);

            Assert.Equal(items, Settings.Instance.MenuItems);
            Assert.Equal(Application.ProductVersion, Settings.Instance.ProductVersion);
            var loaded = Settings.Instance;
            // Loading a file that does not exist leaves the same instance in place.
            Settings.Load(path + ".missing");
            Assert.Same(loaded, Settings.Instance);
        }

        static Task HoldForAMoment(string path)
        {
            // FileShare.None makes every other open throw IOException until the stream is disposed
            // about 300 ms later.
            var held = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            return Task.Run(() => { Thread.Sleep(300); held.Dispose(); });
        }

        [Fact]
        public async Task GetFileStreamGivesUpWithoutRetryOrAfterRetryCountAndWaitsForTheFileWithRetry()
        {
            var path = Path.GetTempFileName();
            FileStream Open(bool retry, int retryCount) => FileUtility.GetFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, retry, retryCount);

            var release = HoldForAMoment(path);
            // Without retry the first failure is thrown at once; with retryCount 2 there are two
            // attempts about 10 ms apart, well inside the hold.
            Assert.ThrowsAny<IOException>(() => Open(false, 100));
            Assert.ThrowsAny<IOException>(() => Open(true, 2));
            await release;

            release = HoldForAMoment(path);
            // A retryCount of 100 allows 99 sleeps of at least 10 ms, about a second, which
            // outlasts the 300 ms hold.
            Open(true, 100).Dispose();
            await release;
        }

        [Fact]
        public void DescriptionsMapBothWays()
        {
            Assert.Equal("更新日時", SortKeyItem.LastWriteTime.GetDescription());
            Assert.Equal(SortOrderItem.Descending, EnumExtensions.GetValueFromDescription<SortOrderItem>("降順"));
            // A plain member name also maps back to its value, and unmatched text gives None.
            Assert.Equal(SortKeyItem.CreationTime, EnumExtensions.GetValueFromDescription<SortKeyItem>("CreationTime"));
            Assert.Equal(SortOrderItem.None, EnumExtensions.GetValueFromDescription<SortOrderItem>("unknown"));
        }
    }
}
