using UnityEngine;

/// <summary>
/// Player's reputation with each faction (0-8, 9 spare), -1000..1000, saved per change.
/// Indices 100+ / 200+ (hostile/allied variants) count as their base faction; others are ignored.
/// </summary>
public static class Fractions
{
	public static int_z[] Frac2Player = Create();

	static int_z[] Create()
	{
		int_z[] a = new int_z[10];
		for (int i = 0; i < a.Length; i++) a[i] = new int_z(0, "frac" + i.ToString());
		return a;
	}

	public static void ChangeFrac2Player(int frac, int delta)
	{
		while (frac >= 100) frac -= 100;
		if (frac < 0 || frac >= Frac2Player.Length) return;
		Frac2Player[frac].Set(Mathf.Clamp(Frac2Player[frac].Get() + delta, -1000, 1000));
	}
}
