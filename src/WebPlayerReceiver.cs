/*
 * Tracks one play session in a browser build and uploads it. Start asks the hosting page for an
 * id, and loadGame then lets Update run initializeBeta once per frame until every streamed scene
 * is available, after which the loading screen opens. While running, Update counts touches and
 * camera motion into one shared GameSessionData, which onModeStart resets. On game over or
 * tutorial end the session is finalized, serialized to XML, encrypted, Base64-encoded and posted
 * as a form field, and Update polls the queued requests and logs each result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;
using System.Xml.Serialization;
using System.Xml;

public class WebPlayerReceiver : GameEntity {

	/// <summary>
	/// XmlSerializer writes these public fields, and one instance is reused for every mode the
	/// receiver sees.
	/// </summary>
	public class GameSessionData{
		public string id;
		public float duration;
		public string modePlayed;
		public int scoreAchieved;
		public int clickCount;
		public float cameraMovement = 0;
		
		/// <summary>
		/// Produces compact XML with no declaration and no indentation, so encrypt receives only
		/// the element content.
		/// </summary>
		public string serialize(){
			var serializer = new XmlSerializer(typeof(GameSessionData));

			var settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;

            using (var textWriter = new StringWriter()) {
                using (var xmlWriter = XmlWriter.Create(textWriter, settings)) {
                    serializer.Serialize(xmlWriter, this);
                }
                return textWriter.ToString();
           }
		}
	}

	Canvas canvas;
	
	/// <summary>
	/// Set by loadGame, and until then Update returns at once.
	/// </summary>
	bool _betaStarted = false;
	
	GameSessionData gameSession = new GameSessionData();
	
	/// <summary>
	/// Stays true while initializeBeta reports scenes still streaming, so initialization is retried
	/// every frame.
	/// </summary>
	bool firstUpdate = true;
	
	/// <summary>
	/// Requests are handled first in, first out, and only the head is checked per frame, so a
	/// finished later request waits behind an unfinished earlier one.
	/// </summary>
	List<WWW> pendingRequests = new List<WWW>();

	bool startedLoadingScreen = false;
	
	float modeStartTime;

	protected override void Start () {
		ControllerBase.areWeInBeta = true;

		canvas = GetComponentInChildren<Canvas>();
		if(canvas == null){
			Debug.LogError("Beta canvas not found");
		}
		Debug.Log("Starting beta");
		// In the web player the page is expected to answer through facebookID and loadGame, and
		// elsewhere both are called directly with fixed values so play starts at once.
		if(Application.isWebPlayer){
			Application.ExternalCall("SaySomethingToUnity");
		}else{
			facebookID("info@studio.example");
			loadGame("Internal");
		}
		Debug.Log("Waiting for browser response");
	}
	
	public void facebookName(string name){
	}
	public void facebookID(string id){
		gameSession.id = id;
		Debug.Log("Browser responded with id: " + id);
	}
	public void facebookGender(string gender){
	}
	
	public void loadGame(string message){
		_betaStarted = true;
		Debug.Log("Load game was called by browser");
	}
	
	/// <summary>
	/// Returns false while any required streamed scene is not yet loadable, which keeps Update
	/// retrying, and outside the web player it skips those checks.
	/// </summary>
	bool initializeBeta(){
		if(!Application.isWebPlayer){
			Application.LoadLevel("LoadingScreen");
			canvas.enabled = false;
			return true;
		}
		if(!Application.CanStreamedLevelBeLoaded("ModeMenu")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("Common")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("001_InGame")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("002_ZoomInGUI")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("003_Rackup")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("004_Overview")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("005_Options")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("006_Stats")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("007_Fader")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("008_Confirmation")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("009_GlobalOverlay")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("010_CouponCode")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("011_Credits")){
			return false;
		}
		if(!Application.CanStreamedLevelBeLoaded("LoadingScreen")){
			return false;
		}
		
		Debug.Log("All levels are now available");
		// The loading screen and tutorial listener are set up only when the page URL matches. On a
		// mismatch an error is logged, yet true is still returned, so no retry follows.
		if(Application.absoluteURL == "http://beta.studio.example/cyclos%20web.unity3d"){
			canvas.enabled = false;
			Application.LoadLevel("LoadingScreen");
			registerEventListeners();
		}else{
			Debug.LogError("SECURITY CHECK FAILED: Absolute url is not expected: " + Application.absoluteURL);
		}
		
		postEvent(new CEGameEvent(CEGameEvent.Type.BetaStarted));
		
		return true;
	}

	void registerEventListeners(){
		registerEventListener(typeof(CETutorial), new Messenger.EventListener(tutorialEventListener), false);
	}

	void tutorialEventListener(ConvexEvent e){
		var tutorialEvent = e as CETutorial;
		if(tutorialEvent.type == CETutorial.Type.TutorialEnd){
			onTutorialEnd();
		}
	}

	void Update () {
		if(!_betaStarted){
			return;
		}
		
		if(firstUpdate){
			if(initializeBeta()){
				firstUpdate = false;
			}
		}

		// The break counts at most one began touch per frame, so two fingers landing together add
		// 1.
		foreach(Touch t in Input.touches){
			if(t.phase == TouchPhase.Began){
				gameSession.clickCount++;
				break;
			}
		}
		
		if(cameraBounds != null){
			gameSession.cameraMovement += cameraBounds.deltaUnits;
		}
		
		if(pendingRequests.Count > 0){
			WWW r = pendingRequests[0];
			if(r.isDone){
				onFinishedRequest(r);
				pendingRequests.Remove(r);
			}
		}
	}

	void onFinishedRequest(WWW r){
		if(r.error == null || r.error == string.Empty){
			Debug.Log("Finished uploading: \n" + r.text);
		}else{
			Debug.LogError(Application.absoluteURL + " : FAILURE IN HTTP REQUEST: " + r.error);
		}
	}
	



	/// <summary>
	/// Resets the per-mode counters and stamps the start time, which finalizeGameSession measures
	/// from: a start at 12.5 s and a game over at 47.5 s gives 35.
	/// </summary>
	protected override void onModeStart (){
		base.onModeStart ();
		modeStartTime = Time.time;
		gameSession.clickCount = 0;
		gameSession.cameraMovement = 0;
	}
	
	void onTutorialEnd(){
		// Without mode data there is nothing to finalize, so no report is sent.
		if(modeData == null){
			return;
		}
		finalizeGameSession();
		
		reportGameSession(gameSession);
	}


	protected override void onGameOver (){
		base.onGameOver ();

		if(modeData == null){
			return;
		}

		finalizeGameSession();
		
		reportGameSession(gameSession);
	}
	
	void finalizeGameSession(){
		gameSession.duration = Time.time - modeStartTime;
		gameSession.modePlayed = "" + modeData.type;
		gameSession.scoreAchieved = modeData.score;
	}
	
	/// <summary>
	/// Each report queues its own request, and the shared gameSession is serialized right away, so
	/// later changes to it don't alter the queued data.
	/// </summary>
	void reportGameSession(GameSessionData d){
		string encryptedData = encrypt(d.serialize());
		Debug.Log("SENT XML: " + d.serialize());
		
		WWWForm form = new WWWForm();
        form.AddField( "sessionData", encryptedData);
		
		WWW request = new WWW("http://beta.studio.example/submitGameSession.php", form);
		pendingRequests.Add(request);
	}
	
	/// <summary>
	/// Uses Rijndael with a 256-bit block, not the 128-bit AES block, so the receiver must decrypt
	/// with the same block size. PKCS7 pads to 32 bytes: a 40-byte message becomes 64 bytes and 88
	/// Base64 characters.
	/// </summary>
	public static string encrypt(string text){
		
		string key = "YOUR_32_CHAR_ENCRYPTION_KEY_HERE";
		string iv = "YOUR_32_CHAR_INITIAL_VECTOR_HERE";

		

		
		RijndaelManaged rijndaelCipher = new RijndaelManaged {
            Padding = PaddingMode.PKCS7,
            Mode = CipherMode.CBC,
            KeySize = 256,
            BlockSize = 256

        };
        // Key and IV are taken as ASCII bytes and must each come to 32 bytes to fit the 256-bit
        // key and block sizes.
        byte[] keyBytes = Encoding.ASCII.GetBytes(key);
        byte[] ivBytes = Encoding.ASCII.GetBytes(iv);
        ICryptoTransform transform = rijndaelCipher.CreateEncryptor(keyBytes, ivBytes);


        var ms = new MemoryStream();
        var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
        // ASCII encoding turns any non-ASCII character, such as one in the id, into '?' before
        // encryption.
        var data = Encoding.ASCII.GetBytes(text);
        cs.Write(data, 0, data.Length);
        // FlushFinalBlock writes the padded last block, and without it the output would lack its
        // final 32 bytes.
        cs.FlushFinalBlock();
        var encryptedData = ms.ToArray();
        return Convert.ToBase64String(encryptedData);


	}

	
	
	

}
