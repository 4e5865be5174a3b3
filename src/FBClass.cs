/*
 * Wraps Facebook Graph API calls made through FacebookClient to read the signed-in account, list
 * its pages and groups, and post a status, link or JPEG photo to them. Page and group lists are
 * fetched into static DataTables during type initialization, using the stored access token. The
 * name lookup methods scan those tables and do not query the API again. Page posts need that
 * page's own token, which GetPageAccessTokenByName can supply, while group posts use the stored
 * user token.
 */
using Facebook;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;

namespace FBShare2
{
    public class FBClass
    {
        public FBClass()
        {

        }

        /// <summary>
        /// These initializers call the API when the type is initialized, so a bad token or network
        /// failure throws there and shows up as a TypeInitializationException on first use of the
        /// class.
        /// </summary>
        public static DataTable AllPages = GetAllPages(AppSettings.Default.AccessToken);
        public static DataTable AllGroups = GetAllGroups(AppSettings.Default.AccessToken);

        public static string GetAccountName()
        {
            // Each call builds a new client and sends its own "me" request; nothing is cached
            // between GetAccountName and GetAccountID.
            dynamic MyUser = new FacebookClient(AppSettings.Default.AccessToken).Get("me");
            return MyUser.name;
        }

        public static string GetAccountID()
        {
            dynamic MyUser = new FacebookClient(AppSettings.Default.AccessToken).Get("me");
            return MyUser.id;
        }



        /// <summary>
        /// Adds one row per element of the data array of this single /me/accounts response, in
        /// response order, holding id, name and page token in that column order.
        /// </summary>
        public static DataTable GetAllPages(string AccessToken)
        {
            FacebookClient myClient = new FacebookClient(AccessToken);

            DataTable DT = new DataTable();
            DT.Columns.Add("Account_ID");
            DT.Columns.Add("Page_Name");
            DT.Columns.Add("Access_Token");

            dynamic Accounts = myClient.Get("/me/accounts");
            int Count = Accounts.data.Count;

            for (int i = 0; i < Count; i++)
            {
                DT.Rows.Add(Accounts.data[i].id, Accounts.data[i].name, Accounts.data[i].access_token);
            }

            return DT;
        }

        public static string GetPageAccessTokenByName(string Name)
        {
            // Columns are read by position, 1 for the name and 2 for the token. The comparison is
            // exact and case-sensitive, the first matching row wins, and null is returned when
            // nothing matches.
            foreach (DataRow row in AllPages.Rows)
            {
                if (row[1].ToString() == Name)
                {
                    return row[2].ToString();
                }
            }

            return null;
        }

        public static string GetPageIDByName(string Name)
        {
            foreach (DataRow row in AllPages.Rows)
            {
                if (row[1].ToString() == Name)
                {
                    return row[0].ToString();
                }
            }

            return null;
        }

        public static DataTable GetAllGroups(string AccessToken)
        {
            FacebookClient myClient = new FacebookClient(AccessToken);

            // These column names repeat the page table's names; lookups use column indexes, so
            // only the order id then name matters.
            DataTable DT = new DataTable();            
            DT.Columns.Add("Account_ID");
            DT.Columns.Add("Page_Name");

            dynamic Groups = myClient.Get( "/me/groups");
            int Count = Groups.data.Count;

            for (int i = 0; i < Count; i++)
            {
                DT.Rows.Add(Groups.data[i].id, Groups.data[i].name);
            }

            return DT;
        }

        public static string GetGroupIDByName(string Name)
        {
            foreach (DataRow row in AllGroups.Rows)
            {
                if (row[1].ToString() == Name)
                {
                    return row[0].ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// An empty PhotoPath makes a feed post; any other value uploads that file to an album.
        /// Link is sent only when it differs from the empty string. API errors are not caught here.
        /// </summary>
        public static bool PostToPage(string PageID, string PageAccess, string Status, string Link = "", string PhotoPath = "")
        {
            if (PhotoPath == string.Empty)
            {
                FacebookClient myClient = new FacebookClient(PageAccess);

                var Parameters = new Dictionary<string, object>();
                Parameters["message"] = Status; 

                if (Link != string.Empty)
                {
                    Parameters["link"] = Link; 
                }

                myClient.Post("/" + PageID + "/feed", Parameters);

                return true;
            }
            else
            {
                FacebookClient myClient = new FacebookClient(PageAccess);

                string AlbumID = "";

                dynamic albumsData = myClient.Get("me/albums?type=normal");

                // The loop does not stop at a match, so if both album names exist, the album that
                // comes later in the response is used.
                foreach (var album in albumsData.data)
                {
                    if (album.name == "Album Name A" || album.name == "Album Name B")
                    {
                        AlbumID = Convert.ToString(album.id);
                    }
                }


                // No matching album is the only case that returns false.
                if (AlbumID == string.Empty)
                {
                    return false;
                }
                else
                {

                    dynamic parameters = new ExpandoObject();
                    parameters.message = Status;
                    if (Link != string.Empty)
                    {
                        parameters.link = Link;
                    }
                    // The whole file is read into memory, and it is labelled image/jpeg whatever
                    // its real format.
                    parameters.source = new FacebookMediaObject
                    {
                        ContentType = "image/jpeg",
                        FileName = Path.GetFileName(PhotoPath)
                    }.SetValue(File.ReadAllBytes(PhotoPath));

                    myClient.Post("/" + AlbumID + "/photos", parameters);

                    return true;
                }
            }
        }

        /// <summary>
        /// Unlike PostToPage, this always posts with the stored user token, not a page token.
        /// </summary>
        public static bool PostToGroup(string GroupID, string Status, string Link = "", string PhotoPath = "")
        {
            if (PhotoPath == string.Empty)
            {
                FacebookClient myClient = new FacebookClient(AppSettings.Default.AccessToken);

                var Parameters = new Dictionary<string, object>();
                Parameters["message"] = Status;

                if (Link != string.Empty)
                {
                    Parameters["link"] = Link;
                }

                myClient.Post("/" + GroupID + "/feed", Parameters);

                return true;
            }
            else
            {
                FacebookClient myClient = new FacebookClient(AppSettings.Default.AccessToken);

                dynamic parameters = new ExpandoObject();
                parameters.message = Status;
                if (Link != string.Empty)
                {
                    parameters.link = Link;
                }
                parameters.source = new FacebookMediaObject
                {
                    ContentType = "image/jpeg",
                    FileName = Path.GetFileName(PhotoPath)
                }.SetValue(File.ReadAllBytes(PhotoPath));

                // The photo goes to the group's feed endpoint with the file attached as source,
                // not to an album. Both branches return true once Post returns.
                myClient.Post("/" + GroupID + "/feed", parameters);

                return true;
            }
        }
    }
}
