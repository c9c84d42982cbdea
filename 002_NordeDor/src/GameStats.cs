using Newtonsoft.Json;

public class GameStats
{
    /// <summary>
    /// Untyped JSON tree, so members resolve only at runtime.
    /// </summary>
    public dynamic Source { get; set; }

    public GameStats(string input)
    {
        // Pass the JSON string to object for parsing.
        Source = JsonConvert.DeserializeObject(input);
    }
}
