/*
 * Starts the day ambience when NewGlobalMap.DayProc is from 7 up to but not including 18,
 * otherwise the night one, then removes this component.
 */
using UnityEngine;

public class IslandNature : MonoBehaviour
{
    public AudioSource Day;
    public AudioSource Night;

    void Start()
    {
        if (NewGlobalMap.DayProc >= 7.0f && NewGlobalMap.DayProc < 18.0f)
        {
            Day.Play();
            Night.Stop();
        }
        else
        {
            Night.Play();
            Day.Stop();
        }
        Destroy(this);
    }
}
