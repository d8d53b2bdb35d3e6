/*
 * Two menu entry kinds used to tag navigation menu items.
 */
namespace CalriMex.Models
{
    public enum MenuItemType
    {
        Browse,
        About
    }
}
