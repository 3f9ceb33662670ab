/*
 * Fades a set of images, a text and a shadow out, then deactivates them. Their starting colours
 * are captured on the first enable only. Every enable restores those colours and sets a countdown.
 * Update lowers the countdown by twice the frame time. Once it drops below 1, it scales every
 * alpha by it and hides the object at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoHideQwestList : MonoBehaviour
{
	public Image[] hide;
	public Color[] StartColor;
	public Text 		  Texter;
	public Color TexterStartColor;
	public SpriteRenderer 		  Shadowr;

	bool NoStartColor = true;
	float AlphaSetter = 3.7f;

	void OnEnable()
	{
		if (NoStartColor)
		{
			NoStartColor = false;
			for (int i=0; i<hide.Length; i++)
			{
			  // StartColor must be at least as long as hide, because each of its entries is
			  // overwritten here by index.
			  StartColor[i] = hide[i].color;
			}
			TexterStartColor = Texter.color;
		}

			for (int i=0; i<hide.Length; i++)
			{
			  hide[i].color = StartColor[i];
			}
			Texter.color = TexterStartColor;
			// At 2 per second, 4.5 gives about 1.75 s at full colour, followed by a 0.5 s fade.
			AlphaSetter = 4.5f;
			Shadowr.color = new Color(0f,0f,0f,0.42f);
			Shadowr.gameObject.SetActive(true);
	}

	void Update ()
	{
		AlphaSetter -= Time.deltaTime * 2f;
		if (AlphaSetter<0) AlphaSetter=0;

		if (AlphaSetter<1)
		{
			for (int i=0; i<hide.Length; i++)
			{
				Color NewColor = StartColor[i];
				NewColor.a *=AlphaSetter;
			  hide[i].color = NewColor;
			}
			Color NewColorT = TexterStartColor;
			NewColorT.a *=AlphaSetter;
			Texter.color = NewColorT;
			Shadowr.color = new Color(0f,0f,0f,AlphaSetter * 0.42f);
		}
		if (AlphaSetter==0)
		{
			Shadowr.gameObject.SetActive(false);
			gameObject.SetActive(false);
		}
	}
}
