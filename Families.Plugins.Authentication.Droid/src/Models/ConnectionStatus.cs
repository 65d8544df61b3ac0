/*
 * Outcome of a Facebook login, passed from FacebookCallback to the registered handler.
 */
namespace Families.Plugins.Authentication.Droid.Models
{
    public enum ConnectionStatus
    {
        Cancel = 0,
        Error = 1,
        Success = 2
    }
}
