/*
 * Drives the social screen. It waits for the camera transition into the SOCIAL menu state, shows
 * the panels, logs in through SocialHelper if needed, and then builds three scrollable lists of
 * FriendInfo rows (top friends, top world players and inbox gifts) from SocialHelper.topFriend,
 * topWorld and gift. Each row's button joins btImageInSocialList, so every social button can be
 * disabled while a send or accept request is in flight and re-enabled by its callback. Profile
 * pictures come from the Facebook Graph API, are cached as PNG files and in friendIdToTextureDic,
 * and are pushed into every row that shares that user id. Profile details arrive through
 * LoadOtherProfileHandle, which routes them by an index tag; the same handler also syncs the
 * player's own profile with the cloud copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.IO;

public class SocialController : MonoBehaviour 
{
		
	/// <summary>
	/// Set once the transition into the social state has finished and the panels are shown. Update
	/// uses it so the open and close steps run only once per visit.
	/// </summary>
	private bool		inSocialTab	=	false;
	public GameObject	sendGiftPF;
	public GameObject	acceptGiftPF;
	public GameObject	leftSocialPanel;
	public GameObject	rightSocialPanel;
	public GameObject	panelLoading;
	public GameObject	friendPanel;
	public GameObject	friendGrid;
	public GameObject	worldPanel;
	public GameObject	worldGrid;
	public GameObject	inboxPanel;
	public GameObject	inboxGrid;
	public UIImageButton	friendBT;
	public UIImageButton	worldBT;
	public UIImageButton	inboxBT;
	public UILabel 		showTabLB;
	public UILabel		emptyInboxLB;
	public UILabel		emptyFriendLB;
	/// <summary>
	/// Buttons toggled together by DisabledAllSocialBT and EnabledAllSocialBT. The three setup
	/// methods add each row's sendGiftButton here, and the clear methods remove it before
	/// destroying the row.
	/// </summary>
	public List<UIImageButton> btImageInSocialList 	=	new List<UIImageButton>();
	public List<UIButton> btInSocialList 			=	new List<UIButton>();
	/// <summary>
	/// Name of the transition clip seen playing while entering the social state. Update opens the
	/// tab once that clip is no longer playing.
	/// </summary>
	private string clipStr 							= 	string.Empty;
	
	/// <summary>
	/// Rows of the friend tab. The dictionary below keys them by user id, so profile and picture
	/// callbacks can find the right row.
	/// </summary>
	List<GameObject> 		sendGiftBtList 							=	new List<GameObject>();
	Dictionary<string, FriendInfo> 	sendGiftIdToFriendInfoDic 				= new Dictionary<string, FriendInfo>();
	List<GameObject> 		acceptGiftBTList 							=	new List<GameObject>();
	/// <summary>
	/// Maps a gift sender's id to the request ids of that sender's inbox rows, since one sender can
	/// have several gifts. Each request id then leads to its row in
	/// acceptGiftInfoIdToFriendInfoDic.
	/// </summary>
	Dictionary<string, List<string>>	idToAcceptGiftInfoDic 		=	new Dictionary<string, List<string>>();
	Dictionary<string, FriendInfo> 	acceptGiftInfoIdToFriendInfoDic 			= 	new Dictionary<string, FriendInfo>();
	
	List<GameObject> 		worldBtList 							=	new List<GameObject>();
	Dictionary<string, FriendInfo> 	worldIdToFriendInfoDic 				=	new Dictionary<string, FriendInfo>();

	/// <summary>
	/// Tags passed to CustomManager.LoadOtherProfile and handed back to LoadOtherProfileHandle to
	/// say which list a profile belongs to. The handler also uses -1 and -2 for the player's own
	/// profile.
	/// </summary>
	int friendIndex		=	1;
	int inboxIndex		=	2;
	int worldIndex		=	3;
	
	float startSendGiftScrollViewPanelY;
	float startAcceptGiftScrollViewPanelY;
	
	/// <summary>
	/// Picture cache keyed by user id and shared by all three tabs. Rows built later take a cached
	/// texture at once, and the setup methods start a picture loader only while this cache holds
	/// fewer entries than the three lists together.
	/// </summary>
	Dictionary<string, Texture2D>	friendIdToTextureDic		=	new Dictionary<string, Texture2D>();
	Dictionary<string, Texture2D>	sendGiftIdToTextureDic		=	new Dictionary<string, Texture2D>();
	
	UIImageButton					currentBTTab;
	
	bool							isConnectedInternet;
	
	/// <summary>
	/// True from the start of a login until either SetUpSendGiftTab runs or the 30 second
	/// CountIsLogingin timeout fires. While it is set, OpenSocialTab shows the loading panel
	/// instead of starting a second login.
	/// </summary>
	bool							isLogingin;
	
	bool							isLogIn;
	
	HeroProfile						currentLoadMyProfile;
	LevelProfile					currentLoadMyLevelProfile;
	
	/// <summary>
	/// The row whose gift request is in flight, kept so FinishedSendGift can update that row's
	/// button. Only one request runs at a time because SendGift disables every social button first.
	/// </summary>
	FriendInfo						sendGiftBT;
	
	
	
	
	public void Awake()
	{
		// Records the starting y of the friend grid's scroll view parent before any layout changes
		// it.
		startSendGiftScrollViewPanelY		=	friendGrid.transform.parent.localPosition.y;
	}
	
	public void Start () 
	{
		// The panels stay hidden until Update sees the menu enter the SOCIAL state and the camera
		// transition end.
		leftSocialPanel.SetActive(false);
		rightSocialPanel.SetActive(false);
		
		CheckInternetConnect();
	}
	
	
	
	
	
	public void CheckInternetConnect()
	{
		isConnectedInternet	=	Application.internetReachability != NetworkReachability.NotReachable;
	}
	
	public void OnApplicationPause(bool pause)
	{
		
		// Reachability can change while the app is in the background, so it is read again on
		// resume.
		if (!pause) CheckInternetConnect();
	}
	
	
	
	
	public void DisabledAllSocialBT()
	{	
			
		Debug.Log(btImageInSocialList.Count);
		foreach(UIImageButton bt in btImageInSocialList)
		{
			// The null checks also skip buttons whose objects were destroyed, since a destroyed
			// Unity object compares equal to null.
			if (bt != null) bt.isEnabled	=	false;
		}
		
		foreach(UIButton bt in btInSocialList)
		{
			if (bt != null) bt.isEnabled	=	false;
		}
	}
	
	
	
	public void EnabledAllSocialBT()
	{
		foreach(UIImageButton bt in btImageInSocialList)
		{
			if (bt != null) bt.isEnabled	=	true;
		}
		
		foreach(UIButton bt in btInSocialList)
		{
			if (bt != null) bt.isEnabled	=	true;
		}
	}
	
	public void OpenSocialTab()
	{
		leftSocialPanel.SetActive(true);
		rightSocialPanel.SetActive(true);
		
		
		// Tabs are switched by position rather than by activation. The shown tab's scroll view
		// parent sits at the origin and the others at y 10000, so hidden lists keep their rows and
		// components active.
		worldPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
		inboxPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
		
		// With no login yet, a login is started unless one is already running; a running login
		// only brings the loading panel back into place. Either way the friend tab is selected
		// below.
		if (!isLogIn)
		{
			if (!isLogingin)
				LoginFacebook();
			else
			{	
				Debug.Log("isLogingin");
				panelLoading.transform.localPosition = Vector3.zero;
			}
		}
		
		// The selected tab's button stays disabled to mark the current tab, so the previous one is
		// re-enabled before friendBT takes its place.
		if (currentBTTab) currentBTTab.isEnabled	=	true;
		
		currentBTTab			=	friendBT;
		friendBT.isEnabled		=	false;
		showTabLB.text			=	TextManager.GetText("FriendMode");
		
		friendPanel.transform.parent.localPosition	=	Vector3.zero;
	}
	
	public void SetUpWhenLoginFinished()
	{
		isLogIn			=	true;	
		
	
		// Three requests run side by side. Each has its own callback that rebuilds one tab from
		// the SocialHelper list that request fills, and the 10 caps the friend and world lists.
		SocialHelper.GetTopFriend(SetUpSendGiftTab,10);
		SocialHelper.GetGift(SetUpInboxTab );
		SocialHelper.GetTopWorld(SetUpWorldTab, 10);	
		
	}
	
	
	public void Update()
	{		
		// On entering SOCIAL, find which of the four camera transitions is playing and open the
		// panels only after it stops, so the social UI does not appear mid-animation.
		if (!inSocialTab && MenuController.GetState() == "SOCIAL")
		{
			if (Camera.main.animation.IsPlaying("basttosocial_n"))	clipStr	=	"basttosocial_n";
			else if (Camera.main.animation.IsPlaying("maptosocial_n"))	clipStr	=	"maptosocial_n";
			else if (Camera.main.animation.IsPlaying("citytococial_n"))	clipStr	=	"citytococial_n";
			else if (Camera.main.animation.IsPlaying("herotosocial_n"))	clipStr	=	"herotosocial_n";
			
		
			// Until one of the clips has been seen playing there is nothing to wait for, so the
			// frame's work ends here.
			if (clipStr == string.Empty )	
				return;
				
			if ((clipStr == "basttosocial_n" && !Camera.main.animation.IsPlaying("basttosocial_n")) || (clipStr == "maptosocial_n" && !Camera.main.animation.IsPlaying("maptosocial_n")) || (clipStr == "citytococial_n" && !Camera.main.animation.IsPlaying("citytococial_n")) || (clipStr == "herotosocial_n" && !Camera.main.animation.IsPlaying("herotosocial_n")))
			{					
				
				OpenSocialTab();
				MoneyAndGemScript.EnabledMoneyAndGem(true);
					
				inSocialTab	=	true;
			}			
			
		}
		else if (inSocialTab && MenuController.GetState() != "SOCIAL")
		{
			leftSocialPanel.SetActive(false);
			rightSocialPanel.SetActive(false);
			panelLoading.transform.localPosition	=	new Vector3(0,10000,0);
			
			inSocialTab	=	false;	
		}
		
		
		
		// The empty-list labels are placed every frame: at y 10000 while the inbox or friend list
		// has rows, and at y 0 when it is empty.
		if (acceptGiftBTList.Count>0) emptyInboxLB.transform.localPosition			=	new Vector3(emptyInboxLB.transform.localPosition.x,10000,emptyInboxLB.transform.localPosition.z);
		else 												emptyInboxLB.transform.localPosition			=	new Vector3(emptyInboxLB.transform.localPosition.x,0,emptyInboxLB.transform.localPosition.z);
		
		if (sendGiftBtList.Count>0) 		emptyFriendLB.transform.localPosition		=	new Vector3(emptyFriendLB.transform.localPosition.x,10000,emptyFriendLB.transform.localPosition.z);
		else 												emptyFriendLB.transform.localPosition			=	new Vector3(emptyFriendLB.transform.localPosition.x,0,emptyFriendLB.transform.localPosition.z);
	}
	
	// Sub Panel
	
	public void ChangeSocialTab(GameObject btObj)
	{				
		// Substring throws unless the button's name is at least as long as "Button".
		string currentTab	=	btObj.name.Substring("Button".Length);
		
		
		if (currentBTTab) currentBTTab.isEnabled	=	true;
		
		if (btObj == inboxBT.gameObject)
		{
			currentBTTab			=	inboxBT;
			inboxBT.isEnabled		=	false;
			
			friendPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			// Each branch resets the scroll view after moving it to the origin, so the list is
			// shown from its start position.
			inboxPanel.transform.parent.localPosition	=	Vector3.zero;
			worldPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			
			(inboxPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).ResetPosition();
			
			showTabLB.text			=	TextManager.GetText("InboxMode");
		}
		else if (btObj == friendBT.gameObject)
		{
			currentBTTab			=	friendBT;
			friendBT.isEnabled		=	false;
			
			friendPanel.transform.parent.localPosition	=	Vector3.zero;
			inboxPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			worldPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			
			(friendPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).ResetPosition();
			
			showTabLB.text			=	TextManager.GetText("FriendMode");
		}
		else if (btObj == worldBT.gameObject)
		{		
			currentBTTab			=	worldBT;
			worldBT.isEnabled		=	false;		
			
			friendPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			inboxPanel.transform.parent.localPosition	=	new Vector3(0,10000,0);
			worldPanel.transform.parent.localPosition	=	Vector3.zero;
		
			(worldPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).ResetPosition();
			
			showTabLB.text			=	TextManager.GetText("WorldMode");
		}
	}
	
	
	///////////////////////////////////////////////////////////////  Login  /////////////////////////////////////////////////////////////////
	
	public void LoginFacebook()
	{
		// Connectivity is checked again because the stored flag may be stale. With no connection
		// only a popup appears, and isLogingin stays false.
		Debug.Log("in LoginFacebook");
		CheckInternetConnect();
		if (isConnectedInternet)
		{
			panelLoading.transform.localPosition	=	Vector3.zero;
			SocialHelper.Login(AfterLogin);
			isLogingin			=	true;
			// If SetUpSendGiftTab has not run within 30 seconds, CountIsLogingin clears the flag
			// so opening the tab can start a new login. SetUpSendGiftTab cancels this timer.
			Invoke("CountIsLogingin", 30);
		}
		else
		{
			PopupSSController.ShowPopupSS("No Internet Connect");
		}
	}
	
	public void CountIsLogingin()
	{
		isLogingin			=	false;		
	}
	
	public void AfterLogin( bool succeeded  )
	{
		Debug.Log("in AfterLogin [succeeded]: "+succeeded);
		if (succeeded)
		{
			Debug.Log("[meId]: "+SocialManager.meId);
			// On success the player's id is stored and the connection is remembered in
			// PlayerPrefs. Then the own-profile check (tag -1), the score upload and the three tab
			// requests start.
			DataManager.fbId = SocialManager.meId;
			PlayerPrefs.SetInt("FacebookConnected", 1);
			
			CustomManager.LoadOtherProfile(SocialManager.meId, -1, LoadOtherProfileHandle);
			SocialHelper.SendScore(ExpCalculator.GetExp());
			SetUpWhenLoginFinished();			
		}
		else
		{
			// On failure the loading overlay moves to y 10000, and isLogingin stays set until the
			// timeout clears it.
			panelLoading.transform.localPosition	= new Vector3(0,10000,0);
			PopupSSController.ShowPopupSS("login fail");
		}
	}
	
	public void LoadOtherProfileData(string fbId, int index)
	{
		CustomManager.LoadOtherProfile(fbId, index, LoadOtherProfileHandle);
	}
	
	public void LoadOtherProfileHandle(string fbId, int index, HeroProfile profile, LevelProfile levelProfile)
	{
		if (index == -1)// Load My Profile
		{
			// Example: a local hero at level 5 with 200 exp and a cloud profile at level 5 with
			// 150 exp meet the last test, so the local data is uploaded. A missing cloud profile
			// or a lower cloud level also triggers the upload.
			if (profile == null || profile.Level < DataManager.hero.Level || (DataManager.hero.Level == profile.Level && DataManager.hero.Exp > profile.Exp)) 
				StartCoroutine(DataManager.SaveToCloud(null));		
		}
		else if (index == -2)// Load Date Confirm
		{
			// Tag -2 comes from LoadMyData. The cloud profile is held until the player confirms,
			// and only then does AcceptLoadData apply it; the message's [lv], [money] and [gem]
			// markers are filled from the cloud profile.
			if (profile == null) PopupSSController.ShowPopupSS("NoDataOnProgramingCloud");
			else
			{
				panelLoading.transform.localPosition	= new Vector3(0,10000,0);
				string text	=	TextManager.GetText("HaveDataOnProgramingCloud");
				
				text	=	text.Replace("[lv]", profile.Level+"");
				text	=	text.Replace("[money]", profile.Money+"");
				text	=	text.Replace("[gem]", profile.Gem+"");
				
				currentLoadMyProfile		=	profile;
				currentLoadMyLevelProfile	=	levelProfile;		
				PopupSSController.ShowDialogPopupSSDontGetText(text, AcceptLoadData );
			}	
		}
		else if (index == friendIndex)
		{
			// The ContainsKey check ignores a profile whose row was cleared before the profile
			// arrived.
			if (sendGiftIdToFriendInfoDic.ContainsKey(fbId)) sendGiftIdToFriendInfoDic[fbId].SetupDetail (profile, levelProfile);
		}	
		else if (index == worldIndex)
		{
			if (worldIdToFriendInfoDic.ContainsKey(fbId)) worldIdToFriendInfoDic[fbId].SetupDetail (profile, levelProfile);
		}
	}
	
	
	
	 ///////////////////////////////////////////////////////////////  Send Gift  /////////////////////////////////////////////////////////////////
	
	public void ClearSendGiftBTList()
	{
		
		// With no rows the method returns before clearing sendGiftIdToFriendInfoDic, so the
		// dictionary is left as it is.
		if (sendGiftBtList.Count == 0) return;
		
		foreach(GameObject bt in sendGiftBtList)
		{
			// Each row's button leaves btImageInSocialList first, so the enable and disable loops
			// never reach buttons of destroyed rows. DestroyImmediate removes the row at once
			// rather than at frame end, before new rows go into the same grid.
			btImageInSocialList.Remove( (bt.GetComponent(typeof(FriendInfo)) as FriendInfo).sendGiftButton );
			DestroyImmediate(bt);
		}
		
		sendGiftBtList.Clear();
		sendGiftIdToFriendInfoDic.Clear();
	}
	
	//////////////////////////////////////// friend tab /////////////////////////////////////////
	public void SetUpSendGiftTab()
	{
		// Old rows are cleared before rebuilding, so a repeated callback replaces the list rather
		// than adding to it. This callback also ends the login wait by cancelling the timeout and
		// clearing isLogingin.
		ClearSendGiftBTList();
		panelLoading.transform.localPosition = new Vector3(0,10000,0);
		
		if (IsInvoking("CountIsLogingin")) CancelInvoke("CountIsLogingin");
		isLogingin							=	false;
		
		Debug.Log("in SetUpSendGiftTab [topFriend]: "+SocialHelper.topFriend.Count);
		if (SocialHelper.topFriend.Count > 0)
		{			
			
			foreach(UserInfo userInfo in SocialHelper.topFriend)
			{
				GameObject btObj				=	NGUITools.AddChild(friendGrid, sendGiftPF	)	;				
				FriendInfo btCo				=	btObj.GetComponent(typeof(FriendInfo))as FriendInfo;
				
				(btObj.GetComponent(typeof(UIDragScrollView)) as UIDragScrollView).scrollView	=	friendGrid.transform.parent.gameObject.GetComponent(typeof(UIScrollView)) as UIScrollView;
			
				btImageInSocialList.Add(btCo.sendGiftButton);
				
				if (friendIdToTextureDic.ContainsKey(userInfo.id))	btCo.SetTexture(friendIdToTextureDic[userInfo.id]);
				btCo.SetInfo(userInfo, gameObject, true);
				
				sendGiftBtList.Add(btObj);
				// Add throws on a repeated key, so each id may appear only once in topFriend.
				sendGiftIdToFriendInfoDic.Add(userInfo.id, btCo);
				
				// Each row requests its profile with friendIndex, so LoadOtherProfileHandle can
				// fill this row's details when the profile arrives.
				LoadOtherProfileData(userInfo.id, friendIndex);
				
				(friendGrid.GetComponent(typeof(UIGrid)) as UIGrid).repositionNow			=	true;
			}
		}
		
		// Example: 10 world, 4 friend and 2 gift entries sum to 16, so a cache of 12 textures
		// starts the loader, which then skips ids already cached.
		if (friendIdToTextureDic.Count < SocialHelper.topWorld.Count+SocialHelper.topFriend.Count+SocialHelper.gift.Count) StartCoroutine(LoadSendGiftProfilePicture());
		
		// Scrolling is turned on only when there are more than three rows; with three or fewer the
		// list stays fixed.
		if (sendGiftBtList.Count>3) (friendPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	true;
		else (friendPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	false;
		
	}
	
	///////////////////////////////////////// world tab ////////////////////////////////////////
	
	public void ClearWorldBTList()
	{
				
		// Unlike the other clear methods, this one empties the dictionary even when there are no
		// rows.
		if (worldBtList.Count == 0) worldIdToFriendInfoDic.Clear();
		else
		{
			foreach(GameObject bt in worldBtList)
			{
				btImageInSocialList.Remove( (bt.GetComponent(typeof(FriendInfo)) as FriendInfo).sendGiftButton );
				DestroyImmediate(bt);
			}
			
			worldBtList.Clear();
			worldIdToFriendInfoDic.Clear();
		}
	}
	
	public void SetUpWorldTab()
	{
		ClearWorldBTList();
		
		if (SocialHelper.topWorld.Count > 0)
		{			
			
			foreach(UserInfo userInfo in SocialHelper.topWorld)
			{
				GameObject btObj				=	NGUITools.AddChild(worldGrid, sendGiftPF	)	;				
				FriendInfo btCo				=	btObj.GetComponent(typeof(FriendInfo))as FriendInfo;
				
				(btObj.GetComponent(typeof(UIDragScrollView)) as UIDragScrollView).scrollView	=	worldGrid.transform.parent.gameObject.GetComponent(typeof(UIScrollView)) as UIScrollView;
				
				btImageInSocialList.Add(btCo.sendGiftButton);
						
				if (friendIdToTextureDic.ContainsKey(userInfo.id))	btCo.SetTexture(friendIdToTextureDic[userInfo.id]);
				// The last argument is false here and true for the friend tab; its effect lies
				// inside FriendInfo.SetInfo.
				btCo.SetInfo(userInfo, gameObject, false);
				
				worldBtList.Add(btObj);
				worldIdToFriendInfoDic.Add(userInfo.id, btCo);
				
				LoadOtherProfileData(userInfo.id, worldIndex);
				
				(worldGrid.GetComponent(typeof(UIGrid)) as UIGrid).repositionNow			=	true;
			}
		}
		
		if (friendIdToTextureDic.Count < SocialHelper.topWorld.Count+SocialHelper.topFriend.Count+SocialHelper.gift.Count) StartCoroutine(LoadProfilePicture());
		
		if (worldBtList.Count>3) (worldPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	true;
		else (worldPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	false;
	}
	
	
	public IEnumerator LoadProfilePicture()
	{
		// Cached pictures live in an img folder, under persistentDataPath on devices and under
		// dataPath in the editor. The folder is created up front for the device path, and again
		// before each write for either path.
		if (!Directory.Exists(Path.Combine (Application.persistentDataPath ,"img")))
			Directory.CreateDirectory(Path.Combine (Application.persistentDataPath ,"img"));
		
		
		foreach(UserInfo userInfo in SocialHelper.topWorld)
		{
			// An id that is already cached only needs its texture applied to its world row.
			if (friendIdToTextureDic.ContainsKey(userInfo.id))
			{
				worldIdToFriendInfoDic[userInfo.id].SetTexture( friendIdToTextureDic[userInfo.id]);
				continue;
			}
			
			string path	=	null;
			
			if (Application.isEditor)
				path	=	Path.Combine (Application.dataPath ,"img/"+userInfo.id.ToString()+ ".png");
			else
				path	=	Path.Combine (Application.persistentDataPath ,"img/"+userInfo.id.ToString()+ ".png");
			
			// On a cache miss, the picture request returns JSON whose data holds is_silhouette and
			// url, and a real picture is downloaded and written as PNG to path. The row's texture
			// is set by the separately started LoadImageFormServer, which fetches the same picture
			// and fills every row with this id.
			if (!File.Exists(path))
			{
				WWW www	=	new WWW("https://graph.facebook.com/"+userInfo.id+"/picture?redirect=false&width=120&height=120");		
					
				yield return www;
				
				if (www.error != null)
				{		
					Debug.Log("error: "+www.error );
				}
				else
				{
					StartCoroutine(LoadImageFormServer(userInfo.id));
					
					var	result		=	Json.Deserialize(www.text) as IDictionary;
					
					var	data		=	result["data"] as IDictionary;
					
					// Default silhouette pictures are neither saved nor applied.
					if (!(bool)data["is_silhouette"])
					{	
						WWW	imgUrl		=	new WWW(data["url"] as string);
						yield return imgUrl;
					
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						System.IO.File.WriteAllBytes(path, imgUrl.texture.EncodeToPNG() );
					}
				}
				
			}
			else
			{
				// LoadImage replaces the 50 by 50 starting size with the file's own image size.
				var tex 														= 	new Texture2D(50, 50);
				tex.LoadImage( System.IO.File.ReadAllBytes(path) );
				
				yield return tex;
				
				// Another coroutine may have cached this id between yields, so the key is checked
				// before Add.
				if (!friendIdToTextureDic.ContainsKey(userInfo.id))	friendIdToTextureDic.Add(userInfo.id, tex);
				worldIdToFriendInfoDic[userInfo.id].SetTexture (tex);
			}

		}
	}
	
	public IEnumerator LoadSendGiftProfilePicture()
	{
		if (!Directory.Exists(Path.Combine (Application.persistentDataPath ,"img")))
			Directory.CreateDirectory(Path.Combine (Application.persistentDataPath ,"img"));
			
		
		// Follows the same steps as LoadProfilePicture but for topFriend rows. Cached ids are
		// skipped outright because SetUpSendGiftTab already applied their textures.
		foreach(UserInfo userInfo in SocialHelper.topFriend)
		{
			
			if (friendIdToTextureDic.ContainsKey(userInfo.id))
			{
				continue;
			}
			
			string path	=	null;
			
			if (Application.isEditor)
				path	=	Path.Combine (Application.dataPath ,"img/"+userInfo.id.ToString()+ ".png");
			else
				path	=	Path.Combine (Application.persistentDataPath ,"img/"+userInfo.id.ToString()+ ".png");
			
			if (!File.Exists(path))
			{
				WWW www	=	new WWW("https://graph.facebook.com/"+userInfo.id+"/picture?redirect=false&width=120&height=120");		
					
				yield return www;
				
				if (www.error != null)
				{		
					Debug.Log("error: "+www.error );
				}
				else
				{
					StartCoroutine(LoadImageFormServer(userInfo.id));
					
					var	result		=	Json.Deserialize(www.text) as IDictionary;
					
					var	data		=	result["data"] as IDictionary;
					
					if (!(bool)data["is_silhouette"])
					{	
						WWW	imgUrl		=	new WWW(data["url"] as string);
						yield return imgUrl;
					
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						System.IO.File.WriteAllBytes(path, imgUrl.texture.EncodeToPNG() );
					}
				}
				
			}
			else
			{
				var tex 														= 	new Texture2D(50, 50);
				tex.LoadImage( System.IO.File.ReadAllBytes(path) );
				
				yield return tex;
				
				if (!friendIdToTextureDic.ContainsKey(userInfo.id))	friendIdToTextureDic.Add(userInfo.id, tex);
				sendGiftIdToFriendInfoDic[userInfo.id].SetTexture (tex);
			}

		}
	}
	
	public IEnumerator LoadImageFormServer(string id)
	{
						
		WWW	www	=	new WWW("https://graph.facebook.com/"+id+"/picture?redirect=false&width=120&height=120");		
			
		yield return www;
		
		if (www.error != null)
		{		
			Debug.Log("error: "+www.error );
		}
		else
		{				
			var	result		=	Json.Deserialize(www.text) as IDictionary;
			
			var	data		=	result["data"] as IDictionary;
			
			// The downloaded texture is cached and then applied to whichever rows exist for this
			// id: the friend row, every inbox row from this sender, and the world row.
			if (!(bool)data["is_silhouette"])
			{	
				WWW	imgUrl		=	new WWW(data["url"] as string);
				yield return imgUrl;
			
				Texture2D tex	=	imgUrl.texture;
				if (!friendIdToTextureDic.ContainsKey(id))	friendIdToTextureDic.Add(id, tex);
				
				if (sendGiftIdToFriendInfoDic.ContainsKey(id)) sendGiftIdToFriendInfoDic[id].SetTexture (tex);
				
				if(idToAcceptGiftInfoDic.ContainsKey(id))
				{
					foreach(string reqId in idToAcceptGiftInfoDic[id])
					{
						acceptGiftInfoIdToFriendInfoDic[reqId].SetTexture (tex);
					}
				}
				
				if (worldIdToFriendInfoDic.ContainsKey(id)) worldIdToFriendInfoDic[id].SetTexture (tex);	
			}
		}
	}
	
	///////////////////////////////////////////////////////////////  Accept Gift  /////////////////////////////////////////////////////////////////
	
	public void ClearAcceptGiftBTList()
	{
		// Removes the rows and empties both inbox maps, but does nothing at all when there are no
		// rows.
		if (acceptGiftBTList.Count == 0) return;
		
		foreach(GameObject bt in acceptGiftBTList)
		{
			btImageInSocialList.Remove( (bt.GetComponent(typeof(FriendInfo)) as FriendInfo).sendGiftButton );
			DestroyImmediate(bt);
		}
		
		acceptGiftBTList.Clear();
		acceptGiftInfoIdToFriendInfoDic.Clear();
		idToAcceptGiftInfoDic.Clear();
	}
	
	//////////////////////////////////////////// Inbox Tab ////////////////////////////////////////
	
	public void SetUpInboxTab()
	{
		// Called after login and again after each accept, so the inbox is always rebuilt from the
		// current SocialHelper.gift.
		ClearAcceptGiftBTList();	
		
		Debug.Log("in SetUpInboxTab [gift]: "+SocialHelper.gift.Count);
		if (SocialHelper.gift.Count > 0)
		{			
			
			foreach(RequestInfo reqInfo in SocialHelper.gift)
			{
				GameObject btObj				=	NGUITools.AddChild(inboxGrid, acceptGiftPF	)	;				
				FriendInfo btCo					=	btObj.GetComponent(typeof(FriendInfo))as FriendInfo;
				
				(btObj.GetComponent(typeof(UIDragScrollView)) as UIDragScrollView).scrollView	=	inboxGrid.transform.parent.gameObject.GetComponent(typeof(UIScrollView)) as UIScrollView;
			
				btImageInSocialList.Add(btCo.sendGiftButton);
				
				// Inbox rows are keyed by request id, but pictures are keyed by the sender's id.
				if (friendIdToTextureDic.ContainsKey(reqInfo.sender))	btCo.SetTexture(friendIdToTextureDic[reqInfo.sender] );
				btCo.SetInfo(reqInfo, gameObject);
				// Each row's name is filled by its own Graph request.
				StartCoroutine(GetNameAcceptGift(btCo));
				
				acceptGiftBTList.Add(btObj);
				acceptGiftInfoIdToFriendInfoDic.Add(reqInfo.id, btCo);
				
				// Example: gifts r1 and r2 from sender s give s → [r1, r2], so a picture for s
				// reaches both rows.
				if (!idToAcceptGiftInfoDic.ContainsKey(reqInfo.sender)) idToAcceptGiftInfoDic[reqInfo.sender]	=	new List<string>();
				idToAcceptGiftInfoDic[reqInfo.sender].Add(reqInfo.id);
				
				
				(inboxGrid.GetComponent(typeof(UIGrid)) as UIGrid).repositionNow			=	true;
			}
		}
		
		if (friendIdToTextureDic.Count < SocialHelper.topWorld.Count+SocialHelper.topFriend.Count+SocialHelper.gift.Count) StartCoroutine(LoadAcceptGiftProfilePicture());
	
		// Uses the same threshold as the other tabs: scrolling only with more than three rows.
		if (acceptGiftBTList.Count>3) 
		{
			(inboxPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	true;
			
			Debug.Log("inboxPanel true");
		}
		
		else 
		{
			(inboxPanel.GetComponent(typeof(UIScrollView)) as UIScrollView).enabled	=	false;
			
			Debug.Log("inboxPanel false");
		}
		
	}
	
	public IEnumerator GetNameAcceptGift(FriendInfo btCo)
	{
		Debug.Log("in GetNameAcceptGift");
		
		// Requests the Graph user object for the row's id; an error leaves the row's name
		// unchanged.
		WWW	www	=	new WWW("https://graph.facebook.com/"+btCo.id);		
			
		yield return www;
		
		if (www.error == null)
		{	
			var	result			=	Json.Deserialize(www.text) as IDictionary;	
			btCo.SetName(result["first_name"] as string, result["last_name"] as string);
		}
	}
	
	
	public IEnumerator LoadAcceptGiftProfilePicture()
	{
		if (!Directory.Exists(Path.Combine (Application.persistentDataPath ,"img")))
			Directory.CreateDirectory(Path.Combine (Application.persistentDataPath ,"img"));
			
		
		
		// Follows the same caching steps, keyed by sender. A file hit is applied to every inbox
		// row from that sender.
		foreach(RequestInfo reqInfo in SocialHelper.gift)
		{
			
			if (friendIdToTextureDic.ContainsKey(reqInfo.sender))
			{
				continue;
			}
			
			string path	=	null;
			
			if (Application.isEditor)
				path	=	Path.Combine (Application.dataPath ,"img/"+reqInfo.sender.ToString()+ ".png");
			else
				path	=	Path.Combine (Application.persistentDataPath ,"img/"+reqInfo.sender.ToString()+ ".png");
			
			if (!File.Exists(path))
			{
				WWW www	=	new WWW("https://graph.facebook.com/"+reqInfo.sender+"/picture?redirect=false&width=120&height=120");		
					
				yield return www;
				
				if (www.error != null)
				{		
					Debug.Log("error: "+www.error );
				}
				else
				{
					StartCoroutine(LoadImageFormServer(reqInfo.sender));
					
					var	result		=	Json.Deserialize(www.text) as IDictionary;
					
					var	data		=	result["data"] as IDictionary;
					
					if (!(bool)data["is_silhouette"])
					{	
						WWW	imgUrl		=	new WWW(data["url"] as string);
						yield return imgUrl;
					
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						System.IO.File.WriteAllBytes(path, imgUrl.texture.EncodeToPNG() );
					}
				}
				
			}
			else
			{
				var tex 														= 	new Texture2D(50, 50);
				tex.LoadImage( System.IO.File.ReadAllBytes(path) );
				
				yield return tex;
				
				if (!friendIdToTextureDic.ContainsKey(reqInfo.sender))	friendIdToTextureDic.Add(reqInfo.sender, tex);
				if (idToAcceptGiftInfoDic.ContainsKey(reqInfo.sender)) 
				{
					foreach(string reqId in idToAcceptGiftInfoDic[reqInfo.sender])
					{
						acceptGiftInfoIdToFriendInfoDic[reqId].SetTexture (tex);
					}
				}
			}

		}
	}
	
	public void SendGift(GameObject btObj)
	{	
		// The clicked button's parent carries the row's FriendInfo, whose id is sent as the gift's
		// receiver.
		FriendInfo btInfo			=	btObj.transform.parent.GetComponent(typeof(FriendInfo)) as FriendInfo;
		
		// All social buttons stay disabled until FinishedSendGift re-enables them.
		DisabledAllSocialBT();
		
		sendGiftBT		=	btInfo;
		
		SocialHelper.SendGift(FinishedSendGift, btInfo.id);
	}
	
	public void FinishedSendGift(bool succeeded, int delay)
	{
		Debug.Log ("in FinishedSendGift [succeeded]: "+succeeded+" [delay]: "+delay);
		// SetBT receives both the result and the delay value reported by SocialHelper.
		PopupSSController.ShowPopupSS( !succeeded ? "failDelay" :"SendGiftSucceded");
		
		sendGiftBT.SetBT(succeeded, delay);
		if (succeeded)	StatManager.LogEvent("Send", "Gift", 1);
		
		EnabledAllSocialBT();
		
	}
	
	
	public void AcceptGift(GameObject btObj)
	{	
		Debug.Log("in AcceptGift");
		FriendInfo btInfo			=	btObj.transform.parent.GetComponent(typeof(FriendInfo)) as FriendInfo;
		
		DisabledAllSocialBT();
		
		Debug.Log("[reqId]: "+btInfo.reqId);
		
		// The clicked button stays disabled and the loading overlay stays shown until the callback
		// runs. The row's request id identifies which gift is accepted.
		SocialHelper.AcceptGift(FinishedAcceptGift, btInfo.reqId);
		(btObj.GetComponent(typeof(UIImageButton)) as UIImageButton).isEnabled = false;
		
		panelLoading.transform.localPosition	= Vector3.zero;
		
	}
	
	public void FinishedAcceptGift(bool succeeded, string detail)
	{
		Debug.Log ("in FinishedAcceptGift [succeeded]: "+succeeded+" [detail]: "+detail);
		// The inbox is requested again on both success and failure, and SetUpInboxTab rebuilds it
		// when the reply arrives.
		SocialHelper.GetGift(SetUpInboxTab );
		panelLoading.transform.localPosition	= new Vector3(0,10000,0);
		
		int giftGem		=	0;
		if (succeeded)
		{
			// Examples: an empty detail gives 1 gem, and "Diamond=5" splits on '=' into Diamond
			// and 5, giving 5. Any other prefix gives 0 gems, and a non-numeric amount makes
			// int.Parse throw.
			if (detail == string.Empty)	giftGem	=	1;
			else
			{
				string[] str	=	detail.Split("="[0]);
				if (str[0] == "Diamond")		giftGem	=	int.Parse(str[1]);
			}
			
			string text		=	TextManager.GetText("getGem");
			text	=	text.Replace("[gem]", giftGem+""); 
			PopupSSController.ShowPopupDontGetText(text);
			
			
			// The new gem total is saved and the on-screen counters are refreshed.
			DataManager.hero.Gem	=	DataManager.hero.Gem+giftGem;
			DataManager.SaveProfile();
			
			MoneyAndGemScript.SetMoneyAndGem();
			StatManager.LogEvent("Accept", "Gift", 1);
		}
		else
		{
			PopupSSController.ShowPopupSS("Fail detail = "+detail);
		}
		
		EnabledAllSocialBT();
	}
	
	public void InviteFriend()
	{
		Debug.Log("InviteFriend");
		ShareManager.Invite (InviteHandler );
	}
	
	public void InviteHandler ( bool succeeded, int totalInvite )
	{
		Debug.Log ("succeeded = "+succeeded+", totalInvite = "+totalInvite);
		if (succeeded)
		{
			string text		=	TextManager.GetText("resultInvite");
			// Each invite is worth 10 money, so 3 invites give 30, which is shown in the message
			// and added to the hero.
			text			=	text.Replace("[money]", (10*totalInvite)+"");
			PopupSSController.ShowPopupDontGetText(text);
			
			DataManager.hero.Money	+=	(totalInvite*10);
			DataManager.SaveProfile();
			
			MoneyAndGemScript.SetMoneyAndGem();
		}
	}
	
	public void PostOnWall()
	{
		Debug.Log("PostOnWall");
		ShareManager.PostRecommend( DialogHandler );
	}
	
	public void DialogHandler(bool succeeded)
	{
		if (succeeded)	Debug.Log("succeeded");
		else 											Debug.Log("failed");
		
	}
	
	public void OpenFacebook()
	{
		Debug.Log("OpenFacebook");
		ShareManager.OpenFacebookURL();
	}
	
	
	
	public void LoadMyData()
	{
		Debug.Log("LoadMyData");
		
		// Tag -2 routes the result to the confirmation branch of LoadOtherProfileHandle, which
		// hides this overlay when a profile is found.
		CustomManager.LoadOtherProfile(SocialManager.meId, -2, LoadOtherProfileHandle);
		
		panelLoading.transform.localPosition	= Vector3.zero;
	}
	
	public void AcceptLoadData()
	{
		// Replaces the local hero and level data with the cloud copy held from the -2 load, saves
		// it, and reloads the current scene so everything reads the new data. The coroutine is
		// started by name, so the string must match its name.
		DataManager.hero	=	currentLoadMyProfile;
		DataManager.level	=	currentLoadMyLevelProfile;
		DataManager.SaveProfile();
		StartCoroutine("FadeAndLoadScene");
	}
	
	public IEnumerator FadeAndLoadScene()
	{
		BlackAlphaController.FadeOut(0.5f);
		// The wait is slightly longer than the 0.5 second fade, so the fade has finished before
		// the scene reloads.
		yield return new WaitForSeconds(0.6f);
		Application.LoadLevel(Application.loadedLevelName);
	}
}
