using UnityEngine;

/// <summary>
/// An effect sheet riding on a ship (artefact flares): follows attachto, scrolls its texture and
/// tints it (1, GBcolors, GBcolors) at Alpha. The owner keeps Alpha up while the effect lasts;
/// left alone it fades out and the sheet removes itself, as it does when its ship is gone.
/// </summary>
public class FxTexTrans : MonoBehaviour
{
	public GameObject attachto;
	public float Alpha, GBcolors;
	float scroll;

	void Update()
	{
		H_math.Fade(ref Alpha, 0f, 0.4f);
		if (attachto == null || Alpha <= 0f)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = attachto.transform.position;
		scroll += Time.deltaTime * 0.5f;
		if (scroll > 1f) scroll -= 1f;
		Renderer r = GetComponent<Renderer>();
		if (r == null) return;
		r.material.SetTextureOffset("_MainTex", new Vector2(0f, scroll));
		r.material.SetColor("_TintColor", new Color(1f, GBcolors, GBcolors, Alpha));
	}
}
