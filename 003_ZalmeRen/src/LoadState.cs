/*
 * Mutable holders for the settings of a news item detail load and a news list load, with no logic
 * of their own.
 */
using System;

namespace ZalmeRen
{
    public class LoadNewsItemDetailState
    {
        public NewsItem Item;
        public NewsItemGroup Group;
        
        public bool Force;
        public IDisposable Token;
        public bool TryMobile;
        
        public LoadNewsItemDetailState()
        {
            // Starts true here, unlike Force, which stays false until set.
            TryMobile = true;
        }
    }
    
    public class LoadNewsItemListState
    {
        public bool Force;
        public IDisposable Token;
    }
}
