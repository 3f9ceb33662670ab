using UnityEngine;

/// <summary>
/// Full-screen black curtain. Its object is active only during a transition: the curtain fades
/// in, the callback runs on full black, then it fades out (ShowingPeek, the new view showing
/// through) and the object turns itself off. Timed on real frame time, so it also runs paused.
/// </summary>
public class H_blackScreen : MonoBehaviour
{
	public static H_blackScreen singletone;
	public static bool ShowingPeek;
	static H_Core.H_delegate pending;

	public CanvasGroup Curtain;
	public float FadeTime = 0.25f;
	float alpha;

	void Awake()
	{
		singletone = this;
		if (pending == null) gameObject.SetActive(false);
	}

	public static void CallBlackScreen(H_Core.H_delegate onBlack)
	{
		// A second call before the first reaches black runs both callbacks on the same black.
		pending = ShowingPeek ? onBlack : pending + onBlack;
		if (pending == null) pending = delegate { };
		ShowingPeek = false;
		singletone.gameObject.SetActive(true);
	}

	void Update()
	{
		float step = H_Core.TF / FadeTime;
		if (!ShowingPeek)
		{
			alpha += step;
			if (alpha >= 1f)
			{
				alpha = 1f;
				ShowingPeek = true;
				H_Core.H_delegate run = pending;
				pending = null;
				run();
			}
		}
		else
		{
			alpha -= step;
			if (alpha <= 0f)
			{
				alpha = 0f;
				ShowingPeek = false;
				gameObject.SetActive(false);
			}
		}
		if (Curtain != null) Curtain.alpha = alpha;
	}
}
