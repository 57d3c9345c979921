using UnityEngine;

public class CrossLeagueWatchMapPanel
{
}
