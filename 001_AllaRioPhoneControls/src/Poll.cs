/*
 * Holds a poll and its answer choices as bindable objects. Poll carries an id, a description and a
 * collection of PollItem entries. Each PollItem carries its own id, name, description, vote count
 * and a flag for the user's own choice. Every property setter stores the new value and raises
 * PropertyChanged only when it differs from the old one, so assigning the same value again raises
 * nothing. Adding or removing entries in PollItems is reported by the ObservableCollection itself,
 * not by Poll.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AllaRio.PhoneControls
{
    public class Poll : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; the null check skips the call when nothing
        /// has subscribed.
        /// </summary>
        private void NotifyPropertyChanged( String propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }

        private ObservableCollection<PollItem> _pollItems;
        public ObservableCollection<PollItem> PollItems
        {
            get { return _pollItems; }
            set
            {
                // This is a reference comparison, so only assigning a different collection
                // instance raises the event.
                if ( value != _pollItems )
                {
                    _pollItems = value;
                    NotifyPropertyChanged( "PollItems" );
                }
            }
        }

        private string _id;
        public string Id
        {
            get { return _id; }
            set
            {
                if ( value != _id )
                {
                    _id = value;
                    NotifyPropertyChanged( "Id" );
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, unlike PollItem.Description, which starts as
        /// null.
        /// </summary>
        private string _description = string.Empty;
        public string Description
        {
            get { return _description; }
            set
            {
                if ( value != _description )
                {
                    _description = value;
                    NotifyPropertyChanged( "Description" );
                }
            }
        }

        /// <summary>
        /// Creating the collection here lets callers add items right after construction without a
        /// null check.
        /// </summary>
        public Poll()
        {
            PollItems = new ObservableCollection<PollItem>();
        }
    }

    public class PollItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged( String propertyName )
        {
            if ( PropertyChanged != null )
                PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }

        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if ( value != _id )
                {
                    _id = value;
                    NotifyPropertyChanged( "Id" );
                }
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if ( value != _name )
                {
                    _name = value;
                    NotifyPropertyChanged( "Name" );
                }
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if ( value != _description )
                {
                    _description = value;
                    NotifyPropertyChanged( "Description" );
                }
            }
        }

        /// <summary>
        /// Stored as a double; the poll page adds 1d to it locally after a vote so the results show
        /// that vote at once.
        /// </summary>
        private double _voteCount;
        public double VoteCount
        {
            get { return _voteCount; }
            set
            {
                if ( value != _voteCount )
                {
                    _voteCount = value;
                    NotifyPropertyChanged( "VoteCount" );
                }
            }
        }

        /// <summary>
        /// True marks the choice the user selected; the poll page submits the first item whose flag
        /// is set.
        /// </summary>
        private bool _myVote;
        public bool MyVote
        {
            get { return _myVote; }
            set
            {
                if ( value != _myVote )
                {
                    _myVote = value;
                    NotifyPropertyChanged( "MyVote" );
                }
            }
        }
    }
}
