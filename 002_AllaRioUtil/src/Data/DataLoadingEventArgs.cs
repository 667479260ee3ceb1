namespace AllaRio.Util.Data
{
    /// <summary>
    /// Represents the initialization state of a collection
    /// </summary>
    public class DataLoadingEventArgs
    {
        /// <summary>
        /// Gets or sets the initialization state of a collection
        /// </summary>
        public DataLoadingState LoadingState
        {
            get;
            set;
        }

        /// <summary>
        /// Optional caller data, passed through unchanged to event handlers.
        /// </summary>
        public object UserState
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes the DataLoadingEventArgs State
        /// </summary>
        /// <param name="loadingState"></param>
        public DataLoadingEventArgs(DataLoadingState loadingState)
        {
            LoadingState = loadingState;
        }

        public DataLoadingEventArgs(DataLoadingState loadingState, object userState)
        {
            LoadingState = loadingState;
            UserState = userState;
        }
    }
}
