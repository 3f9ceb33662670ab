/*
 * Runs the main menu. Opening the menu pauses the game and frees the cursor, and resuming puts the
 * cursor mode back. Play loads two saved values, then asks the global map to show itself, handing
 * it a callback that places the ship and switches the interface to gameplay. On start, a short
 * saved profile string shows the profile panel instead of the menu. Otherwise a skip flag can
 * start play at once.
 */
using UnityEngine;

public class H_Menu : MonoBehaviour
{
    public static H_Menu singletone;
    public GameObject Menu;
    public GameObject Profile;

    public GameObject Play_btn;
    public GameObject Resume_btn;

    public void MM_CallMenu()
    {
        // Nothing happens while the game is already paused, so a second call neither reopens the
        // menu nor changes the cursor again.
        if (!H_Core.Pause)
        {
            // The cursor only needs releasing when the camera holds it locked for mouse rotation;
            // the settings toggle then picks confined or free.
            if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor)
            {
                if (H_Settings.singletone.LockCursorInWindow.isOn)
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.Confined;
                }
                else
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.None;
                }
                H_input.Show_Cursor();
            }
            Menu.SetActive(true);
            MM_ResumeOrPause(true);
        }
    }

    public void MM_Play(bool FAST)
    {
        H_Core.LOAD_int("G95nhd4", ref ConfigPanel.__ArtefMagicCUR, 0);
        H_Core.LOAD_string("tninLAST", ref AdvCnfg.LastVisitedTown, "-");
        // This lambda is passed to ShowMap rather than run here. It writes the rotation 122 both
        // to the transform and to Ship_RotationCurr360 so the two agree.
        H_Core.H_delegate vf = () =>
        {
            T_Core.MyShip.transform.position = NewGlobalMap.singletone.ShipPoint.position * NewGlobalMap.SCALE_COORD;
            Play_btn.SetActive(false);
            H_Core.Main_Gameplay = true;
            H_InterfacePresetup.singletone.StarterUserUI.SetActive(true);
            H_InterfacePresetup.singletone.All_Tutorial_Block.SetActive(true);
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, 122, 0);
            T_Core.MyShip.Ship_RotationCurr360 = 122;
            Destroy(GameObject.Find("_MainMenuBG"));
        };

        NewGlobalMap.singletone.ShowMap(true, vf, false);
    }

    public void MM_ResumeOrPause(bool set)
    {
        bool dobreak = false;
        // A ship whose MultiplayerName is longer than one character makes dobreak true. The game
        // is then never paused and cloth components are left as they are.
        for (int j = 0; j < Ship.ShipsArray.Length; j++)
        {
            if (Ship.ShipsArray[j].GetComponent<Ship>().MultiplayerName.Length > 1)
            {
                dobreak = true;
            }
        }
        if (dobreak)
        {
            H_Core.Pause = false;
        }
        else
        {
            H_Core.Pause = set;
            // Cloth components are disabled while paused and enabled again on resume.
            for (int i = 0; i < FindObjectsOfType(typeof(Cloth)).Length; i++)
            {
                Cloth c = (Cloth)FindObjectsOfType(typeof(Cloth))[i];
                c.enabled = !set;
            }
        }

        // On resume the cursor is locked and hidden when the camera rotates by mouse. Otherwise
        // the settings toggle picks confined or free.
        if (!set)//unpause
        {
            if (H_camera.CurCamera.Rot_By_MouseMove_lock_cursor)
            {
                H_input.Hide_Cursor();
                UnityEngine.Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                if (H_Settings.singletone.LockCursorInWindow.isOn)
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.Confined;
                }
                else
                {
                    UnityEngine.Cursor.lockState = CursorLockMode.None;
                }
            }
        }
    }

    public void MM_Exit()
    {
        Application.Quit();
    }


    void Awake()
    {
        singletone = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        string tmp = string.Empty;
        H_Core.LOAD_string("Pj6ngH", ref tmp, "");
        // A saved string shorter than 3 characters, including the empty default, sends the player
        // to the profile panel.
        if (tmp.Length < 3)
        {
            Menu.SetActive(false);
            Profile.SetActive(true);
        } else
        {
            if (H_Core.SKIP_MAIN_MENU)
            {
                // Resume_btn takes the place of Play_btn because play has already begun.
                MM_Play(true);
                Menu.SetActive(false);
                Play_btn.SetActive(false);
                Resume_btn.SetActive(true);
            }
        }
    }
}
