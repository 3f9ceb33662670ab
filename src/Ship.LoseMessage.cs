/*
 * Clears the open world, then shows the "loser_text" message with an "ok" button.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour
{
    private static void ShowLoseMessage()
    {
        NewGlobalMap.singletone.ClearOpenWorld();
        H_Message.ShowMessage("loser_text", "ok", null);
    }
}
