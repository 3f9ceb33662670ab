/*
 * Wraps a particle effect. Awake switches emission off, disables the component and caches the
 * AudioSource loop flag. PlayFX turns emission on and may play the sound. LateUpdate counts
 * seconds down, then stops emission and looping. With DeleteWhenNoParticles it destroys the object
 * once no particles remain.
 */
using UnityEngine;

public class H_FX : MonoBehaviour
{
	public bool PlayOnAwake;

	public float PlayOnAwake_Sec;

	public int FxPercentWithSound;

	public bool DeleteWhenNoParticles;

	public float seconds;

	private AudioSource mySFX;

	private bool SndLoop;

	public void PlayFX(float Sec = 0f)
	{
		this.seconds = Sec;
		// The component must be enabled for the countdown or the deletion check in LateUpdate to
		// run.
		if (Sec > 0f || this.DeleteWhenNoParticles)
		{
			base.enabled = true;
		}
		base.GetComponent<ParticleSystem>().enableEmission = true;
		// Random.Range gives 0–99 here, so 0 still plays 1% of the time and 100 plays every time.
		if (this.mySFX != null && Random.Range(0, 100) <= this.FxPercentWithSound)
		{
			this.mySFX.loop = this.SndLoop;
			this.mySFX.Play();
		}
	}

	private void Awake()
	{
		if (base.GetComponent<AudioSource>() != null)
		{
			this.mySFX = base.GetComponent<AudioSource>();
			this.SndLoop = this.mySFX.loop;
		}
		base.GetComponent<ParticleSystem>().enableEmission = false;
		base.enabled = false;
		if (this.PlayOnAwake)
		{
			this.PlayFX(this.PlayOnAwake_Sec);
		}
	}

	private void LateUpdate()
	{
		if (this.seconds > 0f)
		{
			this.seconds -= Time.deltaTime;
			if (this.seconds < 0f)
			{
				base.GetComponent<ParticleSystem>().enableEmission = false;
				if (!this.DeleteWhenNoParticles)
				{
					base.enabled = false;
				}
				if (this.mySFX != null)
				{
					this.mySFX.loop = false;
				}
			}
		}
		if (this.DeleteWhenNoParticles && base.GetComponent<ParticleSystem>().particleCount == 0 && !base.GetComponent<ParticleSystem>().enableEmission)
		{
			Object.Destroy(base.gameObject, 0f);
		}
	}
}
