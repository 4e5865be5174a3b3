// Stand-in for the Facebook SDK's client and the Graph API: the graph is the JSON file named by
// the environment variable FACEBOOK_GRAPH_FILE, read on every call and written back on Post.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Facebook
{
    public class FacebookClient
    {
        private readonly string AccessToken;

        public FacebookClient(string AccessToken)
        {
            this.AccessToken = AccessToken;
        }

        /// <summary>
        /// "me" or "{id}" answers that object; "me/{edge}" or "{id}/{edge}" answers
        /// { "data": [ the object's edge array ] }. A query string after "?" is ignored.
        /// </summary>
        public object Get(string Path)
        {
            JObject Graph = LoadGraph();
            // An unknown token is refused whatever the path.
            Find(Graph, "me");
            string[] Parts = Path.Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries);
            JObject Node = Find(Graph, Parts[0]);

            if (Parts.Length == 1)
            {
                return Node;
            }

            return new JObject { ["data"] = Node[Parts[1]] as JArray ?? new JArray() };
        }

        /// <summary>
        /// Appends a post, from the token's owner, to the edge array of "{id}/{edge}" and writes
        /// the graph back. A FacebookMediaObject is kept as its name, type and byte count.
        /// </summary>
        public object Post(string Path, IDictionary<string, object> Parameters)
        {
            JObject Graph = LoadGraph();
            JObject Owner = Find(Graph, "me");
            string[] Parts = Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            JArray Feed = (JArray)(Find(Graph, Parts[0])[Parts[1]] ??= new JArray());

            JObject Post = new JObject { ["id"] = Parts[0] + "_" + (Feed.Count + 1), ["from"] = Owner["id"] };
            foreach (var Parameter in Parameters)
            {
                Post[Parameter.Key] = Parameter.Value is FacebookMediaObject Media
                    ? new JObject { ["file_name"] = Media.FileName, ["content_type"] = Media.ContentType, ["bytes"] = Media.Value.Length }
                    : new JValue(Parameter.Value);
            }
            Feed.Add(Post);

            File.WriteAllText(GraphFile, Graph.ToString());
            return Post;
        }

        private static string GraphFile => Environment.GetEnvironmentVariable("FACEBOOK_GRAPH_FILE");

        private static JObject LoadGraph()
        {
            return JObject.Parse(File.ReadAllText(GraphFile));
        }

        /// <summary>
        /// "me" is the object whose access_token is this client's token, else the object whose
        /// id it is. An unknown token or id throws, as the service refuses it.
        /// </summary>
        private JObject Find(JObject Graph, string ID)
        {
            string Key = ID == "me" ? "access_token" : "id";
            string Value = ID == "me" ? AccessToken : ID;

            return Graph.DescendantsAndSelf().OfType<JObject>().FirstOrDefault(Node => (string)Node[Key] == Value)
                ?? throw new ArgumentException("Unknown " + Key + ": " + Value);
        }
    }
}
