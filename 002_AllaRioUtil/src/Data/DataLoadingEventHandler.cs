/*
 * Delegate shape for handlers that receive a sender and DataLoadingEventArgs.
 */
namespace AllaRio.Util.Data
{
  public delegate void DataLoadingEventHandler(object sender, DataLoadingEventArgs e);
}
