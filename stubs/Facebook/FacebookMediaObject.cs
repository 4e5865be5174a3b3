// Stand-in for the Facebook SDK's media object: a file's bytes with its name and content type.
namespace Facebook
{
    public class FacebookMediaObject
    {
        internal byte[] Value;

        public string ContentType { get; set; }

        public string FileName { get; set; }

        public FacebookMediaObject SetValue(byte[] Value)
        {
            this.Value = Value;
            return this;
        }
    }
}
