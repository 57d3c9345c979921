// Stand-in for Unity's Handheld, TouchScreenKeyboard and StackTraceUtility: there is no movie
// player and no on-screen keyboard; stack traces are the runtime's.
namespace UnityEngine
{
    public static class Handheld
    {
        // No movie player: returns at once, as after the movie.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput = 2 }

    public sealed class TouchScreenKeyboard { }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return System.Environment.StackTrace; }
    }

    // Stand-in for Unity's legacy Network: only this machine's address is asked for.
    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                foreach (var a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
                    if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) return a.ToString();
                return "127.0.0.1";
            }
        }
    }
}
