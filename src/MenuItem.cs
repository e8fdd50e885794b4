/*
 * Value record for a menu entry: path, title, sort key and order.
 */
namespace NotificationPortal
{
    public struct MenuItem
    {
        public string Path;
        public string Title;
        public SortKeyItem SortKeyItem;
        public SortOrderItem SortOrderItem;
    }
}
