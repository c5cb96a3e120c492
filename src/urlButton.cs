/*
 * When pressed, opens the configured url through Application.OpenURL and posts a LikeUs event.
 */
using UnityEngine;

public class urlButton : MessageBehaviour {

	public string url = "http://www.google.com";

	public void onPress() {

		Application.OpenURL (url);

		postEvent (new CEGameEvent (CEGameEvent.Type.LikeUs));

	}

}
