/*
 * User settings with default Steam install paths; DotaPath decides whether the Dota integration is
 * enabled.
 */
namespace NordeDor.Model.Settings
{
    public class Settings
    {
        public string CsgoPath { get; set; } = @"C:\Program Files (x86)\Steam\steamapps\common\Counter-Strike Global Offensive";

        public string DotaPath { get; set; } = @"C:\Program Files (x86)\Steam\steamapps\common\dota 2 beta";
    }
}
