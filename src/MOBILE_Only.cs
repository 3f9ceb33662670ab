/*
 * Destroys its GameObject, with any children, immediately when it awakes.
 */
using UnityEngine;

public class MOBILE_Only : MonoBehaviour
{
    void Awake()
    {
        DestroyImmediate(this.gameObject);
    }
}
