/*
 * Sizes a UI canvas and its two orthographic UI cameras from the screen size and a stored UI
 * scale. The canvas is 1000 - UI_size units wide, and its height follows the screen aspect. In
 * stereo 3D mode it splits the layout between the two cameras and picks the canvas camera from the
 * mouse position. The cached screen size is static, so layout is recomputed only when width or
 * height change, or after CallFixedUpdate clears the cache.
 */
using UnityEngine;

public class H_UI_Resizer : MonoBehaviour
{
    public Camera CameraUI;
    public Camera CameraUI_3D;

    /// <summary>
    /// Static handle set in Awake, through which FixedUpdate places both UI cameras.
    /// </summary>
    public static H_UI_Resizer singletone;
    public static int wasSizeX, wasSizeY;
    public static int UI_size;
    void Awake()
    {
        singletone = this;
        // Loads the stored "set_uis" value into UI_size, passing -100 as the third argument.
        H_Core.LOAD_int("set_uis",ref UI_size , -100);
    }

    /// <summary>
    /// Zeroing the cached size makes the next change check pass, so the layout is rebuilt now. This
    /// is needed after UI_size or the split mode changes, since those do not change the screen
    /// size.
    /// </summary>
    public void CallFixedUpdate() {
        wasSizeX = 0;
        wasSizeY = 0;
        FixedUpdate();
    }

    public static bool DefaultCamAction = true;
    /// <summary>
    /// In stereo mode the canvas camera follows the half of the screen the raw mouse is in: above y
    /// 0.5 or right of x 0.5 uses CameraUI, and the other half uses CameraUI_3D. The flag keeps the
    /// camera from being reassigned every frame.
    /// </summary>
    void Update() {
        if (H_camera.Stereo3D) {
            if (H_camera.Stereo3D_splitVertical) {
                if (!DefaultCamAction && H_input.MMcoordRAW.y > 0.5f) {
                    DefaultCamAction = true;
                    GetComponent<Canvas>().worldCamera = CameraUI;
                }
                if (DefaultCamAction && H_input.MMcoordRAW.y <= 0.5f) {
                    DefaultCamAction = false;
                    GetComponent<Canvas>().worldCamera = CameraUI_3D;
                }

            } else {
                if (!DefaultCamAction && H_input.MMcoordRAW.x > 0.5f) {
                    DefaultCamAction = true;
                    GetComponent<Canvas>().worldCamera = CameraUI;
                }
                if (DefaultCamAction && H_input.MMcoordRAW.x <= 0.5f) {
                    DefaultCamAction = false;
                    GetComponent<Canvas>().worldCamera = CameraUI_3D;
                }
            }

        } else {
            if (!DefaultCamAction) {
                DefaultCamAction = true;
                GetComponent<Canvas>().worldCamera = CameraUI;
            }
        }
    }

    void FixedUpdate()
    {
        if (H_camera.Stereo3D)
        {
            if (Screen.width != wasSizeX || Screen.height != wasSizeY)
            {
                
                    wasSizeX = Screen.width;
                    wasSizeY = Screen.height;
                
                if (H_camera.Stereo3D_splitVertical) {
                    // Example: UI_size -100 on 1920x1080 gives UISS 1100 and ns_h 618 with integer
                    // maths. That makes an orthographic size of 309 and puts the cameras at y -154
                    // and +154, each looking at its own half.
                    int UISS = 1000 - UI_size;
                    int ns_h = UISS * Screen.height / Screen.width;

                    gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, UISS);
                    gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ns_h);

                    CameraUI_3D.orthographicSize = CameraUI.orthographicSize = ns_h / 2;
                    singletone.CameraUI.transform.position = new Vector3(0, -ns_h / 4, -100);
                    singletone.CameraUI_3D.transform.position = new Vector3(0, ns_h / 4, -100);
                    // The first eye is reset on the full screen to get the full-screen aspect,
                    // then shrunk to the top half. Both eyes keep that aspect rather than one
                    // worked out for the half-height viewport.
                    H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
                    H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().ResetAspect();
                    H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().aspect = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().aspect;
                    H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().rect = new Rect(0, 0.5f, 1, 0.5f);
                    H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().aspect = H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().aspect;

                } else {
                    int UISS = 1000 - UI_size;
                    int ns_h = UISS * Screen.height / Screen.width;
                    // In side-by-side mode the canvas is 0.7 UISS wide and 1.4 ns_h tall, with the
                    // cameras 0.35 UISS left and right. UISS / 2 is integer division taken before
                    // the 0.7.
                    gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, UISS * 0.7f);
                    gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ns_h * 2 * 0.7f);

                    CameraUI_3D.orthographicSize = CameraUI.orthographicSize = ns_h * 0.7f;
                    singletone.CameraUI.transform.position = new Vector3(-UISS / 2 * 0.7f, 0, -100);
                    singletone.CameraUI_3D.transform.position = new Vector3(UISS / 2 * 0.7f, 0, -100);
                }
            }

        } else {
            if (Screen.width != wasSizeX || Screen.height != wasSizeY) {
                wasSizeX = Screen.width;
                wasSizeY = Screen.height;
                // Without stereo, only CameraUI is placed, centred on the canvas.
                int UISS = 1000 - UI_size;
                int ns_h = UISS * Screen.height / Screen.width;
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, UISS);
                gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ns_h);

                CameraUI_3D.orthographicSize = CameraUI.orthographicSize = ns_h / 2;
                singletone.CameraUI.transform.position = new Vector3(0, 0, -100);
            }
        }
    }
}
