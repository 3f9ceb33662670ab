/*
 * Drives a segmented sea creature attached to a ship. Every part spins around its own Z axis at
 * 140 degrees per second and swaps meshes as the spin crosses each half turn. The part flagged as
 * head reads four sibling parts from its parent in Start. On each completed turn it shifts
 * heading, tilt and position one slot down that chain, then steps itself 2.5 units along a heading
 * steered toward a point beside the nearest enemy ship. Once the ship is defeated, each step also
 * sinks the head and HeadTech until the parts are destroyed below a set depth.
 */
using UnityEngine;
using System;

public class UNICORN_part : MonoBehaviour
{
    /// <summary>
    /// Last phase seen: 1 while Rot is under 180, 2 from 180 to under 360, and 0 only on the frame
    /// Rot wraps. A change of value triggers the mesh swap and, for the head, the step.
    /// </summary>
    public int Phase;
    /// <summary>
    /// Spin angle in degrees, applied as a negative Z roll. Starting at 180 puts the first frame in
    /// phase 2, so the head takes a step right away.
    /// </summary>
    public float Rot = 180f;
    /// <summary>
    /// Random tilt of -20 to 20 degrees, used as the X Euler angle.
    /// </summary>
    public float RotX;
    /// <summary>
    /// Heading in radians. RotOnEnemGRAD holds the same heading in degrees, and that is the value
    /// the rotations and movement use.
    /// </summary>
    public float RotOnEnemRAD;
    public float RotOnEnemGRAD;
    //..
    public bool its_Head;
    public bool its_Hwist;

    public AudioSource Death;

    //........
    public Ship MyShip;
    /// <summary>
    /// The head switches between HEAD and HEADHALF, and back parts switch between HALFBACK and
    /// BACK.
    /// </summary>
    public Mesh HEAD,HEADHALF,BACK,CASE,HALFBACK;
    /// <summary>
    /// Moves and turns together with the head on every step, but its rotation gets no spin roll.
    /// </summary>
    public Transform HeadTech;
    //####################################################################
    UNICORN_part part_0, part_1, part_2, part_3;
    //####################################################################
    void Awake()
    {
        Phase = 0;
        RotX = UnityEngine.Random.Range(-20f, 20f);
        // Every part writes the same height to the shared parent, so the order of the Awake calls
        // does not matter.
        Vector3 Pos = transform.parent.position;
        Pos.y = -0.38f;
        transform.parent.position = Pos;
    }
    //####################################################################
    void Start()
    {
        if (its_Head)
        {
            // The parent must have at least four children that carry this component, because the
            // step code below reads all four.
            part_0 = transform.parent.GetChild(0).GetComponent<UNICORN_part>();
            part_1 = transform.parent.GetChild(1).GetComponent<UNICORN_part>();
            part_2 = transform.parent.GetChild(2).GetComponent<UNICORN_part>();
            part_3 = transform.parent.GetChild(3).GetComponent<UNICORN_part>();
        }

        // Only the head writes 500 to its ship's FracIndex.
        if (its_Head) MyShip.FracIndex = 500;
    }
    //####################################################################
    void Update()
    {
        // At 140 degrees per second a full turn takes about 2.57 seconds, so the head steps once
        // per turn. For example, with dt 0.02, Rot goes from 358.8 to 361.6, PhaseWant stays 0 and
        // Rot wraps to 1.6, and phase 1 begins on the next frame.
        float RotW = 140f * Time.deltaTime;
        Rot += RotW;
        int PhaseWant = 0;
        if (Rot < 180) PhaseWant = 1;
        else if (Rot < 360) PhaseWant = 2;
        else if (Rot >= 360) Rot -= 360;
        // Runs for every part before the phase logic, so it uses the heading and tilt left by the
        // last step.
        transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);


