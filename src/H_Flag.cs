/*
 * Picks a flag cell from a texture atlas and plays a waving animation. It rotates the object by
 * its world position and swaps through 38 meshes at 0.04 s per frame.
 */
using UnityEngine;

public class H_Flag : MonoBehaviour
{
	private int frm;

	private float frmcnt;

	public int FlagIndex;

	public Mesh[] Anim = new Mesh[38];

	public bool AutoSet = true;

	public void SetFlag(int index)
	{
		this.FlagIndex = index;
		// The atlas is 8 columns wide: index 10 gives column 2 and row 1, an offset of (0.252,
		// −1.753).
		base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((float)(index % 8) * 0.125f + 0.002f, -1.503f - (float)(index / 8) * 0.25f));
	}

	private void Awake()
	{
		if (this.AutoSet)
		{
			if (Events.Singletone != null)
			{
				this.FlagIndex = Events.InTownFortFraction;
			}
			else
			{
				this.FlagIndex = 0;
			}
		}
		base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2((float)(this.FlagIndex % 8) * 0.125f + 0.002f, -1.503f - (float)(this.FlagIndex / 8) * 0.25f));
		// A random start frame keeps nearby flags out of step.
		this.frm = Random.Range(0, 32);
	}

	private void Update()
	{
		float x;
		if (NewGlobalMap.MapShowed)
		{
			x = base.transform.position.x * NewGlobalMap.SCALE_COORD + base.transform.position.z * NewGlobalMap.SCALE_COORD;
		}
		else
		{
			x = base.transform.position.x + base.transform.position.z;
		}
		base.transform.rotation = Quaternion.Euler(-90f, 90f, x);
		this.frmcnt += Time.deltaTime;
		if (this.frmcnt > 0.04f)
		{
			this.frmcnt -= 0.04f;
			// At most two steps of the frame budget are used up per Update, but the animation
			// still advances only one mesh.
			if (this.frmcnt > 0.04f)
			{
				this.frmcnt -= 0.04f;
			}
			this.frm++;
			if (this.frm == 38)
			{
				this.frm = 0;
			}
			base.GetComponent<MeshFilter>().mesh = this.Anim[this.frm];
		}
	}
}
