/*
 * Animates a scrolling sea surface and keeps it centred under the active camera. ChangeQuality
 * picks one of three materials and stores the choice in H_input.WaterQuality, which Update reads
 * each frame to decide which material's texture offsets to scroll. At the lowest tier Update also
 * flips through a looping sequence of textures. SetHighWater swaps the meshes of this object and
 * its children between normal and high-water versions. Each frame the surface drifts forward and
 * is then snapped back in 10-unit steps so it never strays more than 5 units from the camera on x
 * or z.
 */
using UnityEngine;

public class SeaWaterAnim : MonoBehaviour
{
	private float startZ;

	private float ofs;

	private float ofs2;

	public float ofs2Speed = 0.1f;

	public Mesh Def_water;

	public Mesh Hight_Water;

	public Mesh Def_water_huge;

	public Mesh Hight_Water_huge;

	public Material WaterM_HQ;

	public Material WaterM_LQ;

	public Material WaterM_RQ;

	public GameObject Reflector;

	public Texture[] waterAnim;

	private static int frameWater;

	private static float framechange;

	/// <summary>
	/// Scales both the texture scrolling and the forward drift in Update.
	/// </summary>
	public static float waterSpeed = 1f;

	public static SeaWaterAnim singletone;

	public AudioSource MyWind;

	public static bool WaterHight;

	/// <summary>
	/// A value of 2 selects the reflective material and turns the reflector on, 1 selects the HQ
	/// material, and any other value selects LQ. The material goes to this object and to every
	/// child, so each child needs a Renderer.
	/// </summary>
	public void ChangeQuality(int HQ)
	{
		H_input.WaterQuality = HQ;
		if (HQ == 2)
		{
			Reflector.SetActive(true);
			GetComponent<Renderer>().material = WaterM_RQ;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).GetComponent<Renderer>().material = WaterM_RQ;
			}
		}
		else if (HQ == 1)
		{
			Reflector.SetActive(false);
			GetComponent<Renderer>().material = WaterM_HQ;
			for (int j = 0; j < base.transform.childCount; j++)
			{
				base.transform.GetChild(j).GetComponent<Renderer>().material = WaterM_HQ;
			}
		}
		else
		{
			Reflector.SetActive(false);
			GetComponent<Renderer>().material = WaterM_LQ;
			for (int k = 0; k < base.transform.childCount; k++)
			{
				base.transform.GetChild(k).GetComponent<Renderer>().material = WaterM_LQ;
			}
		}
	}

	private void Start()
	{
		singletone = this;
		ofs = 0f;
		ofs2 = 0f;
	}

	public void SetHighWater(bool val)
	{
		// Does nothing when the state is unchanged. The parent takes the large mesh variant and
		// the children take the smaller one.
		if (WaterHight != val)
		{
			WaterHight = val;
			if (!val)
			{
				base.transform.GetComponent<MeshFilter>().mesh = Def_water_huge;
			}
			else
			{
				base.transform.GetComponent<MeshFilter>().mesh = Hight_Water_huge;
			}
			for (int i = 0; i < base.transform.childCount - 1; i++)
			{
				if (!val)
				{
					base.transform.GetChild(i).GetComponent<MeshFilter>().mesh = Def_water;
				}
				else
				{
					base.transform.GetChild(i).GetComponent<MeshFilter>().mesh = Hight_Water;
				}
			}
		}
	}

	private void Update()
	{
		// ofs falls by 0.19 per second at waterSpeed 1 and gets 2 added once it drops below -2, so
		// it stays between -2 and 0.
		ofs -= Time.deltaTime * waterSpeed * 0.19f;
		if (ofs < -2f)
		{
			ofs += 2f;
		}
		// Only the material for the current tier is scrolled. The bump map moves at half the main
		// texture's rate.
		if (H_input.WaterQuality == 2)
		{
			WaterM_RQ.SetTextureOffset("_MainTex", new Vector2(0f - ofs, 0f));
			WaterM_RQ.SetTextureOffset("_BumpMap", new Vector2((0f - ofs) * 0.5f, 0f));
			// Wraps into the range 0 to 1, so 0.03 minus 0.05 gives -0.02, which becomes 0.98.
			ofs2 -= ofs2Speed * Time.deltaTime;
			if (ofs2 < 0f)
			{
				ofs2 += 1f;
			}
			WaterM_RQ.SetTextureOffset("_DetailAlbedoMap", new Vector2(ofs2, 0f));
		}
		else if (H_input.WaterQuality == 1)
		{
			WaterM_HQ.SetTextureOffset("_MainTex", new Vector2(0f - ofs, 0f));
			WaterM_HQ.SetTextureOffset("_BumpMap", new Vector2((0f - ofs) * 0.5f, 0f));
			ofs2 -= ofs2Speed * Time.deltaTime;
			if (ofs2 < 0f)
			{
				ofs2 += 1f;
			}
			WaterM_HQ.SetTextureOffset("_DetailAlbedoMap", new Vector2(ofs2, 0f));
		}
		else
		{
			WaterM_LQ.SetTextureOffset("_MainTex", new Vector2(0f - ofs, 0f));
			WaterM_LQ.SetTextureOffset("_BumpMap", new Vector2((0f - ofs) * 0.5f, 0f));
			// Shows a new frame once more than 0.037 s has built up, cycling through indices 0 to
			// 27, so waterAnim needs at least 28 entries. Resetting the timer to 0 drops any
			// leftover time.
			framechange += Time.deltaTime;
			if (framechange > 0.037f)
			{
				framechange = 0f;
				frameWater++;
				if (frameWater == 28)
				{
					frameWater = 0;
				}
				WaterM_LQ.SetTexture(0, waterAnim[frameWater]);
			}
		}
		// Drifts along world z at 0.33 units per second when waterSpeed is 1.
		base.transform.Translate(0f, 0f, Time.deltaTime * 0.33f * waterSpeed, Space.World);
		// Each pass shifts x and z by 10 when they are more than 5 units from the camera. The loop
		// stops at the first pass that moves nothing, or after 20 passes. For example, a z value
		// 23 behind the camera becomes 13 behind, then 3 behind, and stops there.
		for (int i = 0; i < 20; i++)
		{
			bool flag = false;
			if (base.transform.position.z < H_camera.CurCamera.transform.position.z - 5f)
			{
				Vector3 position = base.transform.position;
				position.z += 10f;
				base.transform.position = position;
				flag = true;
			}
			else if (base.transform.position.z > H_camera.CurCamera.transform.position.z + 5f)
			{
				Vector3 position2 = base.transform.position;
				position2.z -= 10f;
				base.transform.position = position2;
				flag = true;
			}
			if (base.transform.position.x < H_camera.CurCamera.transform.position.x - 5f)
			{
				Vector3 position3 = base.transform.position;
				position3.x += 10f;
				base.transform.position = position3;
				flag = true;
			}
			else if (base.transform.position.x > H_camera.CurCamera.transform.position.x + 5f)
			{
				Vector3 position4 = base.transform.position;
				position4.x -= 10f;
				base.transform.position = position4;
				flag = true;
			}
			if (!flag)
			{
				break;
			}
		}
	}
}
