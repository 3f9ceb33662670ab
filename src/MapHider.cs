/*
 * Fades a map fog sprite as a point nears it. After Awake sets it opaque, its alpha is only ever
 * lowered, and the object deactivates when alpha reaches zero.
 */
using UnityEngine;

public class MapHider : MonoBehaviour
{
    private SpriteRenderer MyRend;
    void Awake()
    {
        MyRend = GetComponent<SpriteRenderer>();
        MyRend.color = new Color(0.882f, 0.862f, 0.862f, 1.0f);
    }

    public void ManualUpdate(Vector3 coordCheck)
    {
        // The target alpha is clamp01(2.5·d − 0.5): d 0.2 gives 0 and d 0.4 gives 0.5. Each call
        // drops alpha by 0.3, never below the target.
        float dist = 1.5f -  H_math.FindDistance3D(coordCheck, transform.position) * 2.5f;
        dist = Mathf.Clamp01(1.0f - dist);
        float transp = MyRend.color.a;

        if (transp > dist)
        {
            transp -= 0.3f;
            if (transp <= 0.0f)
            {
                transp = 0.0f;
                this.gameObject.SetActive(false);
            }
            if (transp <= dist)
            {
                transp = dist;
            }

            MyRend.color = new Color(0.882f, 0.862f, 0.862f, transp);
        }

    }
    void Update()
    {
        // The target is clamp01(1 − 0.8·(0.8 − d)) from the map ship, giving 0.36 at d 0.
        float dist = 0.8f - H_math.FindDistance3D(NewGlobalMap.singletone.ShipPoint.transform.position, transform.position);
        dist = Mathf.Clamp01(1.0f - dist * 0.8f);
        float transp = MyRend.color.a;
        if (transp > dist)
        {
            MyRend.color = new Color(0.882f, 0.862f, 0.862f, dist);
        }
        if (dist == 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
