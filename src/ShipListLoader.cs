/*
 * Builds ship configuration objects from a whitespace-separated text file at startup. In
 * H_Core.DEV_MODE, Start reads the text from the BalancingDevMode folder on disk; otherwise it
 * reads a Resources TextAsset. It splits the text into tokens and walks them once. "<Добавить>"
 * instantiates prefShip, "<Копировать_предыдущий>" clones the current object, and every other
 * recognised keyword writes the following token or tokens into the current ShipParams. Items are
 * matched by ID against the children of TovarList and T_Core.MySelf.LootTable, so those must
 * already be filled when Start runs.
 */
using UnityEngine;
using System.IO;
using System;

public class ShipListLoader : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the reference exists before Start does any parsing.
    /// </summary>
    public static ShipListLoader SingletoneEnemy;
    public GameObject prefShip;
    public Transform TovarList;
    public string Filename;
    private TextAsset asset;
    private string alltext;
    void Awake()
    {
        SingletoneEnemy = this;
    }
    void Start()
    {
        // Stays null until the first "<Добавить>"; a field keyword before that dereferences null
        // and throws.
        ShipParams CurObj = null;
        int counter = 0;
        if (H_Core.DEV_MODE)
        {
            // The path is relative to the process working directory. ".txt" is added here but not
            // for Resources.Load, which takes names without an extension.
            alltext = System.IO.File.ReadAllText("BalancingDevMode/" + Filename + ".txt");
            if (alltext == null)
            {
                Debug.Log("no such balancing file");
            }
        }
        else
        {
            asset = Resources.Load(Filename) as TextAsset;
            if (asset == null)
            {
                Debug.Log("no such file");
            }
        }
        // Only the source chosen by DEV_MODE is loaded, so parsing runs when that source produced
        // text.
        if (alltext != null || asset != null)
        {
            string[] strings;
            if (H_Core.DEV_MODE)
            {
                // Tokens are whole words, so values cannot contain spaces. Repeated separators
                // give empty tokens, which match no case. '\r' is also a separator, so CRLF line
                // ends leave no trailing character on a token.
                strings = alltext.Split(new char[] { ' ', '\t', '\n', '\r' });
            }
            else
            {
                strings = asset.text.Split(new char[] { ' ', '\t', '\n', '\r' });
            }
            // curArtefactNum is the next free artefact slot of the current ship. ColNum and
            // counter both count created objects: ColNum feeds MyArrayNumber and counter feeds the
            // name.
            int curArtefactNum = 0;
            bool endThis = false;
            int ColNum=0;

            // Values are read by peeking at strings[i+1], and the loop then visits the value token
            // too, which does nothing unless it equals a keyword. A key and its value must be
            // separated by one separator, since an extra one makes the peeked token empty and
            // Int32.Parse throws.
            for (int i = 0; i < strings.Length; i++)
            {
                switch (strings[i])
                {
                    case "<Добавить>":
                        curArtefactNum = 0;
                        // A new entry starts from the prefab's field values, so any field the file
                        // omits keeps them.
                        GameObject OneObj = (GameObject)Instantiate(prefShip);
                        OneObj.name =  "ShipConf" + counter;
                        OneObj.transform.parent = this.transform;
                        counter++;
                        CurObj = OneObj.GetComponent<ShipParams>();
                        ColNum++;
                        // Numbers count down from -1 in file order, shared with copies; the third
                        // entry or copy gets -3.
                        CurObj.MyArrayNumber = -ColNum;
                        // Reset here only; the copy branch leaves it alone, so a copy inherits its
                        // source's value.
                        CurObj._PrecissionOnUs = 100;
                        break;
                    case "ID":
                        CurObj.ID = strings[i + 1];
                        break;
                    case "Название":
                        CurObj.NameLang = strings[i + 1];
                        break;
                    case "Корпус":
                        // The file counts hulls from 1, so "Корпус 3" stores CaseIndex 2.
                        CurObj.CaseIndex = Int32.Parse(strings[i + 1])-1;
                        break;
                    case "Декор_корпуса":
                        CurObj.CaseDecor = Int32.Parse(strings[i + 1]);
                        break;
                    case "Раскраска":
                        CurObj.CaseColor = Int32.Parse(strings[i + 1]);
                        break;
                    case "Декор_нос": CurObj.dcr_nose = Int32.Parse(strings[i + 1]); break;
                    case "Декор_борт": CurObj.dcr_bort = Int32.Parse(strings[i + 1]); break;
                    case "Декор_аура": CurObj.dcr_aura = Int32.Parse(strings[i + 1]); break;
                    case "Декор_вода": CurObj.dcr_watr = Int32.Parse(strings[i + 1]); break;
                    case "Декор_шлейф": CurObj.dcr_ptch = Int32.Parse(strings[i + 1]); break;
                    case "Меткость_по_нам":
                        CurObj._PrecissionOnUs = Int32.Parse(strings[i + 1]);
                        break;
                    case "Фракция":
                        CurObj.Fraction = T_Core.ParseFraction(strings[i + 1]);
                        break;
                    case "Герб":
                        CurObj.Herb = Int32.Parse(strings[i + 1]);
                        break;
                    // Linear search by Loot.ID. If no child matches, ShipLoot keeps its previous
                    // value, which comes from the prefab or from the copied source.
                    case "Лут":
                        for (int ww = 0; ww < T_Core.MySelf.LootTable.childCount; ww++)
                        {
                            if (T_Core.MySelf.LootTable.GetChild(ww).GetComponent<Loot>().ID == strings[i + 1])
                            {
                                CurObj.ShipLoot = T_Core.MySelf.LootTable.GetChild(ww).GetComponent<Loot>();
                                // This break leaves only the inner for loop; the case's own break
                                // follows after it.
                                break;
                            }
                        }
                        break;
                    case "Скорость": CurObj.Base_Speed = Int32.Parse(strings[i + 1]); break;
                    case "Скорость_открытия_парусов":
                        CurObj.Base_Parus_Open = Int32.Parse(strings[i + 1]);
                        break;
                    case "Маневренность":
                        CurObj.Base_Maneur = Int32.Parse(strings[i + 1]);
                        break;
                    case "Перезаряд":
                        CurObj.Base_Reload = Int32.Parse(strings[i + 1]);
                        break;
                    case "Меткость_ИИ":
                        CurObj.Base_Precission = Int32.Parse(strings[i + 1]);
                        break;
                    case "Ширина_зоны_атаки_ИИ":
                        CurObj.Base_Width = Int32.Parse(strings[i + 1]);
                        break;
                    case "Опыт_и_известность":
                        CurObj.XP_and_POP = Int32.Parse(strings[i + 1]);
                        break;
                    case "Количество_выстрелов":
                        CurObj.Base_Shoot_count = Int32.Parse(strings[i + 1]);
                        break;
                    case "Абордаж_урон":
                        // Reads two value tokens: "Абордаж_урон 5 9" gives min 5 and max 9.
                        CurObj.Base_Abord_min = Int32.Parse(strings[i + 1]);
                        CurObj.Base_Abord_max = Int32.Parse(strings[i + 2]);
                        break;
                    case "Абордаж_перезаряд":
                        CurObj.Base_Abord_rel = Int32.Parse(strings[i + 1]);
                        break;
                    case "Дальность":
                        CurObj.Base_Range = Int32.Parse(strings[i + 1]);
                        break;
                    case "Броня_корпус":
                        CurObj.Base_DefCase = Int32.Parse(strings[i + 1]);
                        break;
                    case "Броня_команда":
                        CurObj.Base_DefTeam = Int32.Parse(strings[i + 1]);
                        break;
                    case "Броня_парус":
                        CurObj.Base_DefParu = Int32.Parse(strings[i + 1]);
                        break;
                    case "Корпус_HP":
                        CurObj.Base_MaxHP_Case = Int32.Parse(strings[i + 1]);
                        break;
                    case "Парус_HP":
                        CurObj.Base_MaxHP_Paru = Int32.Parse(strings[i + 1]);
                        break;
                    case "Команда_HP":
                        CurObj.Base_MaxHP_Team = Int32.Parse(strings[i + 1]);
                        break;
                    case "Артефакт":
                        // Fills at most four slots in file order and ignores any further
                        // "Артефакт" tokens. An ID with no matching Tovar uses no slot.
                        if (curArtefactNum != 4)
                        {
                            for (int j = 0; j < TovarList.childCount; j++)
                            {
                                if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == strings[i + 1])
                                {
                                    CurObj.ArtefactOnBoard[curArtefactNum] = TovarList.GetChild(j).GetComponent<Tovar>();
                                    curArtefactNum++;
                                    break;
                                }
                            }
                        }
                        break;
                    case "Ядра_корпус":
                        // The same lookup is used for all three ammunition kinds; an unknown ID
                        // leaves the previous reference in place.
                        for (int j = 0; j < TovarList.childCount; j++)
                        {
                            if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == strings[i + 1])
                            {
                                CurObj.Amunition_case = TovarList.GetChild(j).GetComponent<Tovar>();
                                break;
                            }
                        }
                        break;
                    case "Ядра_парус":
                        for (int j = 0; j < TovarList.childCount; j++)
                        {
                            if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == strings[i + 1])
                            {
                                CurObj.Amunition_paru = TovarList.GetChild(j).GetComponent<Tovar>();
                                break;
                            }
                        }
                        break;
                    case "Ядра_команда":
                        for (int j = 0; j < TovarList.childCount; j++)
                        {
                            if (TovarList.GetChild(j).GetComponent<Tovar>()._ID == strings[i + 1])
                            {
                                CurObj.Amunition_team = TovarList.GetChild(j).GetComponent<Tovar>();
                                break;
                            }
                        }
                        break;
                    case "<Копировать_предыдущий>":
                        curArtefactNum = 0;
                        // Needs an earlier entry, or CurObj is null. The clone copies every
                        // serialized field of the current object, so the new entry only lists what
                        // differs. Artefacts are cleared and their counter reset.
                        GameObject OneObj1 = (GameObject)Instantiate(CurObj.gameObject);
                        OneObj1.name = "ShipConf" + counter;
                        OneObj1.transform.parent = this.transform;
                        counter++;
                        CurObj = OneObj1.GetComponent<ShipParams>();
                        CurObj.ArtefactOnBoard[0] = null;
                        CurObj.ArtefactOnBoard[1] = null;
                        CurObj.ArtefactOnBoard[2] = null;
                        CurObj.ArtefactOnBoard[3] = null;
                        ColNum++;
                        CurObj.MyArrayNumber = -ColNum;
                        break;
                    case "<Конец_файла>":
                        // Tokens after this marker are never read; without the marker, scanning
                        // ends at the last token.
                        endThis = true;
                        break;
                }
                if (endThis)
                {
                    break;
                }
            }
        }
        // Deactivating the loader also makes every ShipConf child inactive in the hierarchy, but
        // they stay in the scene holding the parsed values.
        gameObject.SetActive(false);
    }
}
