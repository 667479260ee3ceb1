/*
 * Tile modes and ad providers, each with Uninitialized as its zero default.
 */
namespace AllaRio.PhoneControls
{
    public enum TileMode
    {
        Uninitialized,
        Image,
        Text
    }

    public enum AdProvider
    {
        Uninitialized,
        None,
        Microsoft,
        AdDuplex,
        Internal,
        CalriVexServer
    }
}
