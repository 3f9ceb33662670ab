/*
 * Plays background music by cross-fading the AudioSources in AllTracks. playTrack selects an
 * index. After a start delay, Update fades that track up toward H_Settings.VolumeMus and fades
 * every other playing track down to zero, stopping it there. PlayClipAt plays a one-shot clip on a
 * temporary object.
 */
using UnityEngine;

public class H_Sound_Music : MonoBehaviour {
	public static H_Sound_Music singletone;
	public AudioSource[] AllTracks;
	public bool AllowSlowMotionOnMusic;
	public float StartMusicAfterSeconds=3;
	public int PlayIt=-1;
	
	public static void PlayClipAt(AudioClip clip, Vector3 pos,float _Volume=1,float minDst=3,float maxDst=25){
		// Each call creates a new object, which is destroyed after the clip's length.
		GameObject tempGO = new GameObject("s");
		tempGO.transform.position = pos;
		AudioSource UI_Sound = tempGO.AddComponent<AudioSource>();
		UI_Sound.clip = clip;
		UI_Sound.volume=_Volume;
		UI_Sound.minDistance=minDst;
		UI_Sound.maxDistance=maxDst;
		UI_Sound.Play();
		Destroy(tempGO, clip.length);
	}
	public static void playTrack(int Index){
		singletone.PlayIt=Index;
	}
	void Awake(){
		singletone=this;
		if (AllTracks.Length>0){
			if (AllowSlowMotionOnMusic==false){
				transform.position=new Vector3(0,0,0);
			} else {
				transform.position=new Vector3(0,0,0.4f);
			}
		} else {
			// With no tracks the component disables itself, so Update never runs.
			this.enabled=false;
		}
	}
	// Update is called once per frame
	void Update () {
		// StartMusicAfterSeconds counts down and is clamped to 0; no track changes happen until
		// the delay is over.
		if (StartMusicAfterSeconds!=0){
			StartMusicAfterSeconds-=Time.deltaTime;
			if (StartMusicAfterSeconds<=0){
				StartMusicAfterSeconds=0;
			}
			return;
		}
		for (int i=0;i<AllTracks.Length;i++){
			
			if (i==PlayIt){
				// A selected track is started silent and then faded in; it is not started while
				// music volume is 0. ignoreListenerVolume keeps it independent of the sound volume
				// slider.
				if (AllTracks[i].isPlaying==false && H_Settings.VolumeMus!=0){
					AllTracks[i].volume=0;
					AllTracks[i].Play();
					AllTracks[i].ignoreListenerVolume=true;
				}
				float myVol=AllTracks[i].volume;
				if (myVol!=H_Settings.VolumeMus){
					H_math.Fade(ref myVol,H_Settings.VolumeMus,0.15f);
					AllTracks[i].volume=myVol;
				}
			} else {
				if (AllTracks[i].isPlaying==true){
					float myVol=AllTracks[i].volume;
					H_math.Fade(ref myVol,0,0.15f);
					AllTracks[i].volume=myVol;
					// A track stops only once Fade lands exactly on 0; with PlayIt at -1 every
					// track fades out.
					if (myVol==0){
						AllTracks[i].Stop();
					}
				}
			}
		}
	}
}
