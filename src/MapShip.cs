/*
 * Keeps a ship marker on the map in step with snapshots written into its public fields. It
 * recolours the sprite when Fraction changes, and while OSM_SyncTime is at least 0 it blends
 * position and rotation from the previous snapshot to the new one. Once H_math.Fade brings
 * OSM_SyncTime to -2.8 or below, the marker destroys itself, and Ship rebuilds its map list.
 */
using UnityEngine;

public class MapShip : MonoBehaviour {

    public int UniquieID;

    public int WasFraction;
    public int Fraction;

    public bool OwnerOnMap;

    public Vector3 OSM_PrevMustBeHere;
    public float OSM_PrevMustBeRotation;

    public Vector3 OSM_MustBeHere;
    public float OSM_MustBeRotation;
    public float OSM_SyncTime;

    void Start() {
	}

    void OnDestroy() {
        Ship.RecalcMapShipList();
    }

    void Update () {
        // WasFraction starts at 0, so a marker whose Fraction is 0 keeps the sprite's own colour.
        if(WasFraction!=Fraction){
            WasFraction = Fraction;
            if(Fraction < 100){
                GetComponent<SpriteRenderer>().color = new Color32(0, 86, 255, 255);
            }else{
                GetComponent<SpriteRenderer>().color = new Color32(255, 58, 0, 255);
            }

        }

        if(OSM_SyncTime >= 0) {
            // ROT
            if(OSM_PrevMustBeRotation != OSM_MustBeRotation) {
                // The blend factor is 1 - 2 × OSM_SyncTime, so 0.5 gives the previous angle and 0
                // the new one. LerpAngle takes the short way round, so 350 to 10 passes through 0.
                float rotanglev = Mathf.LerpAngle(OSM_PrevMustBeRotation, OSM_MustBeRotation, 1-(OSM_SyncTime*2));
                transform.localRotation = Quaternion.Euler(0, 0, rotanglev);
            }


            // POS
            if(OSM_MustBeHere != OSM_PrevMustBeHere) {
                // A jump over 0.2 units snaps straight to the new position instead of gliding.
                if((OSM_PrevMustBeHere - OSM_MustBeHere).magnitude > 0.2f) {
                    OSM_PrevMustBeHere = OSM_MustBeHere;
                }
                Vector3 newpos = OSM_PrevMustBeHere + ((OSM_MustBeHere - OSM_PrevMustBeHere) * (1-(OSM_SyncTime*2)));
                transform.position = newpos;
            }
        }

        H_math.Fade(ref OSM_SyncTime, -3, .5f);
        if(OSM_SyncTime <= -2.8f) {
            Destroy(gameObject);
        }
    }
}
