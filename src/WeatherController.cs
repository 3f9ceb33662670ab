/*
 * Owns the scene's main directional light. It places the light on a sphere of radius 70 around the
 * camera's ground point and turns the shadows and the skybox with it. It also plays flickering
 * flashes that brighten the light, fog, skybox tint and ambient, then restores the Was_ base
 * colours. Static fields and methods let other code call FlashLight and SetLightPos without a
 * reference, but both depend on dirmain, which Awake looks up by name. LateUpdate also runs a
 * block of debug key bindings while H_Core.CHEATS is set.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour
{
    public static float WEA_PrecissinOffset = 1f;
    public static float WEA_FireTime = 6f;
    /// <summary>
    /// Set when the C key switches to the free camera. While it is true, the free camera's height
    /// and settings are forced every frame.
    /// </summary>
    bool CamFixY=false;
    public static WeatherController Singletoon;
    public static Light dirmain;
    public Material CurrentSkyBoxMaterial;
    public Material[] SkyBoxMaterialTextures;
    public static Color Was_LightGamma, Was_FogGamma, Was_ShadowsGamma;
    /// <summary>
    /// Flashlight is both the remaining flash time in seconds and its strength. FlashMicroTimer
    /// counts down to the next flicker.
    /// </summary>
    private static float Flashlight, FlashMicroTimer;
    private static Color FlashColorAddon;
    private static float FlashFadingAndRandomizing;
    /// <summary>
    /// Offset from the camera's ground point to the light, 70 units long. SetLightPos also reads it
    /// for shadows.
    /// </summary>
    public static Vector3 LightPos;
    private static Transform Camerapos;
    /// <summary>
    /// Light angles in radians: Z is the azimuth around Y and X is the elevation.
    /// </summary>
    public static float Light_RotZ = 0.5f, Light_RotX = 0.05f;
    //####################################################################
    public static void FlashLight(float PowerMin, float PowerMax)
    {
        // A new call replaces a flash already in progress. The random value also sets the
        // duration, so FlashLight(1, 2) lasts one to two seconds. Zeroing the micro timer forces a
        // new flicker on the next LateUpdate.
        Flashlight = UnityEngine.Random.Range(PowerMin, PowerMax);
        FlashMicroTimer = 0f;
    }
    //####################################################################
    public static void SetLightPos(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        // BokehDirt gets the azimuth converted to degrees and negated.
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * 57.29578f;

        Light_RotX = rotX_PI;

        float cosRX = Mathf.Cos(rotX_PI);

        // Shadow strength uses LightPos from before it is recomputed below, so it reflects the
        // previous angles; if LightPos is still zero the result is 0 and shadows are off. Hard
        // shadows need a y above about 3.37. For example, an elevation of 0.25 gives y = 70 × sin
        // 0.25 ≈ 17.3, which clamps to full strength.
        float ShadowForce = LightPos.y * 0.15f - 0.5f; ShadowForce = Mathf.Clamp01(ShadowForce);
        if (ShadowForce > 0.005f) dirmain.shadows = LightShadows.Hard;
        else dirmain.shadows = LightShadows.None;


        // Spherical position with azimuth rotZ, elevation rotX and radius 70. For example, (0, 0)
        // puts the light at (0, 0, 70).
        LightPos = new Vector3(-Mathf.Sin(rotZ_PI) * cosRX, Mathf.Sin(rotX_PI), Mathf.Cos(rotZ_PI) * cosRX) * 70f;

        // The light faces along -LightPos, back toward the point it circles.
        dirmain.transform.rotation = Quaternion.LookRotation(-LightPos);

        // Turns the first skybox child about Y by the negated azimuth plus 0.03 rad, in degrees,
        // and pins that child at height 0. This requires Events.Singletone to be set already.
        Events.Singletone.SkyBoxTranform.GetChild(0).transform.rotation = Quaternion.Euler(0f, (-Light_RotZ + 0.03f) / H_math.PI * 180f, 0f);
        //--------
        Vector3 POSITION = Events.Singletone.SkyBoxTranform.GetChild(0).transform.position;
        POSITION.y = 0f;
        Events.Singletone.SkyBoxTranform.GetChild(0).transform.position = POSITION;
    }
    //####################################################################
    void Awake()
    {
        Singletoon = this;
        //------------------------
        transform.position = Vector3.zero;

        // Needs an object named MainDirectionLight with a Light. SetLightPos dereferences dirmain,
        // so it must come after this lookup.
        dirmain = GameObject.Find("MainDirectionLight").GetComponent<Light>();

        SetLightPos(0.7f, 0.25f);
    }
    //####################################################################
    void LateUpdate()
    {
        // Only the camera's X and Z are followed, so the light's height stays at LightPos.y.
        Vector3 POSITION = H_camera.CurCamera.transform.position;
        POSITION.y = 0f;
        dirmain.transform.position = POSITION + LightPos;

        if (Flashlight > 0f)
        {
            Flashlight -= Time.deltaTime;
            // When the time runs out the base colours are restored directly, so the Was_ values
            // must hold the normal look before a flash starts.
            if (Flashlight <= 0f)
            {
                //Hide flashlight
                dirmain.color = Was_LightGamma;
                RenderSettings.fogColor = Was_FogGamma;
                CurrentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma);
                RenderSettings.ambientLight = Was_ShadowsGamma;
            }
            else
            {
                FlashMicroTimer -= Time.deltaTime;
                if (FlashMicroTimer < 0f)
                {
                    // Every 0.02 to 0.07 seconds a new strength is picked between 0.2 and 2.5
                    // times the remaining time, so the flash fades as it runs out. Values over 2
                    // are rerolled into 1.7 to 2. For example, with 0.8 s left the range is 0.16
                    // to 2.0.
                    FlashMicroTimer = UnityEngine.Random.Range(0.02f, 0.07f);
                    FlashFadingAndRandomizing = UnityEngine.Random.Range(Flashlight * 0.2f, Flashlight * 2.5f);
                    if (FlashFadingAndRandomizing > 2f) FlashFadingAndRandomizing = UnityEngine.Random.Range(1.7f, 2f);
                    // Red and green are slightly lower than blue, which gives a bluish white
                    // addon.
                    FlashColorAddon = new Color(FlashFadingAndRandomizing * 0.9f, FlashFadingAndRandomizing * 0.95f, FlashFadingAndRandomizing, 1f);
                }

                // The light gets the full addon, fog and skybox tint get a fifth, and ambient gets
                // 0.4. Each is added to the base rather than accumulated, so no drift builds up
                // between flickers.
                dirmain.color = Was_LightGamma + FlashColorAddon;
                RenderSettings.fogColor = Was_FogGamma + FlashColorAddon * 0.2f;
                CurrentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma + FlashColorAddon * 0.2f);
                RenderSettings.ambientLight = Was_ShadowsGamma + FlashColorAddon * 0.4f;
            }
        }

        if (H_Core.CHEATS)
        {
            // Keys are ignored while the main list or the chat input is open, so typing does not
            // fire them.
            if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf )
            {

                if (Input.GetKeyDown(KeyCode.K))
                {
                    // Damages every object tagged Ship except the player's own, and each one must
                    // carry a Ship component.
                    foreach (GameObject S in GameObject.FindGameObjectsWithTag("Ship"))
                    {
                        Ship SS = S.GetComponent<Ship>();
                        if (!SS.is_Me)
                        {
                            SS.DamageShip(100, 250, 140, 0, true, true);
                        }
                    }
                }

                if (Input.GetKeyDown(KeyCode.T))
                {
                    // Sets the global map's DayProc to 23.05.
                    NewGlobalMap.DayProc = 23.05f;
                }


                if (Input.GetKey(KeyCode.F))
                {
                    if (Input.GetKeyDown(KeyCode.Alpha1))
                    {
                        // Holding F and pressing 1 calls ChangeFrac2Player with -200, and pressing
                        // 2 calls it with +200, for fractions 0 and 2 to 8; fraction 1 is skipped.
                        Fractions.ChangeFrac2Player(0, -200);
                        Fractions.ChangeFrac2Player(2, -200);
                        Fractions.ChangeFrac2Player(3, -200);
                        Fractions.ChangeFrac2Player(4, -200);
                        Fractions.ChangeFrac2Player(5, -200);
                        Fractions.ChangeFrac2Player(6, -200);
                        Fractions.ChangeFrac2Player(7, -200);
                        Fractions.ChangeFrac2Player(8, -200);
                    }
                    if (Input.GetKeyDown(KeyCode.Alpha2))
                    {
                        Fractions.ChangeFrac2Player(0, 200);
                        Fractions.ChangeFrac2Player(2, 200);
                        Fractions.ChangeFrac2Player(3, 200);
                        Fractions.ChangeFrac2Player(4, 200);
                        Fractions.ChangeFrac2Player(5, 200);
                        Fractions.ChangeFrac2Player(6, 200);
                        Fractions.ChangeFrac2Player(7, 200);
                        Fractions.ChangeFrac2Player(8, 200);
                    }
                }

                if (Input.GetKeyDown(KeyCode.H))
                {
                    // Calls HEAL_SHIP four times per press.
                    T_Core.HEAL_SHIP(false);
                    T_Core.HEAL_SHIP(false);
                    T_Core.HEAL_SHIP(false);
                    T_Core.HEAL_SHIP(false);
                }

                if (Input.GetKeyDown(KeyCode.V))
                {
                    // Toggles the additional UI and makes the notifications and skybox renderer
                    // children 17 to 20 follow its new state. Both ship telegraphs and their six
                    // children are hidden either way.
                    NEW_UI_aditional.singletne.gameObject.SetActive(!NEW_UI_aditional.singletne.gameObject.activeSelf);
                    for (int I = 0; I < H_Notify.singletone.Notify.Length; I++)
                        H_Notify.singletone.Notify[I].gameObject.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);


                    SkyBoxAlign.MyRneder.transform.GetChild(1).GetChild(17).gameObject.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
                    SkyBoxAlign.MyRneder.transform.GetChild(1).GetChild(18).gameObject.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
                    SkyBoxAlign.MyRneder.transform.GetChild(1).GetChild(19).gameObject.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);
                    SkyBoxAlign.MyRneder.transform.GetChild(1).GetChild(20).gameObject.SetActive(NEW_UI_aditional.singletne.gameObject.activeSelf);

                    //---------------
                    T_Core.MyShip.Telegraph_LEFT.gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.GetComponent<MeshRenderer>().enabled = false;
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(0).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(1).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(2).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(3).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(4).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_LEFT.transform.GetChild(5).gameObject.SetActive(false);

                    T_Core.MyShip.Telegraph_RIGHT.gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.GetComponent<MeshRenderer>().enabled = false;
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(0).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(1).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(2).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(3).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(4).gameObject.SetActive(false);
                    T_Core.MyShip.Telegraph_RIGHT.transform.GetChild(5).gameObject.SetActive(false);
                }

                if (Input.GetKeyDown(KeyCode.B))
                {
                    if (NEW_UI_aditional.singletne.gameObject.activeSelf)
                    {
                        // Calls SetSlowMo(1) while the additional UI is shown and 0.5 while it is
                        // hidden, so the result depends on the V toggle.
                        H_Core.SetSlowMo(1f);
                    }
                    else
                    {
                        H_Core.SetSlowMo(0.5f);
                    }
                }

                if (Input.GetKeyDown(KeyCode.C))
                {
                    // Switches to FreeCamera, centred on the player's ship, only from the main
                    // camera and outside the map. Any other state returns to H_Camera_Main.
                    if (Auto_camera.singletone.MainCamera.enabled && !NewGlobalMap.MapShowed)
                    {
                        CamFixY = true;
                        H_camera.ChangeCamera("FreeCamera");
                        H_camera.CurCamera.PaningX = T_Core.MyShip.transform.position.x;
                        H_camera.CurCamera.PaningZ = T_Core.MyShip.transform.position.z;
                    }
                    else
                    {
                        H_camera.ChangeCamera("H_Camera_Main");
                        CamFixY = false;
                    }
                }
                //-------------
                if (CamFixY)
                {
                    // Reapplied every frame while CamFixY holds: smooth panning at height 0.32,
                    // first person off, then Set3Dsettings.
                    H_camera.CurCamera.Smooth_Camera_Paning = true;
                    H_camera.CurCamera.PaningY = 0.32f;
                    Auto_camera.FirstPerson = false;

                    H_camera.CurCamera.Set3Dsettings();
                }
                //-------------
                if (Input.GetKeyDown(KeyCode.P))
                {
                    // Calls ChangePiastr with 1000.
                    ConfigPanel.ChangePiastr(1000);
                }

                if (Input.GetKeyDown(KeyCode.L))
                {
                    // Damages the player's own ship.
                    T_Core.MyShip.DamageShip(25, 250, 250, 0, true, false);
                }
            }
        }

    }
    //####################################################################
}
