/*
 * The ManagerType passed to a SettingsKeeper; Normal is its only value.
 */
namespace AbSettingsKeeper.Managers
{
    public enum ManagerType
    {
        Normal
    }
}
