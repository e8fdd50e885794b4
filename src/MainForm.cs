/*
 * Runs a tray icon whose context menu is rebuilt on every opening from
 * Settings.Instance.MenuItems, plus a hidden settings grid for editing those items. For each
 * configured item the menu shows a submenu listing that folder's entries, sorted by a
 * FileSystemInfo property picked by reflection, and clicking an entry opens it. 設定 fills the grid
 * from the settings and shows the form. A close by the user writes the grid back into
 * Settings.Instance, saves it and hides the form, while 終了 removes the icon and exits the
 * application.
 */
using System.Diagnostics;

namespace NotificationPortal
{
    public class MainForm : Form
    {
        internal readonly NotifyIcon notifyIcon = new() { Icon = SystemIcons.Application, Text = "NotificationPortal" };
        internal readonly DataGridView grid = new() { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

        public MainForm()
        {
            // Runs before the menu is first built. The menu reads Settings.Instance again on each
            // opening, so a replacement made after construction shows up on the next opening.
            Settings.Load();

            Text = "設定";
            grid.Columns.Add("Title", "タイトル");
            grid.Columns.Add("Path", "パス");
            // The combo cells hold enum descriptions, not enum values; OnFormClosing turns them
            // back with GetValueFromDescription.
            grid.Columns.Add(SortColumn<SortKeyItem>("ソートキー"));
            grid.Columns.Add(SortColumn<SortOrderItem>("ソート順"));
            Controls.Add(grid);

            // The menu starts empty and gets its items only in the Opening handler.
            notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            notifyIcon.ContextMenuStrip.Opening += (sender, e) =>
            {
                BuildMenu();
                // Windows cancels the opening of a menu that was empty before it.
                e.Cancel = false;
            };
            notifyIcon.Visible = true;
        }

        static DataGridViewComboBoxColumn SortColumn<TEnum>(string header) where TEnum : Enum
        {
            var column = new DataGridViewComboBoxColumn { HeaderText = header };
            // Items follow the enum's declaration order, each shown by its description, for
            // example SortOrderItem.Descending as 降順.
            column.Items.AddRange(Enum.GetValues(typeof(TEnum)).Cast<Enum>().Select(value => value.GetDescription()).ToArray());
            return column;
        }

        void BuildMenu()
        {
            var items = notifyIcon.ContextMenuStrip.Items;
            // Clearing first keeps repeated openings from adding a second copy of every item.
            items.Clear();
            foreach (var menuItem in Settings.Instance.MenuItems)
            {
                // A missing folder stays in the menu, disabled and with no entries, and GetEntries
                // is never called for it.
                var folder = new ToolStripMenuItem(menuItem.Title) { Enabled = Directory.Exists(menuItem.Path) };
                if (folder.Enabled)
                {
                    foreach (var entry in GetEntries(menuItem))
                    {
                        // Each loop pass captures its own entry, so every click opens the path of
                        // the entry it was made for.
                        folder.DropDownItems.Add(entry.Name, null, (sender, e) => Open(entry.FullName));
                    }
                }
                items.Add(folder);
            }
            // The fixed items always come after the configured ones, so configured item n is at
            // index n.
            items.Add(new ToolStripSeparator());
            items.Add("設定", null, (sender, e) => ShowSettings());
            items.Add("終了", null, (sender, e) =>
            {
                notifyIcon.Visible = false;
                Application.Exit();
            });
        }

        // SortKeyItem's member names are FileSystemInfo's property names.
        static IEnumerable<FileSystemInfo> GetEntries(MenuItem menuItem)
        {
            var entries = new DirectoryInfo(menuItem.Path).GetFileSystemInfos();
            // The enum member's name picks the property, for example LastWriteTime gives
            // FileSystemInfo.LastWriteTime. The boxed values are compared through their
            // IComparable, as DateTime or string.
            var property = typeof(FileSystemInfo).GetProperty(menuItem.SortKeyItem.ToString());
            Func<FileSystemInfo, object> key = entry => property.GetValue(entry);
            // None, or any other value, keeps the order GetFileSystemInfos returned.
            return menuItem.SortOrderItem switch
            {
                SortOrderItem.Ascending => entries.OrderBy(key),
                SortOrderItem.Descending => entries.OrderByDescending(key),
                _ => entries,
            };
        }

        // Mono's Process.Start does not reach xdg-open for a document.
        static void Open(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Quoting keeps a path with spaces, such as "a b.txt", as a single argument.
                Process.Start("xdg-open", $"\"{path}\"");
            }
            else
            {
                Process.Start(path);
            }
        }

        void ShowSettings()
        {
            // The grid is rebuilt from Settings.Instance each time it is shown, so it matches the
            // current settings.
            grid.Rows.Clear();
            foreach (var menuItem in Settings.Instance.MenuItems)
            {
                grid.Rows.Add(menuItem.Title, menuItem.Path, menuItem.SortKeyItem.GetDescription(), menuItem.SortOrderItem.GetDescription());
            }
            Show();
            // Activate brings the form to the front even when it is already visible.
            Activate();
        }

        // The user's close saves and hides. Any other, such as Application.Exit from 終了, goes through.
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason != CloseReason.UserClosing)
            {
                return;
            }
            // Cancelling keeps the form undisposed, so 設定 can show it again.
            e.Cancel = true;
            // Skips the grid's blank new-entry row. Cell indexes follow the column order set in
            // the constructor: title, path, sort key, sort order.
            Settings.Instance.MenuItems = grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => new MenuItem
            {
                Title = (string)row.Cells[0].Value,
                Path = (string)row.Cells[1].Value,
                SortKeyItem = EnumExtensions.GetValueFromDescription<SortKeyItem>((string)row.Cells[2].Value),
                SortOrderItem = EnumExtensions.GetValueFromDescription<SortOrderItem>((string)row.Cells[3].Value),
            }).ToList();
            Settings.Save();
            Hide();
        }
    }
}
