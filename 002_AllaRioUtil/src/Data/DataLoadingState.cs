/*
 * Four load states; the visibility converters in this library switch on them.
 */
namespace AllaRio.Util.Data
{
  public enum DataLoadingState
  {
    Uninitialized,
    LoadInProgress,
    LoadComplete,
    LoadFailed
  }
}
