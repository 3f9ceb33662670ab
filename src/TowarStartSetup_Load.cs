/*
 * Reads the starting inventory from the StartInventorySetup text, which is a file under
 * BalancingDevMode in DEV_MODE and a resource otherwise. It fills the parallel StartType and
 * StartCount arrays. Only "byID" entries and the "<Конец_файла>" stop token are recognised, and
 * each ID is resolved to its child index under TovarList. The component publishes itself through
 * the static singletone field before parsing, then deactivates its object.
 */
using UnityEngine;
using System.IO;

public class TowarStartSetup_Load : MonoBehaviour
{
	public Transform TovarList;
	public static TowarStartSetup_Load singletone;
	private TextAsset		asset;
	private string			alltext;
	/// <summary>
	/// StartType[i] is a TovarList child index and StartCount[i] is its amount; the two arrays
	/// always have equal length.
	/// </summary>
	public int[] StartType;
	public int[] StartCount;
	// Use this for initialization
    void Start()
    {
		singletone = this;
		Loot cur = null;
        int totalLootCount = 0;

        #region Parce_Balancing
        if (H_Core.DEV_MODE)
        {
            alltext = File.ReadAllText("BalancingDevMode/StartInventorySetup.txt");
            if (alltext == null)
            {
                Debug.Log("no such balancing file");
            }
        }
        else
        {
            asset = Resources.Load("StartInventorySetup") as TextAsset;
            if (asset == null)
            {
                Debug.Log("no such file");
            }
        }

        if (alltext != null || asset != null)
        {
			string curkey = string.Empty;
            string[] word;
            // Only space, tab and LF separate tokens here. A CR is not a separator and stays part
            // of the token before it, both when it is compared to an ID and when it is parsed.
            if (H_Core.DEV_MODE) word = alltext.Split(new char[] { ' ', '\t', '\n' }); else word = asset.text.Split(new char[] { ' ', '\t', '\n' });
            int tmpLen=-1;

            bool finalExit = false;
            for (int N = 0; N < word.Length; N++)
            {
                switch (word[N])
                {
                    case "byID":
                        int tmpLenIndx = -1;
                        for (int M = 0; M < TovarList.childCount; M++)
                            if (TovarList.GetChild(M).GetComponent<Tovar>()._ID == word[N + 1])
                            {
                                tmpLenIndx = M;
                                break;
                            }
                        if (tmpLenIndx != -1)
                        {
                            // Both arrays grow together so the pairs stay matched. For example,
                            // "byID X 5" with X at child 3 appends 3 to StartType and 5 to
                            // StartCount.
                            tmpLen = StartType.Length + 1;
                            System.Array.Resize(ref StartType, tmpLen);
							System.Array.Resize(ref StartCount, tmpLen);
                            StartType[tmpLen - 1] = tmpLenIndx;
							StartCount[tmpLen - 1] = int.Parse(word[N + 2]);
                        }
                        else
                            if (H_Core.DEV_MODE) Debug.Log("StartItems\nID of towar not found\n" + word[N + 1]);
                        break;
                    case "<Конец_файла>":
                        finalExit = true;
                        break;
                }
                if (finalExit) break;
            }//end for each word
        }
        #endregion
        // Deactivates the loader once parsing ends; the filled arrays stay available through
        // singletone.
        gameObject.SetActive(false);
    }
}
