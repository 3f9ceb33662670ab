/*
 * Every 2.1–4.5 seconds picks random ±16 and ±5 degree targets, eases toward them each frame with
 * H_math.Flow, and applies the result over a -90 degree x base.
 */
using UnityEngine;

public class Turtle_Head : MonoBehaviour
{
    private float TargRot;
    private float Rot;


    private float TargRotX;
    private float RotX;

    private float TimeToRot = 2;


    void Update()
    {
        TimeToRot -= Time.deltaTime;
        if (TimeToRot < 0)
        {
            TimeToRot = Random.Range(2.1f, 4.5f);
            TargRot = Random.Range(-16f, 16f);
            TargRotX = Random.Range(-5f, 5f);
        }
		H_math.Flow(ref RotX, TargRotX,12,13);
		H_math.Flow(ref Rot, TargRot,19,20);


		// RotX is applied to x and, doubled, to z; Rot drives y.
		transform.localRotation = Quaternion.Euler(-90+RotX ,Rot, RotX * 2);
    }

}
