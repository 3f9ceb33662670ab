/*
 * Builds a location from a whitespace-separated text file. It reads seven spawn-point records,
 * then a counted list of object records, and instantiates each listed prefab under a fresh holder
 * object. It then rotates the holder and places it on the map. The file comes from a disk folder
 * in dev mode and from Resources otherwise. The shared PlayerSpoun transforms are parented to the
 * holder while it is posed, then unparented so they keep their transformed world pose.
 * T_Core.LocaLoad is raised for the whole call and lowered on both exits.
 */
using UnityEngine;
using System.IO;

public class Location_Load : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; callers reach LOAD through this one instance.
    /// </summary>
    public static Location_Load singletone = null;
    /// <summary>
    /// Receives the extra token that follows object records with codes 55, 87 and 88; LOAD only
    /// writes it here.
    /// </summary>
    public static string ReconfigCreatures = string.Empty;

    /// <summary>
    /// Must hold at least seven transforms: the end of LOAD indexes 0 to 6 on every load that gets
    /// that far, even when SETPLAYERSPOUN is false.
    /// </summary>
    public Transform[] PlayerSpoun = null;
    public GameObject NPC_night = null;
    public GameObject Loca_Holder = null;

    /// <summary>
    /// Indexed by the code read from each object record; a code at or beyond the array length
    /// spawns nothing.
    /// </summary>
    public GameObject[] Prefabs = null;

    private void Awake()
    {
        singletone = this;
    }

    /// <summary>
    /// Returns the holder with every spawned object as a child, or null when the dev-mode file is
    /// missing. CoordOnMap has its y dropped and is multiplied by NewGlobalMap.SCALE_COORD to give
    /// the world position, and LocRotation is a yaw in degrees. SETPLAYERSPOUN moves the spawn
    /// points to the file's values, and INIT_AS_QUEST flags ship objects as quest ships.
    /// </summary>
    public GameObject LOAD(string filename, Vector3 CoordOnMap, float LocRotation, bool SETPLAYERSPOUN, bool INIT_AS_QUEST = false)
    {
        GameObject GO_locat = null;

        T_Core.LocaLoad = true;

        string[] coord;

        if (H_Core.DEV_MODE == true)
        {
            // The path is relative to the working directory; a missing file shows a message and
            // returns null after clearing the loading flag.
            if (File.Exists("BalancingDevMode/Locations/" + filename + ".txt"))
            {
                string xml_string = File.ReadAllText("BalancingDevMode/Locations/" + filename + ".txt");
                coord = xml_string.Split(new char[] { ' ', '\t', '\n' });
            }
            else
            {
                H_Message.ShowMessage("No Location file with name: " + filename + ".txt", "ok", null);
                coord = null;
                T_Core.LocaLoad = false;
                return GO_locat;
            }
        }
        else
        {
            // There is no existence check on this branch, so the asset must be present under
            // Resources/Locations.
            TextAsset txt = Resources.Load("Locations/" + filename) as TextAsset;
            coord = txt.text.Split(new char[] { ' ', '\t', '\n' });
        }

        if (coord.Length > 0)
        {
            bool UP_Platform = false;

            GO_locat = Instantiate(Loca_Holder, Vector3.zero, H_math.ZeroAngle) as GameObject;

            int coordCount = 0;

            // Each spawn record uses six tokens: x, y, z, a skipped token, a yaw in degrees and
            // another skipped token. The seven records therefore fill tokens 0 to 41, and the
            // object count is token 42.
            for (int NN = 0; NN < 7; NN++)
            {
                Vector3 JU;
                JU.x = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;

                JU.y = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;

                JU.z = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;
                coordCount++; // fantome_space

                if (SETPLAYERSPOUN == true)
                {
                    PlayerSpoun[NN].rotation = Quaternion.Euler(0, float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on)), 0);
                }

                coordCount++;
                coordCount++; // fantome_space

                if (SETPLAYERSPOUN == true)
                {
                    // Positions are set as world values while the holder is still at its
                    // instantiation pose. Parenting next keeps that world pose, so moving the
                    // holder later carries the points with it.
                    PlayerSpoun[NN].position = JU;
                }

                if (SETPLAYERSPOUN == true)
                {
                    PlayerSpoun[NN].parent = GO_locat.transform;
                }
            }

            // Each object record is ten tokens: a code, a position, Euler angles in degrees and a
            // scale. Codes 82, 55, 87, 88, 100 and 101 add one extra token, but only when the code
            // is within Prefabs.
            int coliCount = int.Parse(coord[coordCount]); coordCount++;
            for (int NN = 0; NN < coliCount; NN++)
            {
                // Component type
                int prefNum = int.Parse(coord[coordCount]); coordCount++;

                Vector3 pos;
                pos.x = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;
                pos.y = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;
                pos.z = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;

                float fr = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on)); coordCount++;
                float fg = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on)); coordCount++;
                float fb = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on)); coordCount++;
                Quaternion _rote = Quaternion.Euler(fr, fg, fb);

                // These three codes spawn nothing, because the code is pushed past Prefabs.Length
                // and only the attack count is set. The scale tokens are still consumed below,
                // which keeps the reading position aligned.
                if ((prefNum == 78) || (prefNum == 79) || (prefNum == 80))
                {
                    ColossusAttack.AttackCount = 4;
                    prefNum = Prefabs.Length + 100;
                }

                Vector3 Scala;
                Scala.x = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;
                Scala.y = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;
                Scala.z = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                coordCount++;

                GameObject HHo;

                if (prefNum < Prefabs.Length)
                {
                    // The treasure token packs its fields with '^', which become spaces before the
                    // split. The fields are a kind, then minimum, maximum and percent chance for
                    // the two chest kinds; byID puts an item ID before those three. Example:
                    // kind^10^20^30 yields a pickup 30% of the time worth 10 to 19, since integer
                    // Random.Range excludes its maximum. No prefab is instantiated for this code.
                    if (prefNum == 82)  // Treasure
                    {
                        string tresureTermin = coord[coordCount].Replace('^', ' ');
                        coordCount++;
                        string[] trSplit = tresureTermin.Split(new char[] { ' ', '\t' });

                        if (trSplit[0] == "Сундук_Пиастры")
                        {
                            if (UnityEngine.Random.Range(0, 100) < int.Parse(trSplit[3]))
                            {
                                // The two chest kinds differ only in the item id passed, -1 here
                                // and -2 below; the pickup is parented to the holder.
                                T_Core.MySelf.Put_PickUp(pos, -1, UnityEngine.Random.Range(int.Parse(trSplit[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(trSplit[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, GO_locat.transform);
                            }
                        }
                        else if (trSplit[0] == "Сундук_Золото")
                        {
                            if (UnityEngine.Random.Range(0, 100) < int.Parse(trSplit[3]))
                            {
                                T_Core.MySelf.Put_PickUp(pos, -2, UnityEngine.Random.Range(int.Parse(trSplit[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(trSplit[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, GO_locat.transform);
                            }
                        }
                        else  if (trSplit[0] == "byID")
                        {
                            // byID searches the item-list children for a matching _ID and passes
                            // the child index as the item id. An unmatched ID gives nothing, and
                            // the break stops the search after the first match whether or not the
                            // roll succeeds.
                            for (int i = 0; i < ConfigPanel.Singleton.TowarsList.childCount; i++)
                            {
                                if (ConfigPanel.Singleton.TowarsList.GetChild(i).GetComponent<Tovar>()._ID == trSplit[1])
                                {
                                    if (UnityEngine.Random.Range(0, 100) < int.Parse(trSplit[4]))
                                    {
                                        T_Core.MySelf.Put_PickUp(pos, i, UnityEngine.Random.Range(int.Parse(trSplit[2]), int.Parse(trSplit[3])), false, GO_locat.transform);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((prefNum == 55) || (prefNum == 88) || (prefNum == 87))
                        {
                            ReconfigCreatures = coord[coordCount];
                            coordCount++;
                        }

                        bool OkkD = true;

                        if (OkkD == true)
                        {
                            // Code 53 swaps in NPC_night when DayProc is 6 or less or above 20;
                            // for example, DayProc 21 uses NPC_night, while 20 uses Prefabs[53].
                            if ((prefNum == 53) && ((NewGlobalMap.DayProc <= 6) || (NewGlobalMap.DayProc > 20)))
                            {
                                HHo = Instantiate(NPC_night, pos, _rote) as GameObject;
                            }
                            else
                            {
                                HHo = Instantiate(Prefabs[prefNum], pos, _rote) as GameObject;
                            }

                            HHo.transform.localScale = Scala;

                            if (INIT_AS_QUEST == true)
                            {
                                // Quest flagging covers codes 55, 87, 88 and 58 to 65. Code 87
                                // keeps its Ship component on the fourth child; the others need it
                                // on the root.
                                if ((prefNum == 55) || (prefNum == 88) || (prefNum == 87) || ((prefNum >= 58) && (prefNum <= 65)))
                                {
                                    if (prefNum == 87)
                                    {
                                        HHo.transform.GetChild(3).GetComponent<Ship>().IsQwest = true;
                                    }
                                    else
                                    {
                                        HHo.GetComponent<Ship>().IsQwest = true;
                                    }
                                }
                            }


                            // Code 53 objects are raised slightly and hidden, and their presence
                            // makes the spawn points get re-read below.
                            if (prefNum == 53)
                            {
                                HHo.transform.position += new Vector3(0, 0.007f, 0);
                                HHo.SetActive(false);
                                UP_Platform = true;
                            }
                            HHo.transform.parent = GO_locat.transform;
                            if ((prefNum == 100) || (prefNum == 101))
                            {
                                // Codes 100 and 101 carry a trailing ship ID token, read after the
                                // object is created and parented.
                                HHo.GetComponent<ShipSpoun>().ShipID = coord[coordCount];
                                coordCount++;
                            }
                        }
                    }
                }
            }

            // Re-reads the seven spawn records from token 0 and applies them unconditionally. A
            // location containing a code-53 object therefore sets the spawn points even when
            // SETPLAYERSPOUN is false.
            if (UP_Platform == true)
            {
                coordCount = 0;
                for (int NN = 0; NN < 7; NN++)
                {
                    Vector3 JU;
                    JU.x = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                    coordCount++;

                    JU.y = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                    coordCount++;

                    JU.z = float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on));
                    coordCount++;
                    coordCount++; // fantome_space 

                    PlayerSpoun[NN].rotation = Quaternion.Euler(0, float.Parse(coord[coordCount].Replace(H_Core.rep_it, H_Core.rep_on)), 0);
                    coordCount++;
                    coordCount++;

                    PlayerSpoun[NN].position = JU;
                    PlayerSpoun[NN].parent = GO_locat.transform;
                }
            }
        }

        // Rotation and position are applied after all children exist, so every spawned object and
        // spawn point moves with the holder.
        GO_locat.transform.rotation = Quaternion.Euler(0, LocRotation, 0);

        CoordOnMap.y = 0.0f;

        GO_locat.transform.position = CoordOnMap * NewGlobalMap.SCALE_COORD;
        // Detaching keeps each spawn point's world pose, leaving it already rotated and offset by
        // the holder's placement.
        for (int i = 0; i < 7; i++)
        {
            PlayerSpoun[i].parent = null;
        }

        T_Core.LocaLoad = false;
        return GO_locat;
    }
}
