/*
 * Shows or hides the map's lock notice whenever EventManager raises onMapNotifLoadE, listening
 * only while this component is enabled.
 */
using UnityEngine;

public class MapNotifController : MonoBehaviour {
	
	public GameObject notif;
	public tk2dTextMesh text_notif;
	
	void OnEnable(){
		EventManager.onMapNotifLoadE 	+= new EventManager.MapNotifHandler(OnMapNotif);
	}
	void OnDisable() {
		EventManager.onMapNotifLoadE 	-= new EventManager.MapNotifHandler(OnMapNotif);
	}
	
	void OnMapNotif(bool enable, int val){
		
		notif.SetActiveRecursively(enable);
		if( enable ){
			// val takes the place of [xxx], and each literal backslash-n pair in the localized
			// text becomes a real line break.
			text_notif.text = Localization.instance.Get("mapLockInfo").Replace("[xxx]", val.ToString()).Replace("\\n", "\n");
			text_notif.Commit();
		}
		
	}
	
}
