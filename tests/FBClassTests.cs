using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FBShare2
{
    public class FBClassTests
    {
        private static readonly string GraphFile = Path.GetTempFileName();
        private static readonly string Photo = Path.GetTempFileName();

        /// <summary>
        /// A static constructor runs before any test touches the class, so the token and the file
        /// variable are in place before FBClass is first used.
        /// </summary>
        static FBClassTests()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "graph.json"), GraphFile, true);
            File.WriteAllBytes(Photo, new byte[] { 1, 2, 3 });
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_FILE", GraphFile);
            AppSettings.Default.AccessToken = "user-token";
        }

        /// <summary>
        /// Parses the file again on each call, so it sees what Post wrote. An object without that
        /// edge gives an empty array instead of null.
        /// </summary>
        private static JArray PostsOn(string ID, string Edge = "feed")
        {
            JObject Node = JObject.Parse(File.ReadAllText(GraphFile)).Descendants().OfType<JObject>().First(N => (string)N["id"] == ID);
            return Node[Edge] as JArray ?? new JArray();
        }

        [Fact]
        public void GetsAccountNameAndID()
        {
            Assert.Equal("Sample User", FBClass.GetAccountName());
            Assert.Equal("100", FBClass.GetAccountID());
        }

        [Fact]
        public void ListsPagesAndLooksThemUpByName()
        {
            // Page rows hold id, name and page token, in that order.
            Assert.Equal(new object[] { "300", "Page Two", "page-two-token" }, FBClass.AllPages.Rows[1].ItemArray);
            Assert.Equal(2, FBClass.AllPages.Rows.Count);
            Assert.Equal("200", FBClass.GetPageIDByName("Page One"));
            Assert.Equal("page-two-token", FBClass.GetPageAccessTokenByName("Page Two"));
            // Name lookup is case-sensitive, so "page one" finds nothing and gives null.
            Assert.Null(FBClass.GetPageIDByName("page one"));
            Assert.Null(FBClass.GetPageAccessTokenByName("Page Three"));
        }

        [Fact]
        public void ListsGroupsAndLooksThemUpByName()
        {
            Assert.Equal(new object[] { "500", "Group Two" }, FBClass.AllGroups.Rows[1].ItemArray);
            Assert.Equal(2, FBClass.AllGroups.Rows.Count);
            Assert.Equal("400", FBClass.GetGroupIDByName("Group One"));
            Assert.Null(FBClass.GetGroupIDByName("Group Three"));
        }

        [Fact]
        public void PostsTextAndLinkToPageFeedFromPage()
        {
            Assert.True(FBClass.PostToPage("300", "page-two-token", "Hello page", "https://example.com"));

            JToken Post = PostsOn("300").Last();
            Assert.Equal("Hello page", (string)Post["message"]);
            Assert.Equal("https://example.com", (string)Post["link"]);
            // "from" is the page's id rather than the user's 100, which shows the page token was
            // used.
            Assert.Equal("300", (string)Post["from"]);
        }

        [Fact]
        public void PostsPhotoToLastListedMatchingAlbumOnly()
        {
            Assert.True(FBClass.PostToPage("200", "page-one-token", "Photo", "", Photo));

            JToken Post = PostsOn("211", "photos").Single();
            Assert.Equal("200", (string)Post["from"]);
            Assert.Null(Post["link"]);
            Assert.Equal(Path.GetFileName(Photo), (string)Post["source"]["file_name"]);
            Assert.Equal("image/jpeg", (string)Post["source"]["content_type"]);
            Assert.Equal(3, (int)Post["source"]["bytes"]);
            // Only album 211 got the photo; albums 210 and 212 stay empty.
            Assert.Empty(PostsOn("210", "photos"));
            Assert.Empty(PostsOn("212", "photos"));

            string Before = File.ReadAllText(GraphFile);
            // Page 300 gets no photo here: the call returns false and the graph file is
            // byte-for-byte unchanged.
            Assert.False(FBClass.PostToPage("300", "page-two-token", "Photo", "", Photo));
            Assert.Equal(Before, File.ReadAllText(GraphFile));
        }

        [Fact]
        public void PostsTextAndPhotoToGroupFeedFromUser()
        {
            Assert.True(FBClass.PostToGroup("400", "Hello group", "https://example.com"));
            Assert.True(FBClass.PostToGroup("400", "Group photo", "", Photo));

            // Other tests may already have added posts to group 400, so only the last two are
            // checked.
            JToken[] Posts = PostsOn("400").TakeLast(2).ToArray();
            Assert.Equal("https://example.com", (string)Posts[0]["link"]);
            Assert.Equal("Group photo", (string)Posts[1]["message"]);
            Assert.Null(Posts[1]["link"]);
            Assert.Equal(3, (int)Posts[1]["source"]["bytes"]);
            // Group posts are made with the user token, so both come from user 100.
            Assert.All(Posts, Post => Assert.Equal("100", (string)Post["from"]));
        }
    }
}
