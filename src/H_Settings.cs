/*
 * Backs the options menu. Each UI callback applies one setting, either to the engine or to shared
 * statics in H_input, H_camera and others, and then stores it through H_Core.SAVE_* under a short
 * key. Awake loads those keys back into the statics and controls and applies them. Start runs
 * later; it builds the list of up to eight screen resolutions and sets the toggles from H_input.
 * Key rebinding runs through ListenKey, which enables the component so Update can poll FetchKey
 * until a key is caught or the wait is cancelled, and through SaveControls, which saves or reloads
 * the bindings.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class H_Settings : MonoBehaviour {
	public static H_Settings singletone;
	public Toggle[] AA,Lang,Resol;
	public Toggle TV3D_render,TV3D_optimize;
	public AudioClip SoundTest;
	public Slider Snd,Mus,Cam,CamCinemat,MapSpd,EyeDst,AddDepth,UIsize;
	public Toggle Wheel,Tutor,InvX,InvY,InvZoom,Autoshoot,MouseMovecm,ClickToSwim,CamFallow,TouchCntrl,LockCursorInWindow;
	public Toggle[] WaterQ,Difficult;
	public H_camera zoomCam,mainCam;
	public GameObject TutorialGO,WheelInGame;
	public static float CamSens=0.5f; //задается в этом скрипте
	public static float MapSpeed=0.5f; //задается в этом скрипте

	/// <summary>
	/// Up to eight resolutions found in Start, with width and height at the same index; a width of
	/// 0 marks an unused entry. Resol has one more toggle, index 8, for full screen.
	/// </summary>
	private static int Resolution_Count=0;
	private static int[] Resolution_List_W=new int[8];
	private static int[] Resolution_List_H=new int[8];
	public void SetTV3D_render(){
		H_Core.SAVE_bool("set_3dtv",TV3D_render.isOn);
		TV3D_optimize.interactable=TV3D_render.isOn;
		// Turning 3D off also forces the optimize option off and saves that, since optimize is
		// only interactable while 3D is on.
		if (TV3D_render.isOn==false){
			TV3D_optimize.isOn=false;
			H_Core.SAVE_bool("set_3dop",TV3D_optimize.isOn);
			H_camera.Stereo3D_optimized=TV3D_optimize.isOn;
		}
		H_camera.Stereo3D=TV3D_render.isOn;
		H_camera.Stereo3D_splitVertical=TV3D_render.isOn;
		if (H_camera.CurCamera!=null){
			H_camera.CurCamera.ResetStereo3D();
		}
		EyeDst.interactable=H_camera.Stereo3D;
		AddDepth.interactable=H_camera.Stereo3D;
	}
	public void SetTV3D_optimize(){
		H_Core.SAVE_bool("set_3dop",TV3D_optimize.isOn);
		H_camera.Stereo3D_optimized=TV3D_optimize.isOn;
		// When optimization is switched off and a stereo camera pair exists, both eye cameras and
		// both UI cameras are re-enabled.
		if (H_camera.Stereo3D_optimized==false && H_camera.CurCamera!=null && H_camera.CurCamera.SecondEyeCamera!=null){
			H_camera.CurCamera.FirstEyeCamera.GetComponent<Camera>().enabled=true;
			H_camera.CurCamera.SecondEyeCamera.GetComponent<Camera>().enabled=true;
			H_UI_Resizer.singletone.CameraUI.enabled=true;
			H_UI_Resizer.singletone.CameraUI_3D.enabled=true;
		}
	}
	public void ChangeUIsize(){
		// The slider value is truncated to an int before it is stored and applied.
		H_UI_Resizer.UI_size=(int)UIsize.value;
		H_Core.SAVE_int("set_uis",H_UI_Resizer.UI_size);
		H_UI_Resizer.singletone.CallFixedUpdate();
	}
	public void SetEyeDst(){
		H_camera.Stereo3D_eyeDst=EyeDst.value;
		if (H_camera.CurCamera!=null){
			H_camera.CurCamera.Set3Dsettings();
		}
		H_Core.SAVE_float("set_eye",EyeDst.value);
	}
	public void SetAddDepth(){
		H_camera.Stereo3D_depth=AddDepth.value;
		if (H_camera.CurCamera!=null){
			H_camera.CurCamera.Set3Dsettings();
		}
		H_Core.SAVE_float("set_dep",AddDepth.value);
	}
	public int[] KeysArray;
	public Text[] KeyTitle;
	int listenKey=-1;
	public void ListenKey(int index){
		listenKey=index;
		KeyTitle[listenKey].text="?";
		// Enabling the component lets Update poll for the next key; Update or SaveControls
		// disables it again.
		this.enabled=true;
	}
	public void PlaySoundTest(){
		H_Sound_Music.PlayClipAt(SoundTest,Vector3.zero,1,3,25);
	}
	public void ResetSaves(){
		// On yes, del2 runs the black screen, which is handed del1 to load scene index 2.
		H_Core.H_delegate del1=delegate(){Application.LoadLevel(2);};
		H_Core.H_delegate del2=delegate(){H_blackScreen.CallBlackScreen(del1);};
		H_Message.ShowMessage("reset_question","yes","no",del2,null);
	}
	public void SetCamFallow(){
		H_input.CameraFallow=CamFallow.isOn;
		H_Core.SAVE_bool("camfol",H_input.CameraFallow);
	}
	public void SetAutoshoot(){
		H_input.Autoshoot=Autoshoot.isOn;
		H_Core.SAVE_bool("autsht",H_input.Autoshoot);
	}
	public void SetMouseMoveCam(){
		H_input.MouseMoveCam=MouseMovecm.isOn;
		H_Core.SAVE_bool("mmcam",H_input.MouseMoveCam);
		if (H_input.MouseMoveCam==false){ //отключаем все
			H_input.MouseMoveCam_ON=false;
			singletone.zoomCam.Rot_By_MouseMove=false;
			singletone.zoomCam.Rot_By_MouseMove_lock_cursor=false;
			singletone.mainCam.Rot_By_MouseMove=false;
			singletone.mainCam.Rot_By_MouseMove_lock_cursor=false;
			H_input.Show_Cursor();
			// After the cursor is shown, its lock follows the window-lock toggle: Confined or
			// None.
			if (singletone.LockCursorInWindow.isOn==true){
				Cursor.lockState=CursorLockMode.Confined;
			} else {
				Cursor.lockState=CursorLockMode.None;
			}
		}
	}
	public void SetMouseSwim(){
		H_input.ClickToSwimTarget=ClickToSwim.isOn;
		H_Core.SAVE_bool("mmtrg",H_input.ClickToSwimTarget);
	}
	public void SetTouchControl(){
		H_input.TouchControll=TouchCntrl.isOn;
		H_Core.SAVE_bool("tchctr",H_input.TouchControll);
		NEW_UI_aditional.singletne.MapPaning.gameObject.SetActive(H_input.TouchControll);
		NewControlling.singletone.Arrow1_area.SetActive(H_input.TouchControll);
		NewControlling.singletone.Arrow2_area.SetActive(H_input.TouchControll);
		NewControlling.singletone.Reset_Arrows_Vis();
	}
	public void SetInvX(){
		H_input.Invert_X_axis=InvX.isOn;
		H_Core.SAVE_bool("invxx",H_input.Invert_X_axis);
	}
	public void SetInvY(){
		H_input.Invert_Y_axis=InvY.isOn;
		H_Core.SAVE_bool("invyy",H_input.Invert_Y_axis);
	}
	public void SetWaterQ(int q){
		SeaWaterAnim.singletone.ChangeQuality(q);
		// The saved value is read from H_input.WaterQuality after ChangeQuality runs, not taken
		// from q.
		H_Core.SAVE_int("waq",H_input.WaterQuality);
	}
	public void SetDifficulty(float diff){
		// Start recognises only 0.6, 1 and 1.4, compared exactly; any other value leaves all three
		// difficulty toggles off.
		H_input.Difficulty=diff;
		H_Core.SAVE_float("dfclt2",H_input.Difficulty);
	}
	public GameObject ResetSaves_btn;
	public void SetVisResetSaves(){
		ResetSaves_btn.SetActive(true);
	}

	public void SetWheel(){
		WheelInGame.SetActive(Wheel.isOn);
		H_Core.SAVE_bool("wheelz",Wheel.isOn);
	}
	public void SetTutor(){
		H_input.TutorON=Tutor.isOn;
		TutorialGO.SetActive(H_input.TutorON);
		Tutorial.singletone.enabled=H_input.TutorON;
		H_Core.SAVE_bool("tutoz",H_input.TutorON);
	}
	public void SetInvZoom(){
		H_input.Invert_Zoom=InvZoom.isOn;
		H_Core.SAVE_bool("invzz",H_input.Invert_Zoom);
	}
	public void SetAA(int aa){
		QualitySettings.antiAliasing=aa;
		H_Core.SAVE_int("Antialias",aa);
	}
	/// <summary>
	/// Index 8 keeps the current size and switches full screen by that toggle; other indexes take
	/// the listed size and keep the current full-screen mode.
	/// </summary>
	public void SetResolution(int Number){
		if (Number==8){ //full screen
			Screen.SetResolution(Screen.width,Screen.height,Resol[8].isOn);
		} else {
			Screen.SetResolution(Resolution_List_W[Number],Resolution_List_H[Number],Screen.fullScreen);
		}
	}
	public void SetCamSens(){
		CamSens=Cam.value;
		H_Core.SAVE_float("CamSens",CamSens);
	}
	public void SetCamCinemat(){
		NewControlling.CinematicPercent=Mathf.RoundToInt(CamCinemat.value);
		H_Core.SAVE_int("CamCinem",NewControlling.CinematicPercent);
	}
	public void SetMapSpeed(){
		MapSpeed=MapSpd.value;
		H_Core.SAVE_float("mapSpd",MapSpeed);
	}
	public static float VolumeSnd;
	public static float VolumeMus;

	public void SetGlobalVolumeGame(){
		// AudioListener.volume scales every source except those set to ignore it, as H_Sound_Music
		// does for its tracks, so music follows Mus instead.
		AudioListener.volume=Snd.value;
		VolumeSnd=Snd.value;
		H_Core.SAVE_float("Volume",Snd.value);
	}

	public void SetLockCursor(){
		// Only switches between None and Confined; any other lock state is left as it is.
		if (LockCursorInWindow.isOn==true){
			if (Cursor.lockState==CursorLockMode.None){
				Cursor.lockState=CursorLockMode.Confined;
			}
		} else {
			if (Cursor.lockState==CursorLockMode.Confined){
				Cursor.lockState=CursorLockMode.None;
			}
		}
		H_Core.SAVE_bool("set_lok",LockCursorInWindow.isOn);
	}

	public void SetGlobalVolumeMusic(){
		H_Core.SAVE_float("VolumeMus",Mus.value);
		VolumeMus=Mus.value;
		if (H_Sound_Music.singletone!=null){
			// Only tracks playing right now get the new volume at once; H_Sound_Music.Update also
			// fades the selected track toward VolumeMus.
			for (int i=0;i<H_Sound_Music.singletone.AllTracks.Length;i++){
				if (H_Sound_Music.singletone.AllTracks[i].isPlaying==true){
					H_Sound_Music.singletone.AllTracks[i].volume=Mus.value;
				}
			}
		}
	}
	private static H_Core.H_delegate bb,bc;
	public void ResetSettingsState(){
		// Index 8, the full-screen toggle, is skipped; entries with width 0 have their toggle
		// component disabled.
		for (int i=0;i<Resol.Length-1;i++){
			if (Resolution_List_W[i]==Screen.width && Resolution_List_H[i]==Screen.height){
				Resol[i].isOn=true;
			}
			Resol[i].enabled=(Resolution_List_W[i]!=0);
		}
		for (int i=0;i<Lang.Length;i++){
			// The toggle whose index equals H_Localization.LANG is turned on and every other one
			// off.
			Lang[i].isOn=H_Localization.LANG==i;
		}
	}
	void Start () {
		for (int i=0;i<Resol.Length;i++){
			Resol[i].gameObject.SetActive(false);
		}
		Resol[8].gameObject.SetActive(true);
		Resol[8].isOn=Screen.fullScreen;
		Resolution[] all_R=Screen.resolutions;
		Resolution_Count=0;
		int lastMAX=99999;
		// Walks Screen.resolutions from the end and keeps sizes of at least 1024x600. It skips an
		// entry equal to the last one kept, so one size listed at two refresh rates next to each
		// other gives a single entry. It stops after eight.
		for (int i=all_R.Length-1;i>=0;i--){
			if (all_R[i].width>=1024 && all_R[i].height>=600 && (Resolution_Count==0 || all_R[i].width!=Resolution_List_W[Resolution_Count-1] || all_R[i].height!=Resolution_List_H[Resolution_Count-1])){
				Resolution_List_W[Resolution_Count]=all_R[i].width;
				lastMAX=Resolution_List_W[Resolution_Count];
				Resolution_List_H[Resolution_Count]=all_R[i].height;
				Resol[Resolution_Count].gameObject.SetActive(true);
				Resolution_Count++;
				if (Resolution_Count==8){
					break;
				}
			}
		}
		// Labels are written for all eight slots; unused ones read 0 x 0 but stay hidden.
		for (int i=0;i<Resol.Length-1;i++){
			Resol[i].transform.GetChild(1).GetComponent<Text>().text=Resolution_List_W[i].ToString()+" x "+Resolution_List_H[i].ToString();
		}
		InvX.isOn=H_input.Invert_X_axis;
		InvY.isOn=H_input.Invert_Y_axis;
		InvZoom.isOn=H_input.Invert_Zoom;
		Tutor.isOn=H_input.TutorON;
		Wheel.isOn=WheelInGame.activeSelf;
		Autoshoot.isOn=H_input.Autoshoot;
		MouseMovecm.isOn=H_input.MouseMoveCam;
		ClickToSwim.isOn=H_input.ClickToSwimTarget;
		CamFallow.isOn=H_input.CameraFallow;
		TouchCntrl.isOn=H_input.TouchControll;
		for (int i=0;i<WaterQ.Length;i++){
			WaterQ[i].isOn=(i==H_input.WaterQuality);
		}
		Difficult[0].isOn=(H_input.Difficulty==.6f);
		Difficult[1].isOn=(H_input.Difficulty==1f);
		Difficult[2].isOn=(H_input.Difficulty==1.4f);
		// Runs after the list above is built, so the current screen size can be matched.
		ResetSettingsState();
	}
	void Awake () {
		singletone=this;
		for (int i=0;i<KeysArray.Length;i++){
			// The value already in KeysArray is the default when no binding is saved under that
			// key.
			H_Core.LOAD_int("ks"+i.ToString(),ref KeysArray[i],KeysArray[i]);
		}
		int AA_Index=0;


		TouchCntrl.gameObject.SetActive(true);


		// Antialias defaults to 2; only the values 0, 2 and 4 map to AA[0], AA[1] and AA[2].
		H_Core.LOAD_int("Antialias",ref AA_Index,2);
		WaterQ[2].gameObject.SetActive(true);
		bool _lock=false;
		H_Core.LOAD_bool("set_lok",ref _lock,false);
		LockCursorInWindow.isOn=_lock;
		if (LockCursorInWindow.isOn==true){
			Cursor.lockState=CursorLockMode.Confined;
		} else {
			Cursor.lockState=CursorLockMode.None;
		}
		QualitySettings.antiAliasing=AA_Index;
		if (QualitySettings.antiAliasing==0){
			AA[0].isOn=true;
		}
		if (QualitySettings.antiAliasing==2){
			AA[1].isOn=true;
		}
		if (QualitySettings.antiAliasing==4){
			AA[2].isOn=true;
		}
		H_Core.LOAD_float("CamSens",ref CamSens,0.5f);
		H_Core.LOAD_int("set_uis",ref H_UI_Resizer.UI_size,0);
		UIsize.value=H_UI_Resizer.UI_size;
		float MyFloat=0f;
		// MyFloat is reused for both stereo values, and each load supplies its own default.
		H_Core.LOAD_float("set_eye",ref MyFloat,0.01f);
		EyeDst.value=MyFloat;
		H_Core.LOAD_float("set_dep",ref MyFloat,0.35f);
		AddDepth.value=MyFloat;
		H_Core.LOAD_float("mapSpd",ref MapSpeed,0.5f);
		H_Core.LOAD_int("CamCinem",ref NewControlling.CinematicPercent,50);
		bool MyBool=false;
		H_Core.LOAD_bool("set_3dtv",ref MyBool,false);
		TV3D_render.isOn=MyBool;
		H_Core.LOAD_bool("set_3dop",ref MyBool,false);
		TV3D_optimize.isOn=MyBool;
		// The stereo statics are set before the current camera, if any, rebuilds its stereo setup
		// from them.
		H_camera.Stereo3D=TV3D_render.isOn;
		H_camera.Stereo3D_eyeDst=EyeDst.value;
		H_camera.Stereo3D_depth=AddDepth.value;
		H_camera.Stereo3D_splitVertical=TV3D_render.isOn;
		H_camera.Stereo3D_optimized=TV3D_optimize.isOn;
		EyeDst.interactable=H_camera.Stereo3D;
		AddDepth.interactable=H_camera.Stereo3D;
		if (H_camera.CurCamera!=null){
			H_camera.CurCamera.ResetStereo3D();
		}
		Cam.value=CamSens;
		CamCinemat.value=NewControlling.CinematicPercent;
		MapSpd.value=MapSpeed;
		// vSyncCount is forced to 1 every time the settings load.
		if (QualitySettings.vSyncCount!=1){
			QualitySettings.vSyncCount=1;
		}
		// In DEV_MODE both volumes default to 0 instead of 0.7 and 0.5; either way the Set* calls
		// apply and re-save the loaded values.
		if (H_Core.DEV_MODE==false){
			float myFloat_=0f;
			H_Core.LOAD_float("Volume",ref myFloat_,0.7f);
			Snd.value=myFloat_;
			SetGlobalVolumeGame();
			H_Core.LOAD_float("VolumeMus",ref myFloat_,0.5f);
			Mus.value=myFloat_;
			SetGlobalVolumeMusic();
		} else {
			float myFloat_=0f;
			H_Core.LOAD_float("Volume",ref myFloat_,0f);
			Snd.value=myFloat_;
			SetGlobalVolumeGame();
			H_Core.LOAD_float("VolumeMus",ref myFloat_,0f);
			Mus.value=myFloat_;
			SetGlobalVolumeMusic();
		}
	}
	private KeyCode FetchKey(){
		// The first scan casts 0 up to the count of KeyCode names to KeyCode and keeps the first
		// held key. The second scan, over 350..428, replaces that result if any key there is held,
		// so a match there wins.
		int key_num=Enum.GetNames(typeof(KeyCode)).Length;
		KeyCode result=KeyCode.None;
		for (int i=0;i<key_num;i++){
			if (Input.GetKey((KeyCode)i)){
				result=(KeyCode)i;
				break;
			}
		}
		for (int i=350;i<429;i++){
			if (Input.GetKey((KeyCode)i)){
				result=(KeyCode)i;
				break;
			}
		}
		return result;
	}
	void Update(){
		if (listenKey!=-1){
			// Escape or Return cancels listening and restores the label of the current binding, so
			// neither key can be bound here.
			if (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Return)){
				KeyTitle[listenKey].text=((KeyCode)KeysArray[listenKey]).ToString();
				listenKey=-1;
				this.enabled=false;
			} else {
				var key=FetchKey();
				if (key!=KeyCode.None){
					// The change lives only in KeysArray until SaveControls(true) saves it.
					KeysArray[listenKey]=(int)key;
					KeyTitle[listenKey].text=key.ToString();
					listenKey=-1;
					this.enabled=false;
				}
			}
		}
	}
	public void ShowControlls(){
		for (int i=0;i<KeysArray.Length;i++){
			KeyTitle[i].text=((KeyCode)KeysArray[i]).ToString();
		}
	}
	/// <summary>
	/// Either way listening stops. With false the saved bindings are reloaded, keeping the current
	/// value where none is saved, but the labels are left for ShowControlls to refresh.
	/// </summary>
	public void SaveControls(bool save){
		listenKey=-1;
		this.enabled=false;
		if (save==true){
			for (int i=0;i<KeysArray.Length;i++){
				H_Core.SAVE_int("ks"+i.ToString(),KeysArray[i]);
				KeyTitle[i].text=((KeyCode)KeysArray[i]).ToString();
			}
		} else {
			for (int i=0;i<KeysArray.Length;i++){
				H_Core.LOAD_int("ks"+i.ToString(),ref KeysArray[i],KeysArray[i]);
			}
		}
	}
}
