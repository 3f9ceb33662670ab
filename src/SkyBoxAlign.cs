/*
 * In LateUpdate, after every Update has run, keeps the skybox mesh 0.07 below the current camera.
 */
using UnityEngine;

public class SkyBoxAlign : MonoBehaviour {
    public static MeshRenderer MyRneder;
    void Awake()
    {
        MyRneder = GetComponent<MeshRenderer>();
    }
    void LateUpdate()
    {
        transform.position = H_camera.CurCamera.transform.position - Vector3.up * 0.07f;
    }
}
