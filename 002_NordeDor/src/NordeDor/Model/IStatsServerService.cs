/*
 * Contract of the stats server: it raises ReceivedGameStats once per post and exposes the port
 * that games write into their config.
 */
namespace NordeDor.Model
{
    public delegate void GameStatsEventHandler(object sender, GameStatEventArgs e);

    public interface IStatsServerService
    {
        event GameStatsEventHandler ReceivedGameStats;

        int Port { get; set; }
    }
}
