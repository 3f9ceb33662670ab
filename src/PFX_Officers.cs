/*
 * Rewrites each particle's lifetime every frame, after Update, from the camera's yaw and the
 * PercentHP share.
 */
using UnityEngine;
using UnityEngine.UI;

public class PFX_Officers : MonoBehaviour
{
	private void Start()
	{
		this.MyPFX = base.GetComponent<ParticleSystem>();
	}

	private void LateUpdate()
	{
		ParticleSystem.Particle[] array = new ParticleSystem.Particle[this.MyPFX.particleCount + 1];
		// Camera yaw in tens of degrees, counted down from 36. Yaw 90 gives 27; with Rotation 9
		// and angle 0, (27+9+0)%36+5 = 5. Results stay between 5 and 40.
		int num = (int)(36f - Auto_camera.singletone.MainCamera.transform.rotation.eulerAngles.y / 10f);
		for (int i = 0; i < 7; i++)
		{
			this.angleOut[i] = (num + this.Rotation + PFX_Officers.angle[i]) % 36;
			if (this.angleOut[i] < 0)
			{
				this.angleOut[i] += 36;
			}
			this.angleOut[i] += 5;
		}
		int j = 0;
		int particles = this.MyPFX.GetParticles(array);
		// With 10 particles and PercentHP 0.5, particles 0 to 4 cycle through the seven angle
		// values and particles 5 to 9 get lifetime 2.
		while ((float)j < (float)particles * this.PercentHP)
		{
			array[j].lifetime = (float)this.angleOut[j % 7];
			j++;
		}
		while (j >= (int)((float)particles * this.PercentHP) && j < particles)
		{
			array[j].lifetime = 2f;
			j++;
		}
		this.MyPFX.SetParticles(array, particles);
	}

	private ParticleSystem MyPFX;

	private ParticleSystem MyPFX_shoot;

	private static Color ShootColor = new Color(0.83f, 0.89f, 1f);

	public static int[] angle = new int[7];

	private int Rotation = 9;

	public float PercentHP = 1f;

	private int[] angleOut = new int[7];
}
