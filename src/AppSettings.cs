namespace FBShare2
{
    /// <summary>
    /// The stored settings. The caller sets AccessToken, the user's token, before FBClass is
    /// first used.
    /// </summary>
    public class AppSettings
    {
        public static AppSettings Default { get; } = new AppSettings();

        public string AccessToken { get; set; }
    }
}
