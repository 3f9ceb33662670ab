/*
 * Shows notification panels in slots, each slot pairing a Notify image with the NotifyIcon image
 * at the same index. AddNotify is called statically through singletone, which Start sets. It
 * either fills a free slot or refreshes one that already shows the same sprite, and sets that
 * slot's countdown in HideNotify. While a countdown runs, Update slides the panel toward y -41.
 * Once the countdown ends, Update slides the panel back past y 46, clears its icon and so frees
 * the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Notify : MonoBehaviour {
	public static H_Notify singletone;
	/// <summary>
	/// Seconds left on screen per slot, indexed like Notify; zero or less means the panel is hiding
	/// or already hidden.
	/// </summary>
	public static float[] HideNotify=new float[9];
	public Image[] Notify;
	public Image[] NotifyIcon;
	public AudioClip NotifySound;
	public Sprite Gold_Icon,Piastr_Icon,XP_Icon,No_targ,No_rain,Debuf_reload,Overload,Escape,Fire,Slower,Freez,Poisoned,Blinded;
	public static void AddNotify(Sprite view, float HideTime,bool ReplaceSame,string text="",bool RotIcon=false,bool ColorRed=false,bool ColorGreen=false){
		int ReplaceIndex=-1;
		// With ReplaceSame, a slot that has the same sprite and sits at y below 40 is reused; if
		// several match, the last one found wins.
		if (ReplaceSame==true){
			for (int i=0;i<singletone.Notify.Length;i++){
				if (singletone.NotifyIcon[i].sprite==view){
					if (singletone.Notify[i].rectTransform.anchoredPosition.y<40){
						ReplaceIndex=i;
					}
				}
			}
		}
		Color color=new Color32(255,192,79,240);
		if (ColorRed==true){
			// Mixes to about (1, 0.333, 0, 1): (2,0,0,2) plus (1,1,0,1) gives (3,1,0,3), times
			// 0.333; the green branch gives about (0.333, 1, 0, 1).
			color=(Color.red*2+Color.yellow)*0.333f;
		} else if (ColorGreen==true){
			color=(Color.green*2+Color.yellow)*0.333f;
		}
		if (ReplaceIndex!=-1){
			// Refreshing restarts only the countdown, text and color; the icon and its rotation
			// stay as they were.
			HideNotify[ReplaceIndex]=HideTime;
			// The fifth child of the panel holds the Text; the text is passed to
			// H_Localization.GetTextLang as both arguments.
			singletone.Notify[ReplaceIndex].transform.GetChild(4).GetComponent<Text>().text=H_Localization.GetTextLang(text,text);
			singletone.Notify[ReplaceIndex].transform.GetChild(4).GetComponent<Text>().color=color;
			if (singletone.NotifySound!=null){
				AudioSource.PlayClipAtPoint(singletone.NotifySound,Vector3.zero);
			}
		} else {
			for (int i=0;i<singletone.Notify.Length;i++){
				// A free slot is parked (y above 40) and has no icon; the first one found is
				// taken, and if none is free the notification is dropped with no sound.
				if (singletone.Notify[i].rectTransform.anchoredPosition.y>40 && singletone.NotifyIcon[i].sprite==null){
					HideNotify[i]=HideTime;
					singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().text=H_Localization.GetTextLang(text,text);
					singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().color=color;
					singletone.NotifyIcon[i].sprite=view;
					if (RotIcon==true){
						singletone.NotifyIcon[i].transform.localRotation=Quaternion.Euler(0,0,270);
					} else {
						singletone.NotifyIcon[i].transform.localRotation=Quaternion.Euler(0,0,0);
					}
					if (singletone.NotifySound!=null){
						AudioSource.PlayClipAtPoint(singletone.NotifySound,Vector3.zero);
					}
					break;
				}
			}
		}
	}
	void Start () {
		singletone=this;
		for (int i=0;i<Notify.Length;i++){
			HideNotify[i]=0;
			var pos=Notify[i].rectTransform.anchoredPosition;
			// 46 is the parked position, which passes the y above 40 test AddNotify uses to find
			// free slots.
			pos.y=46;
			Notify[i].rectTransform.anchoredPosition=pos;
			NotifyIcon[i].sprite=null;
		}
	}
	void Update () {
		for (int i=0;i<Notify.Length;i++){
			if (HideNotify[i]>0){
				HideNotify[i]-=Time.deltaTime;
				var pos=Notify[i].rectTransform.anchoredPosition;
				H_math.Flow(ref pos.y,-41,1,2);
				Notify[i].rectTransform.anchoredPosition=pos;
			} else if (singletone.NotifyIcon[i].sprite!=null){
				var pos=Notify[i].rectTransform.anchoredPosition;
				// The target 47 lies past 46, so the panel crosses the test below and its icon is
				// cleared, freeing the slot; slots whose icon is already null are not moved.
				H_math.Flow(ref pos.y,47,1,2);
				if (pos.y>46){
					singletone.NotifyIcon[i].sprite=null;
				}
				Notify[i].rectTransform.anchoredPosition=pos;
			}
		}
	}

}
