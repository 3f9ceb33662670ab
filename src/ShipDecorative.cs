/*
 * Makes a ship bob and tilt on the sea surface every frame. Update samples SeaHeightGrid depth at
 * nine points around the ship and moves one damped spring per point toward that depth. It then
 * sets the ship's height to the mean of eight springs and pitches the visual grandchild from the
 * slopes between bow and stern springs. A per-instance sine phase adds a little sway. A static
 * counter read in Awake gives each new instance its own phase and speed.
 */
using UnityEngine;

public class ShipDecorative : MonoBehaviour {
    /// <summary>
    /// Shared by all instances; Awake reads it and then advances it.
    /// </summary>
    private static int Num = 0;
    public Transform MyVisualTransform;
    public Renderer Parus;
    void Start()
    {
        // Renderer.material gives this renderer its own material copy. The bump map gets the same
        // offset so it stays lined up with the main texture.
        Parus.material.SetTextureOffset("_MainTex", new Vector2(0, -0.85f));
        Parus.material.SetTextureOffset("_BumpMap", new Vector2(0, -0.85f));
    }

    private float Waves;
    private float WavesSpeedIndivid;
    private float WavesRotationX = 90;
    private float WavesRotationY;
    /// <summary>
    /// Spring state for each sample point: x is the current height and y the vertical velocity. The
    /// index matches height.
    /// </summary>
    private Vector2[] bounce = new Vector2[9];
    private float[] height = new float[9];

    // Use this for initialization
    void Awake() {
        // Overwrites any inspector value with the first child's first child, so the prefab needs
        // that two-level hierarchy.
        MyVisualTransform = transform.GetChild(0).GetChild(0);
        // Num 0 gives speed 0.65 and phase 0, and Num 3 gives 1.1. Num then becomes 4 and is
        // pulled back to 1, so instances after the first cycle through 1, 2, 3.
        WavesSpeedIndivid = 0.65f + Num * 0.15f;
        Waves = Num;
        Num++;
        if (Num > 3)
        {
            Num -= 3;
        }
    }
	
	// Update is called once per frame
	void Update () {
        float len = 0.55f;
        //смотрим только на точки центра корабля, нос и корму с левого борта, нос и корму с правого борта, 
        //нос и корму на уровне руля, ширина этих точек на расстоянии 0.05 и 0.11 от центра
        Vector3 pos = transform.position;
        Vector3 turne = transform.position;
        // cent1 and cent2 lie 0.65 behind and 0.55 ahead, which is 1.2 apart. cent3 and cent4 lie
        // half as far, 0.6 apart.
        Vector3 cent1 = turne - transform.forward * (len+0.1f);
        Vector3 cent2 = turne + transform.forward * len;
        Vector3 port1 = turne - transform.right * 0.11f;
        Vector3 port2 = turne + transform.right * 0.11f;
        Vector3 cent3 = turne - transform.forward * (len + 0.1f) * 0.5f;
        Vector3 cent4 = turne + transform.forward * len*0.5f;
        Vector3 port3 = turne - transform.right * 0.05f;
        Vector3 port4 = turne + transform.right * 0.05f;
        //высчитываем глубину в разных точках корабля
        height[0] = SeaHeightGrid.singletone.GetDepth_Point(turne.x, turne.z)+0.025f;
        height[1] = SeaHeightGrid.singletone.GetDepth_Point(cent1.x, cent1.z) + 0.025f;
        height[2] = SeaHeightGrid.singletone.GetDepth_Point(cent2.x, cent2.z) + 0.025f;
        height[3] = SeaHeightGrid.singletone.GetDepth_Point(port1.x, port1.z) + 0.025f;
        height[4] = SeaHeightGrid.singletone.GetDepth_Point(port2.x, port2.z) + 0.025f;
        height[5] = SeaHeightGrid.singletone.GetDepth_Point(cent3.x, cent3.z) + 0.025f;
        height[6] = SeaHeightGrid.singletone.GetDepth_Point(cent4.x, cent4.z) + 0.025f;
        height[7] = SeaHeightGrid.singletone.GetDepth_Point(port3.x, port3.z) + 0.025f;
        height[8] = SeaHeightGrid.singletone.GetDepth_Point(port4.x, port4.z) + 0.025f;
        //по закону Гука Fупругости=-жесткость*перемещение=ma, m=1, высоты - перемещения
        for (int i = 0; i < 9; i++)
        {
            // Below its target the spring accelerates up at 0.3 per second squared and keeps 60%
            // of its speed when it passes the target. Above it, the spring accelerates down at 0.4
            // and keeps 30%. Starting at rest below the target, one 0.02 s frame gives a velocity
            // of 0.006.
            if (bounce[i].x < height[i])
            {
                bounce[i].y += Time.deltaTime * 0.3f;
                bounce[i].x += bounce[i].y * Time.deltaTime;
                if (bounce[i].x >= height[i])
                {
                    bounce[i].y *= 0.6f;
                }
            }
            else
            {
                bounce[i].y -= Time.deltaTime * 0.4f;
                bounce[i].x += bounce[i].y * Time.deltaTime;
                if (bounce[i].x < height[i])
                {
                    bounce[i].y *= 0.3f;
                }
            }
        }
        //усредняем высоту корабля
        float h = (bounce[1].x + bounce[2].x + bounce[3].x + bounce[4].x + bounce[5].x + bounce[6].x + bounce[7].x + bounce[8].x);
        // Multiplying by 0.125 turns the sum of samples 1 to 8 into their mean.
        h *= 0.125f;
        pos.y = h;
        transform.position = pos;

        //высчитываем углы между точками носа и кормы для вычисления наклона корпуса корабля
        float ang1 = H_math.GetAngle2D(len * 2 + 0.1f, bounce[2].x * 0.6f, 0, bounce[1].x * 0.6f) * Mathf.Rad2Deg;
        // The horizontal spacings 1.2 (len*2+0.1) and 0.6 (len+0.05) are the distances between
        // each bow and stern pair. Both heights are scaled by 0.6 before the angle is taken.
        float ang2 = H_math.GetAngle2D((len + 0.05f), bounce[6].x * 0.6f, 0, bounce[5].x * 0.6f) * Mathf.Rad2Deg;
        //усредняем
        WavesRotationX = (ang1 + ang2) * 0.5f;

        //переходим к поворотам MyVisualTransform
        Waves += WavesSpeedIndivid * Time.deltaTime;
        // Wrapping stops the phase from growing without bound as frames accumulate.
        if (Waves > H_math.PI2)
        {
            Waves -= H_math.PI2;
        }
        float addAng1 = Mathf.Sin(Waves) * 0.3f;
        // The sway adds up to 0.3 degrees of pitch and 0.15 of roll. Otherwise roll is a tenth of
        // the pitch.
        MyVisualTransform.localRotation = Quaternion.Euler(WavesRotationX + addAng1, 0, WavesRotationX * 0.1f + addAng1 * 0.5f);
    }
}
