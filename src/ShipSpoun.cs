/*
 * Plain data component holding a ship ID and two flags, with no behaviour.
 */
using UnityEngine;

public class ShipSpoun : MonoBehaviour {

	public string ShipID;
	public bool Allay;
	public bool AlreadySpouned;

}
