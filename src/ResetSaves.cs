using UnityEngine;

public class ResetSaves : MonoBehaviour {

	/// <summary>
	/// Wipes every PlayerPrefs save and then quits; this is meant for a scene used only to reset.
	/// </summary>
	void Start () {
	  // Сброс всех сохранения игры
        PlayerPrefs.DeleteAll();

        Application.Quit();
    }
}
