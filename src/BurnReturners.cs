/*
 * Every 0.3 s of fixed-step time, calls DamageShip on each ship closer than √20 (about 4.47 units)
 * whose FracIndex is 1, 101 or 201.
 */
using UnityEngine;

public class BurnReturners : MonoBehaviour
{

	float fracDmg=0;

	void Start()
	{

	}
	void FixedUpdate()
	{
		fracDmg+=Time.fixedDeltaTime;
		if (fracDmg>0.3f)
		{
			fracDmg=0f;


		
			foreach (GameObject go in Ship.ShipsArray)
			{
				if ((go.transform.position - transform.position).sqrMagnitude<20)
				{
					int fi = go.GetComponent<Ship>().FracIndex;

					if (fi==1 || fi==101 || fi==201)
					{
					go.GetComponent<Ship>().DamageShip(20,12,9,3,false,false);
					}
				}
			}
		}
	}

}
