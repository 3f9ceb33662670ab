// Stand-in for the image effects the scripts name (SunShafts, BokehDirt): not the effects themselves, written from what src/ calls.
using UnityEngine;

public class SunShafts : MonoBehaviour
{
	public Color sunColor = new Color(1f, 1f, 1f, 1f);
	public float sunShaftIntensity = 1.15f;
}

public class BokehDirt : MonoBehaviour
{
	public static float Light_RotZ_For_Bokeh;
}
