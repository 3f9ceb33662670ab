/*
 * Plays a staggered reveal of ten decoration pieces each time the object is enabled. OnEnable
 * hides each piece at its start angle and plays the sound. Update then shows each piece once the
 * elapsed time passes its threshold and eases its z rotation toward Rot_Fin with H_math.Flow and
 * Fade.
 */
using UnityEngine;

public class SwordAnimation : MonoBehaviour {
    public Transform[] Decor;
    public float [] Rot_Start;
    public float[] Rot_Fin;
    public AudioClip OldAchiveSound;
    private float Period;
    private float[] Rot_Curr=new float[10];
	// Use this for initialization
    void OnEnable()
    {
        // Decor, Rot_Start and Rot_Fin each need at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            Decor[i].gameObject.SetActive(false);
            Decor[i].localRotation = Quaternion.Euler(0, 0, Rot_Start[i]);
            Rot_Curr[i] = Rot_Start[i];
        }
        Period = 0;
        H_Sound_Music.PlayClipAt(OldAchiveSound, Vector3.zero, 1, 3, 25);
    }
	
	// Update is called once per frame
    void Update()
    {
        Period+=Time.deltaTime;
        for (int i = 0; i < 10; i++)
        {
            // Piece 0 shows at once and 1 after 0.25 s. Then 4 and 7 show after 0.6, 3 and 6 after
            // 0.7, 2 and 5 after 0.8, and 8 and 9 after 1.1.
            if (i == 0 || (i == 1 && Period>0.25f) || ((i == 2||i==5) && Period > 0.8f) || ((i == 3 || i == 6) && Period > 0.7f) || ((i == 4 || i == 7) && Period > 0.6f) || i >= 8 && Period > 1.1f)
            {
                Decor[i].gameObject.SetActive(true);
                H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 1, 2);
                H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 2, 3);
                H_math.Fade(ref Rot_Curr[i], Rot_Fin[i], 3);
                Decor[i].localRotation = Quaternion.Euler(0, 0, Rot_Curr[i]);
            }
        }
    }
}
