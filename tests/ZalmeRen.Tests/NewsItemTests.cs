/*
 * Checks two static rules of NewsItem without starting the app. IsCompleteNewsItem is tested
 * against a table of item types and filled fields. GenerateCollectionFromHtml is tested together
 * with the BodySummary derived from its parts.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>The rules an article's detail load rests on: when an item is complete, and how its body is split.</summary>
    public class NewsItemTests
    {
        /// <summary>
        /// In these rows, a text-or-image item is complete with either text or an image, a video
        /// item with a video URL, and an audio item with an audio URL. An item holding only other
        /// kinds of fields is incomplete, and None is incomplete even with every field set.
        /// </summary>
        [Theory]
        [InlineData(NewsItemType.TextOrImage, "text", "", "", "", true)]
        [InlineData(NewsItemType.TextOrImage, "", "image", "", "", true)]
        [InlineData(NewsItemType.TextOrImage, "", "", "video", "audio", false)]
        [InlineData(NewsItemType.Video, "text", "image", "", "audio", false)]
        [InlineData(NewsItemType.Video, "", "", "video", "", true)]
        [InlineData(NewsItemType.Audio, "text", "image", "video", "", false)]
        [InlineData(NewsItemType.Audio, "", "", "", "audio", true)]
        [InlineData(NewsItemType.None, "text", "image", "video", "audio", false)]
        public void An_item_is_complete_when_it_holds_what_its_type_shows(NewsItemType type, string text, string image, string video, string audio, bool complete)
        {
            var item = new NewsItem
            {
                ItemType = type,
                BodyParts = new ObservableCollection<BodyPart> { new BodyPart { Text = text } },
                ImageUrl = image,
                VideoUrl = video,
                AudioUrl = audio
            };
            Assert.Equal(complete, NewsItem.IsCompleteNewsItem(item));
        }

        [Fact]
        public void Html_gives_one_part_a_line_and_the_summary_is_the_first_sentence_or_200_characters()
        {
            var item = new NewsItem { BodyParts = NewsItem.GenerateCollectionFromHtml("<p>Tom &amp; Jerry met. They <b>argued</b>!</p><p>Later.</p>") };
            // Each paragraph gives its own part, with an empty part between paragraphs. Tags
            // inside a paragraph become spaces, which is why "argued" has two spaces before it,
            // and &amp; is decoded.
            Assert.Equal(new[] { "Tom & Jerry met. They  argued !", "", "Later." }, item.BodyParts.Select(p => p.Text.Trim()));
            Assert.Equal("Tom & Jerry met.", item.BodySummary);

            item.BodyParts = NewsItem.GenerateCollectionFromHtml(new string('a', 250) + ".");
            // With no sentence end within the limit, the summary is the first 200 characters plus
            // "...". Here 250 'a's followed by a period give 200 'a's and the ellipsis.
            Assert.Equal(new string('a', 200) + "...", item.BodySummary);
        }
    }
}
