/*
 * Builds loot tables at startup from a whitespace-separated text source. In DEV_MODE the source is
 * BalancingDevMode/LootLists.txt on disk; otherwise it is the LootLists resource. Start walks the
 * tokens once. Each "<Добавить>" instantiates prefLoot as a child of this object and makes its
 * Loot component current, and later tokens append entries to that Loot's four parallel arrays.
 * Item IDs are resolved to child positions under TovarList, so that list must already hold its
 * Tovar children when Start runs.
 */
using UnityEngine;
using System.IO;

public class TowarLootLoad : MonoBehaviour
{
    public GameObject prefLoot;
    public Transform TovarList;
    private TextAsset asset;
    private string alltext;
    // Use this for initialization
    void Start()
    {
        // Loot that the entry tokens below write into; each "<Добавить>" token replaces it.
        Loot cur = null;
        int totalLootCount = 0;

        #region Parce_Balancing
        if (H_Core.DEV_MODE)
        {
            alltext = File.ReadAllText("BalancingDevMode/LootLists.txt");
            if (alltext == null)
            {
                Debug.Log("no such balancing file");
            }
        }
        else
        {
            asset = Resources.Load("LootLists") as TextAsset;
            if (asset == null)
            {
                Debug.Log("no such file");
            }
        }

        if (alltext != null || asset != null)
        {
            string[] word;
            // Each of space, tab, LF and CR splits on its own, so consecutive separators (a CRLF,
            // say) leave empty strings. These match no case and are passed over.
            if (H_Core.DEV_MODE) word = alltext.Split(new char[] { ' ', '\t', '\n', '\r' }); else word = asset.text.Split(new char[] { ' ', '\t', '\n', '\r' });
            int tmpLen;

            bool finalExit = false;
            // Arguments are read ahead as word[N + 1] and so on, but N is not advanced past them.
            // Numbers are therefore also visited as tokens; they only have an effect if they equal
            // a keyword.
            for (int N = 0; N < word.Length; N++)
            {
                switch (word[N])
                {
                    case "<Добавить>":
                        GameObject Obj = Instantiate(prefLoot) as GameObject;
                        // Names run Loot0, Loot1, and so on in file order, because the counter is
                        // read before it is incremented.
                        Obj.name = "Loot" + totalLootCount;
                        Obj.transform.parent = transform;
                        totalLootCount++;
                        cur = Obj.GetComponent<Loot>();
                        break;
                    case "ID": cur.ID = word[N + 1]; break;
                    case "Сундук_Пиастры":
                        // Every entry grows all four arrays by one, so index i describes a single
                        // entry across TowarIndex, TowarMin, TowarMax and TowarChance. For
                        // example, a Loot holding 2 entries gets its third at index 2 (tmpLen 3).
                        // This assumes the prefab starts with the four arrays allocated and of
                        // equal length.
                        tmpLen = cur.TowarIndex.Length + 1;
                        System.Array.Resize(ref cur.TowarIndex, tmpLen);
                        System.Array.Resize(ref cur.TowarMin, tmpLen);
                        System.Array.Resize(ref cur.TowarMax, tmpLen);
                        System.Array.Resize(ref cur.TowarChance, tmpLen);
                        // -1 is stored instead of a TovarList position to mark a "Сундук_Пиастры"
                        // entry. The next three tokens are min, max and chance, and int.Parse
                        // throws on non-numeric text.
                        cur.TowarIndex[tmpLen - 1] = -1;
                        cur.TowarMin[tmpLen - 1] = int.Parse(word[N + 1]);
                        cur.TowarMax[tmpLen - 1] = int.Parse(word[N + 2]);
                        cur.TowarChance[tmpLen - 1] = int.Parse(word[N + 3]);
                        break;
                    case "Сундук_Золото":
                        tmpLen = cur.TowarIndex.Length + 1;
                        System.Array.Resize(ref cur.TowarIndex, tmpLen);
                        System.Array.Resize(ref cur.TowarMin, tmpLen);
                        System.Array.Resize(ref cur.TowarMax, tmpLen);
                        System.Array.Resize(ref cur.TowarChance, tmpLen);
                        // -2 marks a "Сундук_Золото" entry; the layout is otherwise the same as
                        // the entry above.
                        cur.TowarIndex[tmpLen - 1] = -2;
                        cur.TowarMin[tmpLen - 1] = int.Parse(word[N + 1]);
                        cur.TowarMax[tmpLen - 1] = int.Parse(word[N + 2]);
                        cur.TowarChance[tmpLen - 1] = int.Parse(word[N + 3]);
                        break;
                    case "byID":
                        // Finds the first TovarList child whose Tovar _ID equals the next token.
                        // Its child index becomes the stored item index, so reordering TovarList
                        // children changes which item an entry refers to.
                        int tmpLenIndx = -1;
                        for (int M = 0; M < TovarList.childCount; M++)
                            if (TovarList.GetChild(M).GetComponent<Tovar>()._ID == word[N + 1])
                            {
                                tmpLenIndx = M;
                                break;
                            }
                        // An unknown ID adds nothing, so the arrays stay aligned. The miss is
                        // logged only in DEV_MODE.
                        if (tmpLenIndx != -1)
                        {
                            tmpLen = cur.TowarIndex.Length + 1;
                            System.Array.Resize(ref cur.TowarIndex, tmpLen);
                            System.Array.Resize(ref cur.TowarMin, tmpLen);
                            System.Array.Resize(ref cur.TowarMax, tmpLen);
                            System.Array.Resize(ref cur.TowarChance, tmpLen);
                            cur.TowarIndex[tmpLen - 1] = tmpLenIndx;
                            // byID takes one more argument than the chest tokens, so min, max and
                            // chance sit at offsets 2 to 4.
                            cur.TowarMin[tmpLen - 1] = int.Parse(word[N + 2]);
                            cur.TowarMax[tmpLen - 1] = int.Parse(word[N + 3]);
                            cur.TowarChance[tmpLen - 1] = int.Parse(word[N + 4]);
                        }
                        else
                            if (H_Core.DEV_MODE) Debug.Log("LootList\nID of towar not found\n" + word[N + 1]);
                        break;
                    case "<Конец_файла>":
                        finalExit = true;
                        break;
                }
                if (finalExit) break;
            }//end for each word
        }
        #endregion
        // The loader hides itself after the single pass. The Loot objects it created are its
        // children, so they become inactive in the hierarchy too.
        gameObject.SetActive(false);
    }
}
