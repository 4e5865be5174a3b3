/*
 * Sets the user token from the first argument, prints the account's name and id and then every
 * page and group row, and finally posts the message to the named page and the named group. Each
 * post is attempted only when its name resolves to an id. The page post also passes that page's
 * own token, looked up by the same name.
 */
using System;
using System.Data;

namespace FBShare2
{
    /// <summary>
    /// Plays the front end's part: Example USER_TOKEN PAGE GROUP MESSAGE [LINK] [PHOTO_PATH]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] Args)
        {
            // Args[0] to Args[3] are required; with fewer arguments the indexing throws
            // IndexOutOfRangeException.
            AppSettings.Default.AccessToken = Args[0];
            // An empty string means no link or no photo; the tests pass "" the same way and expect
            // no link on the post.
            string Link = Args.Length > 4 ? Args[4] : "";
            string PhotoPath = Args.Length > 5 ? Args[5] : "";

            Console.WriteLine("Account: " + FBClass.GetAccountName() + " (" + FBClass.GetAccountID() + ")");
            foreach (DataRow Row in FBClass.AllPages.Rows)
            {
                Console.WriteLine("Page: " + string.Join(", ", Row.ItemArray));
            }
            foreach (DataRow Row in FBClass.AllGroups.Rows)
            {
                Console.WriteLine("Group: " + string.Join(", ", Row.ItemArray));
            }

            string PageID = FBClass.GetPageIDByName(Args[1]);
            if (PageID == null)
            {
                Console.WriteLine("No page named " + Args[1]);
            }
            else
            {
                Console.WriteLine("PostToPage: " + FBClass.PostToPage(PageID, FBClass.GetPageAccessTokenByName(Args[1]), Args[3], Link, PhotoPath));
            }

            string GroupID = FBClass.GetGroupIDByName(Args[2]);
            if (GroupID == null)
            {
                Console.WriteLine("No group named " + Args[2]);
            }
            else
            {
                Console.WriteLine("PostToGroup: " + FBClass.PostToGroup(GroupID, Args[3], Link, PhotoPath));
            }
        }
    }
}
