/*
 * Lets the Escape key press this object's Button: on each key-down it invokes onClick, unless an
 * object in CheckItOver has activeSelf set or the button isn't interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class Escape_key : MonoBehaviour
{
    public GameObject[] CheckItOver;
    Button it;

    void Awake()
    {
        it = GetComponent<Button>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool acting = true;
            if (CheckItOver.Length > 0)
                for (int i = 0; i < CheckItOver.Length;i++ )
                    if (CheckItOver[i].activeSelf)
                    {
                        acting = false;
                        break;
                    }
            if ((acting) && (it.interactable))
                it.onClick.Invoke();
        }
    }
}
