/*
 * Reads a game's default assignment JSON from a manifest resource on every property access, so
 * each get reopens and rereads the stream; the integrations pass the text to
 * ImportDefaultAssignments.
 */
using System.IO;

namespace NordeDor
{
    /// <summary>
    /// Each game's default assignments: JSON files embedded in the program.
    /// </summary>
    public static class DefaultAssignments
    {
        public static string CSGO => Read("CSGO.json");

        public static string Dota2 => Read("Dota2.json");

        public static string Fallout4 => Read("Fallout4.json");

        private static string Read(string name)
        {
            // The resource name is the namespace prefix plus the file name; an unknown name gives
            // a null stream, and the StreamReader constructor throws on it.
            using (var reader = new StreamReader(typeof(DefaultAssignments).Assembly.GetManifestResourceStream("NordeDor.DefaultAssignments." + name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
