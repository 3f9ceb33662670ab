/*
 * Shows a modal message window with one to three buttons. Each ShowMessage overload localizes the
 * text, turns '#' into line breaks, shows one button per label and stores the given callbacks in
 * static fields. A button handler hides the window and then calls its stored callback if one is
 * set. Because the instance and callbacks are static, there is one message window, and each call
 * overwrites the callbacks it takes. Awake must have run before any ShowMessage call, since every
 * overload goes through singletone.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Message : MonoBehaviour
{
    public static H_Message singletone;


    public static bool Inited = false;

    public Text MessageText;
    public Button[] Btns;
    public GameObject MsgWin;

    public void Act_Btn_1()
    {
        // The window is hidden before the callback runs, so a callback that calls ShowMessage
        // again leaves the new window visible.
        MsgWin.SetActive(false);
        if (_BtnFunc1 != null)
        {
            _BtnFunc1();
        }
    }
    public void Act_Btn_2()
    {
        MsgWin.SetActive(false);
        if (_BtnFunc2 != null)
        {
            _BtnFunc2();
        }
    }
    public void Act_Btn_3()
    {
        MsgWin.SetActive(false);
        if (_BtnFunc3 != null)
        {
            _BtnFunc3();
        }
    }
    public static H_Core.H_delegate _BtnFunc1;
    public static H_Core.H_delegate _BtnFunc2;
    public static H_Core.H_delegate _BtnFunc3;

    public static void ShowMessage(string MsgText, string Btn_1,string Btn_2, string Btn_3, 
        H_Core.H_delegate BtnFunc1 = null,
        H_Core.H_delegate BtnFunc2 = null,
        H_Core.H_delegate BtnFunc3 = null)
    {
        singletone.MsgWin.SetActive(true);
        // The text is passed to GetTextLang as both arguments, and every '#' in the result becomes
        // a newline, so "Saved#Continue?" shows on two lines.
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).Replace('#', '\n');
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        _BtnFunc3 = BtnFunc3; 
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(true);
        singletone.Btns[2].gameObject.SetActive(true);
        // Each label is the Text component on the button's first child, so every button needs that
        // child.
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1,Btn_1);
        singletone.Btns[1].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2,Btn_2);
        singletone.Btns[2].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_3,Btn_3);
    }

    public static void ShowMessage(string MsgText, string Btn_1, string Btn_2,
        H_Core.H_delegate BtnFunc1 = null,
        H_Core.H_delegate BtnFunc2 = null)
    {
        singletone.MsgWin.SetActive(true);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).Replace('#', '\n');
        _BtnFunc1 = BtnFunc1;
        _BtnFunc2 = BtnFunc2;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(true);
        // Only two buttons are shown here; the third stays hidden.
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);
        singletone.Btns[1].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_2, Btn_2);
    }

    public static void ShowMessage(string MsgText, string Btn_1,
    H_Core.H_delegate BtnFunc1 = null)
    {
        Debug.Log("msg_called");
        singletone.MsgWin.SetActive(true);
        singletone.MessageText.text = H_Localization.GetTextLang(MsgText, MsgText).Replace('#', '\n');
        _BtnFunc1 = BtnFunc1;
        singletone.Btns[0].gameObject.SetActive(true);
        singletone.Btns[1].gameObject.SetActive(false);
        singletone.Btns[2].gameObject.SetActive(false);
        singletone.Btns[0].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(Btn_1, Btn_1);
    }

    void Awake()
    {
        // Set in Awake so the static ShowMessage overloads can reach this window's components.
        singletone = this;
    }

}
