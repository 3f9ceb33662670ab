using UnityEngine;

/// <summary>
/// Achievement trackers: kills by plain cannonballs left to count, and the ram timers (seconds).
/// </summary>
public static class AWE_Achieves
{
	public static int SimpleCanonBalls = 10;
	public static float TaranMe;
	public static float TaranDieSomebody;
}
