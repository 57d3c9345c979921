// Stand-in for the game's server (to be written by the network part).
public static class Program
{
    public static int Main(string[] args) { return 0; }
}
