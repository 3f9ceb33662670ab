/*
 * Floats an object on the sea by sampling sea depth at four points around it each frame and easing
 * a spring-like value toward each sample. Height comes from the mean of the four values, and pitch
 * and roll come from the front-back and left-right pairs. A small sine sway is added on top. Its
 * speed and phase differ per instance and are handed out in Awake from a shared static counter.
 */
using UnityEngine;

public class Iceberg : MonoBehaviour {
    float WavesRotationX = 90.0f;
    float WavesRotationY;
    float WavesSpeedIndivid;
    float Waves;

    Vector2[] bounce = new Vector2[4];
    float[] height = new float[4];

    /// <summary>
    /// Shared by every instance. It cycles 0,1,2,3,1,2,3,… because it drops back by 3 once it
    /// passes 3, so 0 is handed out only once.
    /// </summary>
    static int Num = 0;

    void Awake() {
        // Instances get sway speeds of 0.65, 0.8, 0.95 or 1.1 and a start phase equal to the
        // counter, so neighbours sway out of step.
        WavesSpeedIndivid = 0.65f + Num * 0.15f;
        Waves = Num;

        Num++;
        if (Num > 3)
            Num -= 3;
    }

    // Update is called once per frame
    void Update() {
        Vector3 pos = transform.position;
        float add = 0.45f;
        Vector3 center = transform.position;
        Vector3 do_f = center - transform.forward * 0.4f;
        Vector3 po_f = center + transform.forward * 0.4f;
        Vector3 lf_to_rg = center - transform.right * 0.4f;
        Vector3 rg_to_lf = center + transform.right * 0.4f;
        height[0] = SeaHeightGrid.singletone.GetDepth_Point(do_f.x, do_f.z) + 0.025f;
        height[1] = SeaHeightGrid.singletone.GetDepth_Point(po_f.x, po_f.z) + 0.025f;
        height[2] = SeaHeightGrid.singletone.GetDepth_Point(lf_to_rg.x, lf_to_rg.z) + 0.025f;
        height[3] = SeaHeightGrid.singletone.GetDepth_Point(rg_to_lf.x, rg_to_lf.z) + 0.025f;
        // Each bounce entry holds a position in x and a velocity in y. It accelerates toward its
        // sample, up at 0.3 and down at 0.4. When it crosses the sample its velocity is damped by
        // 0.6 or 0.3, so it settles with shrinking overshoots. All entries start at 0 and rise
        // from there.
        for (int i=0; i<4; i++) {
            if (bounce[i].x < height[i]) {
                bounce[i].y += Time.deltaTime * 0.3f;
                bounce[i].x += bounce[i].y * Time.deltaTime;
                if (bounce[i].x >= height[i])
                    bounce[i].y *= 0.6f;
            } else {
                bounce[i].y -= Time.deltaTime* 0.4f;
                bounce[i].x += bounce[i].y * Time.deltaTime;
                if (bounce[i].x < height[i])
                    bounce[i].y *= 0.3f;
            }
        }

        pos.y = (bounce[0].x + bounce[1].x + bounce[2].x + bounce[3].x) * 0.25f;
        transform.position = pos;
        float new_rotX = H_math.GetAngle2D(0.0f, bounce[0].x * 0.6f, 0.8f, bounce[1].x * 0.6f) * Mathf.Rad2Deg + 90.0f;
        float new_rotZ = H_math.GetAngle2D(0.0f, bounce[2].x * 0.6f, 0.8f, bounce[3].x * 0.6f) * Mathf.Rad2Deg + 90.0f;

        Waves += WavesSpeedIndivid * Time.deltaTime;
        if (Waves > H_math.PI2) Waves -= H_math.PI2;
        float new_y = Mathf.Sin(Waves) * 0.30f;
        // Yaw is always written as zero, so any heading the object had is lost on the first frame.
        transform.rotation = Quaternion.Euler(new_rotX + new_y, 0.0f, new_rotZ + new_y*0.5f);
    }
}
