/*
 * Drives the event result window. It fills a title, localized body text and up to Choose.Length
 * reward buttons from the current event script step held in Events. It hides the back button while
 * open and restores it on Accept or Decline. Static flags tell other code whether a trophy will be
 * granted and whether the player must pick one. Update enables Accept once a trophy index is set
 * and highlights the picked icon. Accept completes the event step, while Decline resets the event
 * and reopens the quest window.
 */
using UnityEngine;
using UnityEngine.UI;

public class M_Event_ResultWin : MonoBehaviour
{
    public static M_Event_ResultWin singletone = null;
    public static Tovar[] ChooseTov = new Tovar[5];

    public GameObject MySelf = null;
    public Button[] Choose;
    public Color Disab;
    public Button Accept = null, Decline = null;
    public Text EventTitle = null;
    public Text mainText = null;
    public Text TrophyToChoose = null;
    /// <summary>
    /// Set true only when the step offers a choice without a fixed trophy; Update then dims the
    /// icons that were not picked.
    /// </summary>
    public static bool RequireChoose = false;
    /// <summary>
    /// Holds the TrophyReward flag from the last SHOW_TEXT_WIN call.
    /// </summary>
    public static bool WillReciveGlobal = false;
    /// <summary>
    /// -1 means nothing is picked; Update keeps Accept enabled whenever this is not -1.
    /// </summary>
    public int SelectedTrophy = -1;
    /// <summary>
    /// Back-button state captured when the window opens and restored by both buttons.
    /// </summary>
    private bool BackWasVisible = false;
    /// <summary>
    /// Assigned to QWEST_window.singletone in Start; DeclineBtnAct reopens that window.
    /// </summary>
    public QWEST_window callit = null;
    /// <summary>
    /// Loads a clip named by the text key from Resources/Speech; a key with no matching clip plays
    /// nothing.
    /// </summary>
    public void Play_speech(string LocaName)
    {
        
        AudioClip MyClip = Resources.Load("Speech/" + LocaName) as AudioClip;

        if (MyClip != null)
        {
            H_Sound_Music.PlayClipAt(MyClip, Vector3.zero, 1f, 100f, 100f);
        }
    }
    /// <summary>
    /// Shows plain text with no event attached and hides all reward buttons. Clearing
    /// Events.ShowText_Event makes AcceptBtnAct just hide the window. The body key also names the
    /// speech clip.
    /// </summary>
    public void SYS_RUN_WIN_as_townVisit(string title, string _mainText, float offsetX = 0)
    {
        MySelf.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX, 0);
        Accept.transform.localPosition = new Vector3(0, -205.1f, 0);

        Events.ShowText_Event = null;
        for (int i = 0; i < Choose.Length; i++)
        {
            Choose[i].gameObject.SetActive(false);
        }
        TrophyToChoose.text = string.Empty;