        if (its_Head)
        {
            // Mesh swaps and the step happen only when the phase changes, not every frame.
            if (Phase != PhaseWant)
            {
                Phase = PhaseWant;

                if (Phase == 0) GetComponent<MeshFilter>().mesh = HEAD;
                else if (Phase == 1) GetComponent<MeshFilter>().mesh = HEADHALF;
                else if (Phase == 2)
                {
                    // Looks for an enemy within 1500 units. If none is found, the chain stays put
                    // and only the mesh is reset to HEAD.
                    MyShip.FindNearesShip(false, 1500f, false,false);
                    // With a target, each segment takes the heading, tilt and position of the one
                    // ahead of it, working from the tail forward. This order reads every value
                    // before it is overwritten; reversed, part_3's values would spread down the
                    // whole chain.
                    if (MyShip.NearestEnemyShip)
                    {
                        ////################################
                        part_0.RotOnEnemGRAD = part_1.RotOnEnemGRAD;
                        part_0.RotOnEnemRAD = part_1.RotOnEnemRAD;
                        part_0.RotX = part_1.RotX;
                        // The rotation is rebuilt from the copied values but keeps the segment's
                        // own spin Rot.
                        part_0.transform.localRotation = Quaternion.Euler(part_0.RotX, part_0.RotOnEnemGRAD, -part_0.Rot);
                        ////################################
                        part_1.RotOnEnemGRAD = part_2.RotOnEnemGRAD;
                        part_1.RotOnEnemRAD = part_2.RotOnEnemRAD;
                        part_1.RotX = part_2.RotX;
                        part_1.transform.localRotation = Quaternion.Euler(part_1.RotX, part_1.RotOnEnemGRAD, -part_1.Rot);
                        ////################################
                        part_2.RotOnEnemGRAD = part_3.RotOnEnemGRAD;
                        part_2.RotOnEnemRAD = part_3.RotOnEnemRAD;
                        part_2.RotX = part_3.RotX;
                        part_2.transform.localRotation = Quaternion.Euler(part_2.RotX, part_2.RotOnEnemGRAD, -part_2.Rot);
                        ////################################

                        part_0.transform.position = part_1.transform.position;
                        part_1.transform.position = part_2.transform.position;
                        part_2.transform.position = part_3.transform.position;
                        //################################
                        RotX = UnityEngine.Random.Range(-20f, 20f);
                        //################################

                        if (MyShip.DEFEATED)
                        {
                            // The death sound plays only while the head is still above -0.4, which
                            // limits it to the early sinking steps.
                            if (transform.position.y > -0.4f) Death.Play();

                            //################
                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            // Subtracting this vector moves the head by (2.5 cos θ, -0.36, -2.5
                            // sin θ), with θ = RotOnEnemGRAD: 2.5 units along the heading and 0.36
                            // down. HeadTech takes the same offset so the two stay together.
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            //################
                            if (transform.position.y < -2.1f)
                            {
                                // Below -2.1 the descent grows to 5.72 down per step in total,
                                // plus 2.2 more along the heading, so the -20.1 cutoff is reached
                                // within a few more steps.
                                transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                                HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.2f, 5.36f, H_math.GRADsin(RotOnEnemGRAD) * 2.2f);
                            }
                            if (transform.position.y < -20.1f)
                            {
                                // Removes the four segments and HeadTech once the sinking passes
                                // -20.1.
                                Destroy(part_0.gameObject);
                                Destroy(part_1.gameObject);
                                Destroy(part_2.gameObject);
                                Destroy(part_3.gameObject);
                                Destroy(HeadTech.gameObject);
                            }
                            //##########################################################
                            float GradientWant = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z,
                                                                   MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + H_math.PI05 + UnityEngine.Random.Range(-0.4f, 0.4f);
                            //#######################################################

                            float D1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.34906584f);
                            // GradientWant is the XZ angle from the ship to the enemy, plus a
                            // quarter turn and up to 0.4 rad of noise. Each call gets the same
                            // current heading and target, with a third argument of 20, 15 or 10
                            // degrees in radians, and the three results are added together.
                            float D2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.2617994f);
                            float D3 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.17453292f);
                            RotOnEnemRAD += D1 + D2 + D3;
                            // 57.29578 converts radians to degrees.
                            RotOnEnemGRAD = RotOnEnemRAD * 57.29578f;
                            //###################################
                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);
                            // HeadTech gets the heading and tilt but no spin roll.
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }
                        else
                        {
                             //##########################################################
                            float GradientWant = H_math.GetAngle2D(MyShip.transform.position.x, MyShip.transform.position.z,
                                                                   MyShip.NearestEnemyShip.transform.position.x, MyShip.NearestEnemyShip.transform.position.z) + H_math.PI05 + UnityEngine.Random.Range(-0.4f, 0.4f);
                            //#######################################################

                            float D1 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.34906584f);
                            float D2 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.2617994f);
                            float D3 = H_math.AngularInterpol_RAD_noTimeFactor(RotOnEnemRAD, GradientWant, 0.17453292f);
                            // While the ship is alive, half the summed turn is applied before the
                            // move and the other half after it, so the step follows a heading
                            // partway to the new one.
                            RotOnEnemRAD += (D1 + D2 + D3) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * 57.29578f;
                            //###################################

                             //################
                            transform.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            // The same 2.5 unit step along the heading, with no drop while the
                            // ship is not defeated.
                            HeadTech.position -= new Vector3(H_math.GRADcos(RotOnEnemGRAD) * -2.5f, 0f, H_math.GRADsin(RotOnEnemGRAD) * 2.5f);
                            //################

                            //#################
                            RotOnEnemRAD += (D1 + D2 + D3) * 0.5f;
                            RotOnEnemGRAD = RotOnEnemRAD * 57.29578f;
                             //#################################
                            transform.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, -Rot);
                            HeadTech.localRotation = Quaternion.Euler(RotX, RotOnEnemGRAD, 0f);
                        }

                        // Splashes water at child 5 of the ship's MyShootTargets after each live
                        // step, so MyShootTargets needs at least six children.
                        if (!MyShip.DEFEATED) T_Core.MySelf.PutEpicWaterSplash(MyShip.MyShootTargets.GetChild(5).position, 0.3f);
                    }
                    // Runs after every change to phase 2, with or without a target, so the head
                    // shows HEAD through phase 2 as well as in phase 0.
                    GetComponent<MeshFilter>().mesh = HEAD;
                }
            }
        }
        else if (its_Hwist)
        {
            if (Phase != PhaseWant)
            {
                Phase = PhaseWant;

                // Back parts show BACK only during phase 1 and HALFBACK otherwise.
                if (Phase == 0) GetComponent<MeshFilter>().mesh = HALFBACK;
                else if (Phase == 1) GetComponent<MeshFilter>().mesh = BACK;
                else if (Phase == 2) GetComponent<MeshFilter>().mesh = HALFBACK;
            }
        }

    }
    //####################################################################

}
//########################################################################
//########################################################################
//########################################################################
