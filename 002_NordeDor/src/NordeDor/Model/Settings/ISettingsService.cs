/*
 * Exposes the current settings, writes them out with Save and goes back to the defaults with
 * Reset.
 */
namespace NordeDor.Model.Settings
{
    public interface ISettingsService
    {
        Settings Settings { get; }

        void Save();

        void Reset();
    }
}
