/*
 * Sets x and y scale to ScaleTo on wake and keeps z at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PC_scale : MonoBehaviour
{
	private void Awake()
	{
		base.transform.localScale = new Vector3(this.ScaleTo, this.ScaleTo, 1f);
	}

	public float ScaleTo;
}
