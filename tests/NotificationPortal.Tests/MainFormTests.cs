/*
 * Drives MainForm through its tray menu alone: OpenMenu shows and closes the menu so that Opening
 * rebuilds the items. Most tests replace Settings.Instance after constructing the form, which
 * works because the menu reads the settings on every opening. The tests share the static settings,
 * the saved settings file and the process PATH.
 */
using System.Diagnostics;
using Xunit;

namespace NotificationPortal.Tests
{
    public class MainFormTests
    {
        static ToolStripItemCollection OpenMenu(MainForm form)
        {
            var menu = form.notifyIcon.ContextMenuStrip;
            // Show raises Opening, which runs BuildMenu. The items stay in place after Close.
            menu.Show();
            menu.Close();
            return menu.Items;
        }

        /// <summary>
        /// Single throws unless exactly one top-level item has this text.
        /// </summary>
        static void Click(MainForm form, string text) => OpenMenu(form).Cast<ToolStripItem>().Single(item => item.Text == text).PerformClick();

        static MenuItem Item(string path, SortKeyItem key, SortOrderItem order) =>
            new() { Path = path, Title = Path.GetFileName(path), SortKeyItem = key, SortOrderItem = order };

        /// <summary>
        /// A fresh GUID-named folder keeps one run's files apart from another's.
        /// </summary>
        static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        [Fact]
        public void StartShowsTheSavedItemsInTheTrayMenu()
        {
            Settings.Instance = new Settings { MenuItems = { Item("/tmp/Saved", SortKeyItem.Name, SortOrderItem.None) } };
            Settings.Save();
            // Resetting to an empty instance means only the constructor's Load can bring back
            // "Saved". The path need not exist, since a disabled item still shows its title.
            Settings.Instance = new Settings();

            using var form = new MainForm();

            Assert.Equal("Saved", OpenMenu(form)[0].Text);
        }

        [Fact]
        public void PortalMenuListsTheFolderInTheConfiguredOrderAndDisablesAMissingOne()
        {
            var folder = NewFolder();
            // By name the order is a,b,c; by write time it is a(2021), c(2022), b(2023), so
            // descending gives b,c,a and the two sortings differ.
            foreach (var (name, year) in new[] { ("a", 2021), ("b", 2023), ("c", 2022) })
            {
                File.WriteAllText(Path.Combine(folder, name), name);
                File.SetLastWriteTime(Path.Combine(folder, name), new DateTime(year, 1, 1));
            }
            using var form = new MainForm();
            Settings.Instance.MenuItems = new()
            {
                Item(folder, SortKeyItem.LastWriteTime, SortOrderItem.Descending),
                Item(folder, SortKeyItem.Name, SortOrderItem.Ascending),
                Item(folder + "/missing", SortKeyItem.Name, SortOrderItem.Ascending),
            };

            var items = OpenMenu(form);

            string Names(int index) => string.Join(",", ((ToolStripMenuItem)items[index]).DropDownItems.Cast<ToolStripItem>().Select(entry => entry.Text));
            Assert.Equal("b,c,a", Names(0));
            Assert.Equal("a,b,c", Names(1));
            Assert.False(items[2].Enabled);
        }

        [Fact]
        public void ClickingAnEntryHandsItsPathToXdgOpen()
        {
            var folder = NewFolder();
            // The fake xdg-open writes its first argument to a temp file and then renames it, so
            // the log appears only once it is complete. $0 is the script's own path, so the log
            // lands in the folder.
            File.WriteAllText(folder + "/xdg-open", "#!/bin/sh\necho \"$1\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.log\"\n");
            File.WriteAllText(folder + "/a b.txt", "");
            Process.Start("chmod", $"+x {folder}/xdg-open").WaitForExit();
            // Putting the folder first in PATH makes Process.Start("xdg-open") run the fake
            // script.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + Environment.GetEnvironmentVariable("PATH"));
            using var form = new MainForm();
            Settings.Instance.MenuItems = new() { Item(folder, SortKeyItem.Name, SortOrderItem.Ascending) };

            ((ToolStripMenuItem)OpenMenu(form)[0]).DropDownItems[0].PerformClick();

            // Process.Start does not wait for the script, so this polls for up to 5 s.
            SpinWait.SpinUntil(() => File.Exists(folder + "/xdg-open.log"), 5000);
            // The whole path, space included, arriving as one argument shows the quoting works.
            Assert.Equal(folder + "/a b.txt", File.ReadAllText(folder + "/xdg-open.log").Trim());
        }

        [Fact]
        public void TheUsersCloseSavesTheGridAndHidesAndExitCloses()
        {
            using var form = new MainForm();
            Settings.Instance.MenuItems = new()
            {
                Item("/tmp/One", SortKeyItem.Name, SortOrderItem.Ascending),
                Item("/tmp/Two", SortKeyItem.CreationTime, SortOrderItem.None),
            };
            Click(form, "設定");

            form.grid.Rows[1].Cells[3].Value = "降順";
            // WinForms reports a Close called from code as UserClosing, so this takes the
            // save-and-hide path.
            form.Close();

            // Only the second item's sort order changed; the first is expected back as it was.
            var expected = new[] { Settings.Instance.MenuItems[0], Item("/tmp/Two", SortKeyItem.CreationTime, SortOrderItem.Descending) };
            Assert.Equal(expected, Settings.Instance.MenuItems);
            // Loading into a fresh instance shows the edit also reached the saved file.
            Settings.Instance = new Settings();
            Settings.Load();
            Assert.Equal(expected, Settings.Instance.MenuItems);
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);

            Click(form, "設定");
            // Application.Exit closes the form with a reason other than UserClosing, so it really
            // closes and is disposed.
            Click(form, "終了");
            Assert.False(form.notifyIcon.Visible);
            Assert.True(form.IsDisposed);
        }
    }
}
