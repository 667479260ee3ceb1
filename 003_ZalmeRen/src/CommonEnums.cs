/*
 * Enumerations shared across the app: the pages that show ads, the news groups, item kinds,
 * headline modes, and the source formats that OnionClient uses to pick a parser.
 */
using System;

namespace ZalmeRen
{
    public enum ApplicationPagesWithAds
    {
        MainPage,
        NewsItemPage,
        SettingsPage
    }

    // treat these items very carefuly
    public enum NewsItemGroup
    {
        Uninitialized = 0,
        TodaysNews = 1,
        SportsNews = 2,
        VideoNews = 3,
        FavoriteNews = 4,
        SearchNews = 5,
        AudioNews = 6,
        OpinionNews = 7,
        PopularNews = 8,
        [Obsolete("Should be used only by settings, for LiveTileOption - marked obsolete just to show warnings in code")]
        NoLiveTileGroup = 9
    }

    /// <summary>
    /// TextOrImage is implicitly 1 and the value 2 is unassigned, so Video and Audio keep the
    /// values 3 and 4.
    /// </summary>
    public enum NewsItemType
    {
        Uninitialized,
        TextOrImage,
        Video = 3,
        Audio = 4,
        None = 5
    }

    public enum HeadlineMode
    {
        Uninitialized,
        Latest,
        Random
    }

    public enum OnionClientSourceFormat
    {
        Uninitialized,
        Atom, //The ATOM feed
        MobileArticle,
        MobileFeed,
        WebArticle,
    }
}
