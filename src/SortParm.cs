/*
 * Define the sort keys and sort orders for menu items, with Description labels that EnumExtensions
 * shows and parses back.
 */
using System.ComponentModel;

namespace NotificationPortal
{
    /// <summary>
    /// ソートキー
    /// </summary>
    public enum SortKeyItem
    {
        [Description("名前")]
        Name,

        [Description("作成日時")]
        CreationTime,

        [Description("更新日時")]
        LastWriteTime,

        [Description("アクセス日時")]
        LastAccessTime,
    }

    /// <summary>
    /// ソート順
    /// </summary>
    public enum SortOrderItem
    {
        /// <summary>
        /// None is the first and lowest value, so unmatched text parses to it.
        /// </summary>
        [Description("なし")]
        None,

        [Description("昇順")]
        Ascending,

        [Description("降順")]
        Descending,
    }
}
