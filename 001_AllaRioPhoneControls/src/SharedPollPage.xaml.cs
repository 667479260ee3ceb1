/*
 * Displays one poll fetched from a SOAP poll service, lets the user vote once, and then shows a
 * results chart. The nested Task carries the poll id and the service endpoint. Page_Loaded reads
 * them, points the client at that endpoint, starts GetPollAsync and binds the page to itself.
 * GetPollCompleted turns the response into Poll and PollItem objects. It then enables the ballot,
 * or goes straight to the results if the poll id is already in PollSettings.CompletedPolls.
 * Vote_Click sends the chosen item, records the poll as completed and switches to the results
 * view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.ComponentModel;
using AllaRio.PhoneControls.PollService;

namespace AllaRio.PhoneControls
{
    public partial class SharedPollPage : PhoneApplicationPage, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged( string propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }

        /// <summary>
        /// Navigation state for this page, read back with Task.GetState; if the endpoint is null,
        /// Page_Loaded sets ServiceError instead of contacting the service.
        /// </summary>
        public class Task : Util.PageNavigationTask<Task>
        {
            public override Uri Uri
            {
                get
                {
                    string unescapedPath;
                    // The component path resolves SharedPollPage.xaml inside the
                    // AllaRio.PhoneControls assembly.
                    unescapedPath = "/AllaRio.PhoneControls;component/SharedPollPage.xaml";

                    return new Uri( unescapedPath, UriKind.Relative );
                }
            }

            private string _pollId;
            public string PollId
            {
                get { return _pollId; }
                set { _pollId = value; }
            }

            private Uri _pollServiceEndpoint;
            public Uri PollServiceEndpoint
            {
                get { return _pollServiceEndpoint; }
                set { _pollServiceEndpoint = value; }
            }
        }

        private PollSettings _settings;
        private PollServiceSoapClient _svc;
        private bool _serviceError = false;
        private bool _isDataLoading = false;
        private bool _isDataLoaded = false;
        private Poll _currentPoll = null;

        public bool ServiceError
        {
            get { return this._serviceError; }
            set
            {
                // Changing the error flag also marks loading as finished, so bindings on
                // IsDataLoading and IsDataLoaded leave their busy state; these side effects run
                // only when the flag actually changes.
                if ( value != _serviceError )
                {
                    _serviceError = value;
                    NotifyPropertyChanged( "ServiceError" );
                    IsDataLoaded = true;
                    IsDataLoading = false;
                }
            }
        }

        public bool IsDataLoading
        {
            get { return this._isDataLoading; }
            set
            {
                if ( value != _isDataLoading )
                {
                    _isDataLoading = value;
                    NotifyPropertyChanged( "IsDataLoading" );
                }
            }
        }

        public bool IsDataLoaded
        {
            get { return this._isDataLoaded; }
            set
            {
                if ( value != _isDataLoaded )
                {
                    _isDataLoaded = value;
                    NotifyPropertyChanged( "IsDataLoaded" );
                }
            }
        }

        public Poll CurrentPoll
        {
            get { return this._currentPoll; }
            set
            {
                if ( value != _currentPoll )
                {
                    _currentPoll = value;
                    NotifyPropertyChanged( "CurrentPoll" );
                }
            }
        }

        public SharedPollPage()
        {
            InitializeComponent();
            Loaded += Page_Loaded;
        }

        private void Page_Loaded( object sender, RoutedEventArgs e )
        {
            Task currentTask = Task.GetState( this );
            // The service is contacted only when there is a task, it has an endpoint and the
            // network is ready; otherwise the page goes to the error state.
            if ( currentTask != null && currentTask.PollServiceEndpoint != null && Util.NetworkMonitor.Current.IsNetworkReady() )
            {
                _svc = new PollServiceSoapClient();
                // Replaces the client's endpoint address with the one carried by the task.
                _svc.ChannelFactory.Endpoint.Address = new System.ServiceModel.EndpointAddress( currentTask.PollServiceEndpoint );
                _svc.GetPollCompleted += GetPollCompleted;
                _settings = new PollSettings();
                CurrentPoll = new Poll();

                // Prevents a second request from starting while one is already in progress.
                if ( !IsDataLoading )
                {
                    IsDataLoading = true;
                    IsDataLoaded = false;
                    _svc.GetPollAsync( currentTask.PollId );
                    // Binding to the page itself exposes CurrentPoll and the loading and error
                    // flags to the XAML.
                    DataContext = this;
                }
            }
            else
            {
                ServiceError = true;
                // Set explicitly because the ServiceError setter does nothing when the flag is
                // already true.
                IsDataLoading = false;
            }
        }

        protected override void OnNavigatedTo( NavigationEventArgs e )
        {
            base.OnNavigatedTo( e );
            var task = AllaRio.Util.PageNavigationTask<Task>.GetState( this );
        }

        /// <summary>
        /// Reads the stored completed-poll list through a new PollSettings and returns false when
        /// that list is null or does not contain the id.
        /// </summary>
        public static bool UserHasCompletedPoll( string pollId )
        {
            PollSettings settings = new PollSettings();

            if ( settings.CompletedPolls != null && settings.CompletedPolls.Contains( pollId ) )
                return true;

            return false;
        }

        private void GetPollCompleted( object sender, GetPollCompletedEventArgs e )
        {
            Task currentTask = Task.GetState( this );
            if ( e.Error != null )
            {
                // The error setter also clears IsDataLoading and sets IsDataLoaded, so no separate
                // updates are needed on this branch.
                ServiceError = true;
            }
            else
            {
                // Replaces the empty poll created in Page_Loaded; every new item's MyVote flag
                // starts false.
                CurrentPoll = new Poll()
                {
                    Id = e.Result.i,
                    Description = e.Result.d
                };

                foreach(SimplePollItem result in e.Result.Items)
                {
                    PollItem item = new PollItem()
                    {
                        Id = result.i,
                        Name = result.n,
                        Description = result.d,
                        VoteCount = result.c
                    };
                    CurrentPoll.PollItems.Add( item );
                }

                // Uses the id from the navigation task, not the one returned by the service, to
                // decide whether the user has already voted.
                if ( _settings.CompletedPolls.Contains( currentTask.PollId ) )
                {
                    ShowPollResults();
                }
                else
                {
                    // The ballot controls are enabled only here, after the items are loaded and
                    // the poll is found not yet completed.
                    _lstBallotChoices.IsEnabled = true;
                    _cmdVote.IsEnabled = true;
                }

                IsDataLoading = false;
                IsDataLoaded = true;
            }
        }

        private void Vote_Click( object sender, RoutedEventArgs e )
        {
            Task currentTask = Task.GetState( this );
            foreach ( PollItem item in CurrentPoll.PollItems )
            {
                // Only the first selected item is submitted, because the break below ends the
                // loop; if no item is selected, nothing happens.
                if ( item.MyVote )
                {
                    SimplePoll poll = new SimplePoll()
                    {
                        i = this.CurrentPoll.Id,
                        Items = new SimplePollItem[]
                        {
                            new SimplePollItem()
                            {
                                i = item.Id
                            }
                        }
                    };
                    _svc.AddPollVoteAsync( poll );

                    // Building a new list gives the setter a different instance, which
                    // AddOrUpdateValue treats as changed, and leaves the shared default list
                    // untouched.
                    var completedPolls = new System.Collections.Generic.List<string>( _settings.CompletedPolls );
                    completedPolls.Add( currentTask.PollId );
                    _settings.CompletedPolls = completedPolls;

                    // Updates the local count so the chart shows the vote without a reload; for
                    // example, a count of 4 becomes 5.
                    item.VoteCount += 1d;
                    ShowPollResults();
                    break;
                }
            }
        }

        private void ShowPollResults()
        {
            try
            {
                _pnlBallot.Visibility = Visibility.Collapsed;
                _pnlResults.Visibility = Visibility.Visible;
                _chartResults.DataSource = CurrentPoll.PollItems;
            }
            catch ( InvalidOperationException )
            {
                // If setting the chart's data source throws InvalidOperationException, both panels
                // are hidden and the error flag is set, which also ends the loading state.
                _pnlBallot.Visibility = Visibility.Collapsed;
                _pnlResults.Visibility = Visibility.Collapsed;
                ServiceError = true;
            }
        }
    }
}
