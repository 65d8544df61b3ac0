namespace Families.Plugins.Authentication.Models
{
    /// <summary>
    /// What an external provider hands back after a sign-in: its access token, the user's id with
    /// that provider and the user's name.
    /// </summary>
    public class ExternalToken
    {
        public ExternalToken(string accessToken, string userId, string name)
        {
            AccessToken = accessToken;
            UserId = userId;
            Name = name;
        }

        public string AccessToken { get; }

        public string UserId { get; }

        public string Name { get; }
    }
}