        Play_speech(_mainText);
        EventTitle.text = H_Localization.GetTextLang(title, string.Empty);
        mainText.text = H_Localization.GetTextLang(_mainText, string.Empty).Replace('#', '\n');

        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);

        Decline.gameObject.SetActive(false);
        Accept.interactable = true;

        BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
    }
    /// <summary>
    /// Requires Events.ShowText_Event and Events.ShowText_EXE to point at the step to show. That
    /// step's param_str[0] is both the text key and the speech clip name.
    /// </summary>
    public void SHOW_TEXT_WIN(float offsetX = 0, bool AllowDecline = false) 
    {
        Decline.gameObject.SetActive(AllowDecline);
        if (AllowDecline == true)
        {
            Accept.transform.localPosition = new Vector3(134.7f, -205.1f, 0);
        }
        else
        {
            Accept.transform.localPosition = new Vector3(0, -205.1f, 0);
        }
        MySelf.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX, 0);
        Play_speech(Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[0]);
        string sys_nfo = string.Empty;

        // Looks at most seven steps past the current one; for example, EXE 4 checks steps 5 to 11.
        // Command 38 supplies an extra info key, commands 9 and 301 end the search with none, and
        // other commands are passed over.
        for (int i = Events.ShowText_EXE + 1; i < Events.ShowText_Event.SCR.Length; i++)
        {
            if (i > Events.ShowText_EXE + 7)
            {
                break;
            }
            int _cmd = Events.ShowText_Event.SCR[i].cmd;

            if (_cmd == 9)
            {
                sys_nfo = string.Empty;
                break;
            }
            else
            {
                if (_cmd == 38)
                {
                    sys_nfo = Events.ShowText_Event.SCR[i].param_str[0];
                    break;
                }
                else
                {
                    if (_cmd == 301)
                    {
                        sys_nfo = string.Empty;
                        break;
                    }
                }
            }
        }



        EventTitle.text = H_Localization.GetTextLang(Events.ShowText_Event.NAME, string.Empty);
        mainText.text = H_Localization.GetTextLang(Events.ShowText_Event.SCR[Events.ShowText_EXE].param_str[0], string.Empty).Replace('#', '\n');
        // Extra info is appended in a faded colour with its braces removed, so the brace-to-colour
        // step below only marks braces from the main text.
        if (sys_nfo.Length > 1)
        {
            mainText.text += "\n\n<color=#D3B38275>" + H_Localization.GetTextLang(sys_nfo, string.Empty).Replace('#', '\n').Replace("{", string.Empty).Replace("}", string.Empty) + "</color>";
        }
        string sysTag = mainText.text.Replace("{", "<color=#FF4400FF>");
        sysTag = sysTag.Replace("}", "</color>");
        mainText.text = sysTag;
        bool TrophyReward = false;
        bool ChoosrReward = false;


        // Either of the first two integer parameters can raise a flag: value 1 marks a trophy
        // reward and 2 a choice reward.
        if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int.Length >= 1)
        {
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int[0] == 1)
            {
                TrophyReward = true;
            }
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int[0] == 2)
            {
                ChoosrReward = true;
            }
        }

        if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int.Length >= 2)
        {
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int[1] == 1) 
            {
                TrophyReward = true;
            }
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_int[1] == 2)
            {
                ChoosrReward = true;
            }
        }

        WillReciveGlobal = TrophyReward;

        int KolvoVor = 0;
        int SumDuh = 0;
        // Only the unbroken run of command 11 steps right after the current one counts. Each adds
        // one button and adds its param_int[1] to SumDuh; for example, amounts 5 and -2 give two
        // buttons and a SumDuh of 3.
        for (int i = Events.ShowText_EXE + 1; i < Events.ShowText_Event.SCR.Length; i++)
        {
            if (Events.ShowText_Event.SCR[i].cmd == 11)
            {
                KolvoVor++;
                SumDuh += Events.ShowText_Event.SCR[i].param_int[1];
            }
            else
            {
                break;
            }
        }
        if (KolvoVor == 0)
        {
            TrophyToChoose.gameObject.SetActive(false);
            for (int i = 0; i < Choose.Length; i++)
            {
                Choose[i].gameObject.SetActive(false);
            }
        }
        else
        {
            TrophyToChoose.gameObject.SetActive(true);
            SelectedTrophy = -1;
            for (int i = 0; i < Choose.Length; i++)
            {
                Choose[i].gameObject.SetActive(i < KolvoVor);
                Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
            }

            int j = 0;
            for (int i = Events.ShowText_EXE + 1; i < Events.ShowText_Event.SCR.Length; i++)
            {
                if (Events.ShowText_Event.SCR[i].cmd == 11)
                {
                    // Amounts are shown with their sign, for example "+5 " or "-2 ".
                    int tr = Events.ShowText_Event.SCR[i].param_int[1];
                    if (tr < 0)
                    {
                        Choose[j].transform.GetChild(0).GetComponent<Text>().text = Events.ShowText_Event.SCR[i].param_int[1] + " ";
                    }
                    else
                    {
                        Choose[j].transform.GetChild(0).GetComponent<Text>().text = "+" + Events.ShowText_Event.SCR[i].param_int[1] + " ";
                    }
                    // param_int[0] picks the icon: -2 and -1 use the two currency icons, and any
                    // other value is a child index into the item list.
                    int Reward = (Events.ShowText_Event.SCR[i].param_int[0]);

                    if (Reward == -2) 
                    {
                        Choose[j].transform.GetChild(1).GetComponent<Image>().sprite = H_Notify.singletone.Piastr_Icon;
                    }
                    else if (Reward == -1)
                    {
                        Choose[j].transform.GetChild(1).GetComponent<Image>().sprite = H_Notify.singletone.Gold_Icon;
                    }
                    else
                    {
                        Tovar _t = ConfigPanel.Singleton.TowarsList.GetChild(Reward).GetComponent<Tovar>();
                        ConfigPanel.SetIconTovar(_t, Choose[j].transform.GetChild(1).GetComponent<Image>(), true);
                    }

                    j++;
                }
                else
                {
                    break;
                }
            }
        }
        // The header text depends on the two flags and the sign of SumDuh; a SumDuh of 0 without a
        // choice leaves the header as it was.
        if (KolvoVor != 0)
        {
            if (TrophyReward == true)
            {
                if (ChoosrReward == true)
                {
                    TrophyToChoose.text = H_Localization.GetTextLang("will_choose_trophy", string.Empty);
                }
                else
                {
                    if (SumDuh > 0)
                    {
                        TrophyToChoose.text = H_Localization.GetTextLang("will_you_gain", string.Empty);
                    }
                    else
                    {
                        if (SumDuh < 0)
                        {
                            TrophyToChoose.text = H_Localization.GetTextLang("will_you_lost", string.Empty);
                        }
                    }
                }
            }
            else
            {
                if (ChoosrReward == true)
                {
                    TrophyToChoose.text = H_Localization.GetTextLang("choose_trophy", string.Empty);
                }
                else
                {
                    if (SumDuh > 0)
                    {
                        TrophyToChoose.text = H_Localization.GetTextLang("you_gain", string.Empty);
                    }
                    else
                    {
                        if (SumDuh < 0)
                        {
                            TrophyToChoose.text = H_Localization.GetTextLang("you_lost", string.Empty);
                        }
                    }
                }
            }
        }


        // Shown here so the capture at the end of this method records it as visible and the
        // buttons later restore it.
        if ((NewGlobalMap.MapShowed == false) && (Events.InTown == true) && (PirateAnimation.singletone != null))
        { 
            ConfigPanel.Singleton.BackBtn.SetActive(true);
        }

        NEW_UI_aditional.singletne.UI_conf.SetActive(false);
        NEW_UI_aditional.singletne.UI_evnt_revard.SetActive(true);

        for (int i = 0; i < Choose.Length; i++)
        {
            Choose[i].GetComponent<Image>().color = Color.white * 0.95f;
        }

        if (NewGlobalMap.MapShowed == false)
        {
            H_Core.SetSlowMo(1f);
        }


        // With no choice, index 0 counts as selected so Accept works at once. With a choice and no
        // trophy, Accept stays disabled until SelectTrophy sets an index. With both flags set
        // neither branch runs, leaving the earlier selection and Accept state.
        if (ChoosrReward == false)
        {
            SelectedTrophy = 0;
            RequireChoose = false;
            Accept.interactable = true;
        }
        else
        {
            if (TrophyReward == false)
            {
                SelectedTrophy = -1;
                RequireChoose = true;
                Accept.interactable = false;
            }
        }

        // Mouse-look is switched off on both cameras and the cursor is shown so the buttons can be
        // clicked; the lock mode follows the settings toggle.
        if (H_input.MouseMoveCam_ON == true)
        {
            H_input.MouseMoveCam_ON = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;

            H_input.Show_Cursor();

            if (H_Settings.singletone.LockCursorInWindow.isOn == true)
            {
                Cursor.lockState = CursorLockMode.Confined;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }

        BackWasVisible = ConfigPanel.Singleton.BackBtn.activeSelf;
        ConfigPanel.Singleton.BackBtn.SetActive(false);
    }

    public void AcceptBtnAct()
    {
        ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);

        if (Events.ShowText_Event != null)
        {
            if (Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save != null)
            {
                // Packs the current date as year*10000 + month*100 + day into the step's journal
                // value; for example, year 1650, month 7, day 5 gives 16500705.
                int noww = (NewGlobalMap.Year.Get() * 10000) + (NewGlobalMap.Month.Get() * 100) + NewGlobalMap.Day.Get();

                Events.ShowText_Event.SCR[Events.ShowText_EXE].param_journ_save.Set(noww);
            }

            singletone.MySelf.SetActive(false);
            Events.ShowText_Event.Answer_FORVARD = true;
            // The event is passed on before it is cleared; in town, a second call with null
            // follows.
            Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.ShowText_Event, false, false);
            Events.ShowText_Event = null;
            if (Events.InTown == true)
            {
                Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false);
            }
            Events.Singletone.Refresh_small_icons(null);
            ConfigPanel.RecalcMass();
        }
        else
        {
            MySelf.SetActive(false);
        }
    }
    // The reward buttons: Choose[index] picks trophy index.
    public void SelectTrophy(int index)
    {
        SelectedTrophy = index;
    }
    public void DeclineBtnAct()
    {
        ConfigPanel.Singleton.BackBtn.SetActive(BackWasVisible);

        // Resets the event to its first step, disabled, with both answers and the first step's
        // boolean cleared, then reopens the quest window. With no event, only the back button is
        // restored.
        if (Events.ShowText_Event != null)
        {
            MySelf.SetActive(false);
            Events.ShowText_Event.ENABLE.Set(0);
            Events.ShowText_Event.EXE.Set(0);
            Events.ShowText_Event.debug_EXE = 0;
            Events.ShowText_Event.Answer_BACK = false;
            Events.ShowText_Event.Answer_FORVARD = false;
            Events.ShowText_Event.SCR[0].param_bool[0] = false;
            Events.ShowText_Event = null;
            QWEST_window.singletone.CallWindow();
        }
    }
    private void Start()
    {
        // Set in Start rather than Awake, so code running in other objects' Awake sees null here.
        singletone = this;
        QWEST_window.singletone = this.callit;
    }
    private void Update()
    {
        // Selection only matters while the window is shown, and icons are highlighted only when a
        // choice is required.
        if (MySelf.activeSelf == true)
        {
            if (SelectedTrophy != -1)
            {
                Accept.interactable = true;
                if (RequireChoose == true)
                {
                    for (int i = 0; i < Choose.Length; i++)
                    {
                        if (SelectedTrophy == i)
                        {
                            Choose[i].transform.GetChild(1).GetComponent<Image>().color = Color.white;
                        }
                        else
                        {
                            Choose[i].transform.GetChild(1).GetComponent<Image>().color = Disab;
                        }
                    }
                }
            }
        }
    }
}
