/*
 * Two-value left/right enums, declared separately for three control variants.
 */
namespace CalriMex.CustomControls
{
    public enum ImageAlignment
    {
        Left,
        Right
    }

    public enum ImageAlignmentPicker
    {
        Left,
        Right
    }

    public enum ImageAlignmentPickerBlue
    {
        Left,
        Right
    }
}
