/*
 * Runs one hidden-object scene: it gathers the HiddenObjects under one chosen controller, gives
 * each a label text read from a CSV, and on first play saves a random list of which objects to
 * seek, which every later visit reloads so the choice stays the same. Clicking an object starts an
 * AnimateToHOInventory that flies it to its label; Update ticks these, and when one ends
 * InventoryAnimationDone marks the item found, saves progress and checks for a win. Label clicks
 * go to ClickText for hints, and spam hotspots go to SpamCheck, which blocks input after rapid
 * taps. In Start, ReadStringsCSV and ReadPrefab must run before labels are assigned, because
 * ReadPrefab reorders the item list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.IO;

/// <summary>
/// Links one scene object to its label, display text and strike-through mark; ObjFound is set by
/// HiddenObjectFound and read by CheckWin and the hint code.
/// </summary>
[Serializable]
public class	HiddenObjectItem {
	public HiddenObjects 	SceneObj;
	public HiddenObjectText	TextObj;
	public string 	textString;
	public string	name;
	public GameObject	strikeThrough;
	public bool			ObjFound;
	public HiddenObjectItem() {
    }
	public void Log() {
    }
}

public class	HiddenObjectGame : MonoBehaviour {
	
	/// <summary>
	/// Prefix of the save keys for the chosen controller index and the once-only prefab flag.
	/// </summary>
	public	string					objGUID = System.Guid.NewGuid().ToString();
	public	TextAsset				StringsCSV;
	/// <summary>
	/// Order matters: after ReadPrefab the first ObjectCount entries are the objects the player
	/// must find.
	/// </summary>
	private List<HiddenObjectItem>	m_hiddenObjs = new List<HiddenObjectItem>();
	private ArrayList				m_animToInvs = new ArrayList();
	public	GameObject[]			SceneObjectController;
	public	int						randomLevelNum = -1;
	private	GameObject				ObjectNameController;
	public	HotSpot					SpamController;
	public	HotSpot[]				xtraSpamCtrl;
	private GameObject				InventoryMaster;
	private	float					SpamTime		= 2.0f;
	private	float					SpamHideTime	= 1.0f;
	public	GameObject				strikeThrough;
	/// <summary>
	/// -1 means no tap window is open; SpamCheck starts counting from 1.
	/// </summary>
	private	int						TapCount 		= -1;
	public	int						TotalTapCount 	= -1;
	public	int						MissedTap 		= 5;
	public	bool					MultiObjectGame;
	public	ActionOnHelper			ActionOnWin;
	private GameObject				HOBarController;
    private Vector3                 InvOrigPosition;
    private GameObject              hintObjController;
    private GameObject              hintBox;
	public	bool					usedGameHint;
    private Vector3                 hintObjPos;
    private Vector3                 silHintObjPos;
    public  GameObject              hintObj;
    private float                   hintStartTime;
    private Vector3					colliderClosed;
    private List<string>            activeList;
	public	bool					hintClicked;
	public int						Player1Score 	= 0;
	public int						Player2Score 	= 0;
	private float					TapStartTime;
	public	Color	            	MultiTouchColor	= new Color(0.0f, 0.0f, 1.0f);
	private	bool					Spammed;
	/// <summary>
	/// ObjectCount is how many objects are sought; NumberRemaining is the saved count still to find
	/// and is shown on the map button.
	/// </summary>
	public	int						ObjectCount 			= 12;
	public	int						NumberRemaining 		= 12;
	private int						MPTime;
	private float	    			StartTime;
    private Vector3                 ScaleFrom;
    private Vector3                 ScaleTo;
    public bool                     gameWon;
	
	/// <summary>
	/// Each frame times out hints, advances fly-to-inventory animations and lifts the spam blocker.
	/// </summary>
	void 	Update() {
        if(hintObj != null || usedGameHint)
        {
            float CurTime = Time.time;
            // A hint stays up for 3 seconds from hintStartTime; both flags are cleared before
            // HideHint, so it restores the particle and silhouette.
            if(CurTime >= (hintStartTime + 3))
            {
                hintClicked = false;
                usedGameHint = false;
                HideHint();
            }
        }
		// Finished animations are removed after the foreach ends, because removing from the
		// ArrayList while enumerating it would throw; at most one is removed per frame, the last
		// to finish in list order.
		if ((null != m_animToInvs) && (m_animToInvs.Count > 0)) {
            AnimateToHOInventory    theWinner = null;
            foreach (AnimateToHOInventory item in m_animToInvs) {
				if (item.OnUpdate()) {
					theWinner = item;
   				}
			}
			if(theWinner != null)
			{
				m_animToInvs.Remove(theWinner);
			}
		}

		if(Spammed)
		{
			float CurTime = Time.time;
			// SpamCheck resets TapStartTime when it blocks, so the blocker hides SpamHideTime (1
			// s) after the block began.
			if(CurTime >= (TapStartTime + SpamHideTime))
			{
				InventoryController.instance.SpamBlocker.Hide(true,true);
				Spammed = false;
			}
		}
	}

	void Awake() {
		InventoryMaster = GameObject.Find("Inventory");
		InventoryController.instance.QuickHideInventory();
		if(InventoryMaster != null && HOBarController != null)
			HOBarController.transform.parent = InventoryMaster.transform;
        hintObjController = GameObject.Find("HintObjCTRL");
        hintBox = GameObject.Find("HintBox");
		if(SceneController.instance.Multiplayer)
		{
			// In multiplayer the timer length is read from PlayerPrefs and the start time is
			// stored alongside it.
			MPTime		= PlayerPrefs.GetInt("MPTimer");
			StartTime	= Time.time;
		}
	}

	void Start() {
		// The saved remaining count wins over the inspector value, which only serves as the
		// default.
		NumberRemaining	= GameSave.GetChapterInt(SceneController.instance.GetCurrentLevelName()+"_Remaining",NumberRemaining);
		ActionOnWin.ZoomControl	= ZoomState.Reset;
		HiddenObjects[] theScenesObjs;
		if(MultiObjectGame)
		{
			InventoryController.instance.MultiObjectOveraly.transform.position = InventoryController.instance.TextBar.transform.position;
			InventoryController.instance.MultiObjectOveraly.transform.parent	= InventoryController.instance.TextBar.transform;
			InventoryController.instance.MultiObjectCount.Text	= NumberRemaining.ToString();
			// With no saved choice (-1), a controller is picked at random.
			if(GameSave.GetChapterInt(objGUID+"_objcontrol",-1) == -1)
			{
				// Only when no controller index is saved yet is one drawn at random;
				// ConstructPrefab then saves it, so later visits reuse the same set.
				UnityEngine.Random.seed	= (int)(Time.time * 1000f);
        		// Random.Range with ints excludes the upper bound, giving an index from 0 to
        		// Length - 1.
        		randomLevelNum	= UnityEngine.Random.Range(0,SceneObjectController.Length);
			}
			else
				randomLevelNum	= GameSave.GetChapterInt(objGUID+"_objcontrol",0);
			theScenesObjs 				= SceneObjectController[randomLevelNum].GetComponentsInChildren<HiddenObjects>();
			InventoryController.instance.MultiObjectText.Text= SceneObjectController[randomLevelNum].name;
			
		}
		else
		{
			// Single-object games always use the first controller.
			randomLevelNum	= 0;
			theScenesObjs 	= SceneObjectController[randomLevelNum].GetComponentsInChildren<HiddenObjects>();
		}
		// One item per HiddenObjects child of the chosen controller, in child order; the object's
		// name is the key for CSV rows and the saved list.
		for (int nObject = 0; nObject < theScenesObjs.Length; nObject++) {
			theScenesObjs[nObject].theGame = this;
			HiddenObjectItem item 	= new HiddenObjectItem();
			item.SceneObj	= theScenesObjs[nObject];
			item.name				= theScenesObjs[nObject].name;
			m_hiddenObjs.Add(item);
		}
		ObjectNameController 				= GameObject.Find("_TextObjects");
		HiddenObjectText[] textObjs 		= ObjectNameController.GetComponentsInChildren<HiddenObjectText>();

		for (int nObject = 0; nObject < textObjs.Length; nObject++) {
			textObjs[nObject].theGame	= this;
			// Every label starts white; found ones are greyed by HiddenObjectFound further down.
			textObjs[nObject].gameObject.GetComponent<SpriteText>().SetColor(Color.white);
		}
		ReadStringsCSV();
		// The random pick is built only once per save, guarded by this flag, so the seek list does
		// not change between visits.
		if(GameSave.GetChapterInt(objGUID+"prefab",0) == 0)
		{
			ConstructPrefab();
			GameSave.SetChapterInt(objGUID+"prefab",1);
		}
		// Always runs, reordering m_hiddenObjs from the saved list, which the label loop below
		// depends on.
		ReadPrefab();
		SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled	= false;

		// Needs at least ObjectCount items, and in single-object mode at least ObjectCount labels;
		// label n is paired with item n of the reordered list.
		for (int nObj = 0; nObj < ObjectCount; nObj++) {
			// In multi-object mode every sought item shares the one label object at that fixed
			// index.
			if(MultiObjectGame)
				m_hiddenObjs[nObj].TextObj	= textObjs[6];
			else
				m_hiddenObjs[nObj].TextObj	= textObjs[nObj];
			if(!MultiObjectGame)
			{
				if(textObjs[nObj].GetComponent<SpriteText>())
					textObjs[nObj].gameObject.GetComponent<SpriteText>().Text	= m_hiddenObjs[nObj].textString;
				else
					textObjs[nObj].gameObject.GetComponent<TextMesh>().text	= m_hiddenObjs[nObj].textString;
				// Objects flagged Multitouch get their label tinted MultiTouchColor.
				if(m_hiddenObjs[nObj].SceneObj.Multitouch && textObjs[nObj].GetComponent<SpriteText>())
					textObjs[nObj].gameObject.GetComponent<SpriteText>().SetColor(MultiTouchColor);
			}
			// Objects found on an earlier visit are struck out again with bWritePref false, so
			// NumberRemaining is not reduced a second time.
			if(GameSave.GetChapterInt(m_hiddenObjs[nObj].SceneObj.objGUID+"found", 0) != 0)
			{
				HiddenObjectFound(m_hiddenObjs[nObj],false);
			}
		}
        // Items past ObjectCount are not sought, so their colliders shrink to zero and they cannot
        // be clicked.
        for (int nObj = ObjectCount; nObj < m_hiddenObjs.Count; nObj++)
        {
            // Lets make sure we close what we won't use
            m_hiddenObjs[nObj].SceneObj.GetComponent<BoxCollider>().size = Vector3.zero;
        }
		// A MissedTap of -1 turns off tap-spam detection entirely.
		if(MissedTap != -1 && SpamController != null)
		{
			SpamController.ActionsOnClick.reflectTo = GetComponent<MonoBehaviour>();
			SpamController.ActionsOnClick.methodName = "SpamCheck";
			if(xtraSpamCtrl.Length > 0)
			{
				for(int nSpam = 0; nSpam < xtraSpamCtrl.Length; nSpam++)
				{
					xtraSpamCtrl[nSpam].ActionsOnClick.reflectTo = GetComponent<MonoBehaviour>();
					xtraSpamCtrl[nSpam].ActionsOnClick.methodName= "SpamCheck";
				}
			}
		}
		
		InventoryController.instance.ShowTextBar();
		
	}
	/// <summary>
	/// Required objects are always kept and Disabled ones are never picked; in single-object mode
	/// random optional ones fill the list up to ObjectCount and the list is shuffled. For example,
	/// 4 required with ObjectCount 12 draws 8 optional objects. The names and the controller index
	/// are saved for ReadPrefab.
	/// </summary>
	void	ConstructPrefab()
	{
		UnityEngine.Random.seed	= (int)(Time.time * 1000f);
		List<HiddenObjectItem>	required	= new List<HiddenObjectItem>();
		List<HiddenObjectItem>	optional	= new List<HiddenObjectItem>();
		foreach (HiddenObjectItem item in m_hiddenObjs) {
			if(item.SceneObj.Required)
				required.Add(item);
			else if(!(item.SceneObj.Disabled))
				optional.Add(item);
		}
		if(!MultiObjectGame)
		{
			// Starts at required.Count, so nothing is added when the required objects already fill
			// ObjectCount.
			for (int nObj = required.Count; nObj < ObjectCount; nObj++) {
				int nIndex	= UnityEngine.Random.Range(0,optional.Count);
				// Each draw is removed from the pool so an optional object cannot be picked twice.
				required.Add(optional[nIndex]);
				optional.RemoveAt(nIndex);
			}
        	for (int nObj = 0; nObj < required.Count; nObj++) {
				int nA		= nObj;
				int nB;

	            // Each position swaps with a different random position; the loop redraws until the
	            // two indices differ.
	            do {
					nB	= UnityEngine.Random.Range(0,required.Count);
				} while (nA == nB);
				HiddenObjectItem temp 	= required[nA];
				required[nA]			= required[nB];
				required[nB]			= temp;
			}
		}
		List<string>	objectList	= new List<string>();
		foreach (HiddenObjectItem item in required) {
			objectList.Add(item.name);
		}
		GameSave.instance.SetChapterStringList(SceneController.instance.GetCurrentLevelName()+"_list",objectList);
		GameSave.SetChapterInt(objGUID+"_objcontrol",randomLevelNum);
	}
	/// <summary>
	/// Rebuilds m_hiddenObjs with the saved names first, in saved order, followed by every other
	/// item in its original order.
	/// </summary>
	void	ReadPrefab()
	{
		int	nRandVal	= GameSave.GetChapterInt(objGUID+"_objcontrol",0);
		List<string>		objectList		= GameSave.instance.GetChapterStringList(SceneController.instance.GetCurrentLevelName()+"_list");
		string 				logString 		= string.Empty;
		foreach (string item in objectList) {
			logString 	+= item+",";
		}
		//
		// Sort them
		//
		List<HiddenObjectItem>	sorted	= new List<HiddenObjectItem>();
		// Saved names with no matching item in this scene are skipped.
		foreach (string item in objectList) {
			HiddenObjectItem hidden = GetHiddenItem(item);
			if (hidden != null) {
				sorted.Add(hidden);
				hidden.Log();
			}
		}
		//
		// Add all the other items, ie, the ones that are not required
		//
		foreach (HiddenObjectItem item in m_hiddenObjs) {
			// Contains is case-sensitive, while GetHiddenItem above ignores case.
			if (!objectList.Contains(item.name)) {
				sorted.Add(item);
			}
		}
		m_hiddenObjs		= sorted;
		
		// Every controller except the chosen one is moved to x = 2000, away from the scene.
		for(int nObjLocation = 0; nObjLocation < SceneObjectController.Length; nObjLocation++)
		{
			if(nObjLocation != randomLevelNum)
			{
				SceneObjectController[nObjLocation].transform.position = new Vector3(2000.0f,0.0f,0.0f);
			}
		}
	}
	/// <summary>
	/// Checks for the inventory singleton before moving the multi-object overlay to x = -3000.
	/// </summary>
	void	OnDestroy()
	{
		DestroyImmediate(HOBarController);
		if(InventoryController.instance != null)
			InventoryController.instance.MultiObjectOveraly.transform.position	= new Vector3(-3000,0.0f,0.0f);
	}
	/// <summary>
	/// The first CSV line is treated as a header and skipped; keys only marks that it has been
	/// read. Each later row of at least two fields sets the text of the item named in column 0 from
	/// column textColumn, and a "-" there uses the object name itself, so a row Key,- shows Key.
	/// Rows naming unknown objects are ignored.
	/// </summary>
	void 	ReadStringsCSV() {
		System.IO.StringReader				stringsCSVreader	= new System.IO.StringReader(StringsCSV.text);
		string 								line	= string.Empty;
		Dictionary<int, string>	keys	= null;
		int									textColumn	= 1;

		while ((line = stringsCSVreader.ReadLine()) != null) {
			if (null == keys) {
				keys	= new Dictionary<int, string>();
			} else {
				ArrayList	theData	= CSVParser.ParseLine(line);
				if (theData.Count >= 2) {
					string	objName	= (string)theData[0];
					string	objText	= (string)theData[textColumn];
					HiddenObjectItem	item = GetHiddenItem(objName);
					if (item != null) {
						if (objText == "-") {
							item.textString	= objName;
						} else {
							item.textString	= objText;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Case-insensitive match returning the first hit or null; for example "key" finds an item
	/// named "Key".
	/// </summary>
	public HiddenObjectItem GetHiddenItem(string s) {
		foreach (HiddenObjectItem item in m_hiddenObjs) {
			if (0 == string.Compare(item.name, s, true)) {
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// Matches by reference to the label object, so in multi-object mode the first item holding the
	/// shared label is returned.
	/// </summary>
	HiddenObjectItem GetHiddenItemByText(HiddenObjectText textObj) {
		foreach (HiddenObjectItem item in m_hiddenObjs) {
			if (item.TextObj == textObj) {
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// When the hint icon is armed (HOHint), a hint is spent on a particle burst at an object;
	/// otherwise, in single-object mode, the clicked label's silhouette is shown in the hint box.
	/// Update closes either kind after 3 seconds through HideHint.
	/// </summary>
	public void	ClickText(HiddenObjectText textObj) {
        //**hint system for regular HO puzzle**
        if(InventoryController.instance.HOHint)
		{
            HideHint();
            if (hintObjController != null && !hintBox.GetComponent<ShowHide>().Visible)
            {
                hintBox.GetComponent<ShowHide>().Hide(false,true);
            }
			if(MultiObjectGame)
			{
				// Needs at least one hint left; the loop marks the first item whose MeshRenderer
				// is still enabled and breaks, so one hint is spent per click.
				if(InventoryController.instance.HintCount >= 1)
				{
             		for(int i = 0; i < m_hiddenObjs.Count; i++)
			 		{
						if (m_hiddenObjs[i].SceneObj.GetComponent<MeshRenderer>().enabled)
			 			{
				  			GameObject hintPart = InventoryController.instance.HintParticle;
				  			Vector3 hintPartPos = m_hiddenObjs[i].SceneObj.transform.position;
				  			//moves the particle emitter to the silhouette position from the hotspot
				  			hintPartPos.z = hintPartPos.z - 300;
				  			hintPart.transform.position = hintPartPos;
				  			//prevents the user from spamming the "hint icon" (until the silhouette disappears)
				  			InventoryController.instance.HOHint = false;
				  			if(InventoryController.instance.HintSound != null)
								SceneController.instance.sfxAudioSource.audio.PlayOneShot(InventoryController.instance.HintSound);
				  			hintPart.particleEmitter.emit = true;

				  			//remove a hint from the player
				  			int tempHints = GameSave.GetChapterInt("hints_left", 0);
				  			// The count is written, then read back from the save, so HintCount and
				  			// its label match the stored value.
				  			GameSave.SetChapterInt("hints_left", tempHints-1);
				  			InventoryController.instance.HintCount = GameSave.GetChapterInt("hints_left", 0);
				  			InventoryController.instance.HintCounter.Text = InventoryController.instance.HintCount.ToString();
				  			InventoryController.instance.HintSelectText.Hide(true,true);
						  
							usedGameHint = true;
								
							hintStartTime = Time.time;
			  
				  			break;
			 			}
			 		}
				}
			}
			else
			{
		  		HiddenObjectItem hiddenObj = GetHiddenItemByText(textObj);
				// Clicking the label of an object already found returns before any hint is spent.
				if(hiddenObj.ObjFound)
					return;
		  		HiddenObjects theObj = hiddenObj.SceneObj;
		  		hintObj		= theObj.hintObj;
				if(hintObj != null)
					silHintObjPos	= hintObj.transform.position;
		  		GameObject hintPart = InventoryController.instance.HintParticle;
            	// The particle's current position is kept so HideHint can return it there.
            	hintObjPos	= hintPart.transform.position;

          		if (theObj != null)
          		{
						Vector3 theObjPos = theObj.transform.position;
						theObjPos.z = theObjPos.z - 300;
				  		hintPart.transform.position = theObjPos;
			  			InventoryController.instance.HOHint = false;
			  			hintPart.particleEmitter.emit = true;
				  		if(InventoryController.instance.HintSound != null)
							SceneController.instance.sfxAudioSource.audio.PlayOneShot(InventoryController.instance.HintSound);
		  		}
          		//keeps track of currency
		  		int tempHints = GameSave.GetChapterInt("hints_left", 0);
		  		// Unlike the multi-object branch, this spends a hint with no check that any are
		  		// left.
		  		GameSave.SetChapterInt("hints_left", tempHints-1);
		  		InventoryController.instance.HintCount = GameSave.GetChapterInt("hints_left", 0);
		  		InventoryController.instance.HintCounter.Text = InventoryController.instance.HintCount.ToString();
		  		InventoryController.instance.HintSelectText.Hide(true,true);
               
            	usedGameHint = true;
              
               	hintStartTime = Time.time;
			}
		}
        //**post hint use, resets positions**
		else
		{
			// Silhouette previews are single-object only, and do nothing while the hint icon is
			// armed.
			if(MultiObjectGame)
				return;		
			if(InventoryController.instance.HOHint)
				return;
			// hintClicked is read by HideHint when deciding whether to hide the hint box.
			hintClicked = true;
            if (hintObj != null)
            {
                HideHint();
            }
			if(GetHiddenItemByText(textObj).ObjFound)
				return;
		  	HiddenObjectItem theItem = GetHiddenItemByText(textObj);
            hintObj		= theItem.SceneObj.hintObj;
		  	if(hintObj != null && !InventoryController.instance.HOHint && hintObjController != null)
		  	{
                if (!(hintBox.GetComponent<ShowHide>().Visible))
                    hintBox.GetComponent<ShowHide>().Show(true, true);
				silHintObjPos	= hintObj.transform.position;
			    // The silhouette is moved onto the hint box anchor; its own position is kept in
			    // silHintObjPos so HideHint can move it back.
			    hintObj.transform.position	= hintObjController.transform.position;
                hintStartTime = Time.time;
            }
		}
	}

    /// <summary>
    /// Undoes whatever ClickText set up: the particle and HOHint are reset only when no hint was
    /// paid for, the silhouette returns to its saved position, and the hint box is hidden.
    /// </summary>
    public void HideHint()
    {
        if (!usedGameHint)
        {
            InventoryController.instance.HintParticle.transform.position = hintObjPos;
            InventoryController.instance.HintParticle.particleEmitter.emit = false;
            if (hintObj != null)
                hintObj.transform.position = silHintObjPos;
            InventoryController.instance.HOHint = false;
        }
        if (!hintClicked)
            hintBox.GetComponent<ShowHide>().Hide(false, true);

        if (hintObj != null)
        {
            hintObj.transform.position = silHintObjPos;
            hintObj = null;
        }

        if (hintObjController != null)
        {
            hintBox.GetComponent<ShowHide>().Hide(false, true);
        }
    }

    /// <summary>
    /// Only the first ObjectCount items, the sought ones after ReadPrefab, must be found;
    /// single-player then runs the win action and shows the map bar, while multiplayer shows the
    /// results screen.
    /// </summary>
    public bool CheckWin() {
        for (int nObj = 0; nObj < ObjectCount; nObj++) {
            if (!m_hiddenObjs[nObj].ObjFound) {
                return false;
            }
        }
		if(!SceneController.instance.Multiplayer)
		{
        	gameWon	= true;
        	ActionOnWin.RunAction(gameObject,null);
        	InventoryController.instance.ShowMapBar();
		}
		else
			MPGameWon();
		return true;
	}
	/// <summary>
	/// Picks background and result textures for both players' meshes by comparing scores; a tie
	/// uses background 0 for both.
	/// </summary>
	public void	MPGameWon()
	{
		if(Player1Score == Player2Score)
		{
			for(int nMesh = 0; nMesh < 2; nMesh++)
			{
				InventoryController.instance.BackgroundMeshes[nMesh].renderer.sharedMaterial.mainTexture= InventoryController.instance.Backgrounds[0];
				InventoryController.instance.ResultsMeshes[nMesh].renderer.sharedMaterial.mainTexture	= InventoryController.instance.Results[nMesh];
			}
		}
		else if(Player1Score > Player2Score)
		{
			InventoryController.instance.BackgroundMeshes[0].renderer.sharedMaterial.mainTexture		= InventoryController.instance.Backgrounds[1];
			InventoryController.instance.ResultsMeshes[0].renderer.sharedMaterial.mainTexture			= InventoryController.instance.Results[4];
			InventoryController.instance.BackgroundMeshes[1].renderer.sharedMaterial.mainTexture			= InventoryController.instance.Backgrounds[0];
			InventoryController.instance.ResultsMeshes[1].renderer.sharedMaterial.mainTexture			= InventoryController.instance.Results[3];
		}
		else
		{
			InventoryController.instance.BackgroundMeshes[0].renderer.sharedMaterial.mainTexture		= InventoryController.instance.Backgrounds[0];
			InventoryController.instance.ResultsMeshes[0].renderer.sharedMaterial.mainTexture			= InventoryController.instance.Results[2];
			InventoryController.instance.BackgroundMeshes[1].renderer.sharedMaterial.mainTexture		= InventoryController.instance.Backgrounds[1];
			InventoryController.instance.ResultsMeshes[1].renderer.sharedMaterial.mainTexture			= InventoryController.instance.Results[5];
		}
		InventoryController.instance.MPResults.Show(true,true);
	}
	/// <summary>
	/// Starts the flight of a clicked object from its scene position to its label, using the drag
	/// object's z for both ends, with a fresh inventory particle parented to this game. The
	/// collider is zeroed at once so the same object cannot be clicked again while it flies.
	/// </summary>
	public void 	Click(HiddenObjects obj, ref POINTER_INFO ptr) {
		HiddenObjectItem	hiddenItem		= GetHiddenItem(obj.name);
		Vector3				objectTarget 	= hiddenItem.SceneObj.transform.position;
		GameObject 			particle;
		particle = (GameObject)GameObject.Instantiate(InventoryController.instance.inventoryParticle);
		particle.transform.parent = this.transform;
		BoxCollider			theBC			= obj.gameObject.GetComponent<BoxCollider>();
		Vector3				objPos			= theBC.transform.position;
		objectTarget.z	= obj.dragObj.transform.position.z;
		objPos.z	= objectTarget.z;
		AnimateToHOInventory logoToInventoryAnim 
			= new AnimateToHOInventory(this, hiddenItem,obj.dragObj, hiddenItem.SceneObj.gameObject
                                                       , particle
				                                       , objectTarget
                                                       , hiddenItem.TextObj.transform.position
                                                       , objPos
				                                       , 0.0f, InventoryController.instance.InvAnimTime, true,0.0f);
		//feed it an update so it can build its info, negating the need to run an Update first
		logoToInventoryAnim.OnUpdate();
		// Update ticks this list each frame until OnUpdate reports completion.
		m_animToInvs.Add(logoToInventoryAnim);
		// We've made it, we can close off the HO object
		obj.GetComponent<BoxCollider>().size	= Vector3.zero;
	}
    /// <summary>
    /// Called by AnimateToHOInventory when its flight ends: hides the flown object, destroys its
    /// particle, records the find with saving, refreshes the counter and checks for a win.
    /// </summary>
    public void InventoryAnimationDone(AnimateToHOInventory theAnim, HiddenObjectItem item) {
		theAnim.gameObject.GetComponent<Renderer>().enabled = false;
		if (null != theAnim.particle) {
			Destroy(theAnim.particle);
			theAnim.particle = null;
        }

		HiddenObjectFound(item,true);
		InventoryController.instance.MultiObjectCount.Text	= NumberRemaining.ToString();
		CheckWin();
	}	
	/// <summary>
	/// Hides and disables the object, places a strike-through mark over its label and greys the
	/// label. With bWritePref it also saves the found flag, lowers NumberRemaining, saves it and
	/// refreshes this level's map button.
	/// </summary>
	public void	HiddenObjectFound(HiddenObjectItem item,bool bWritePref)
	{
			item.SceneObj.GetComponent<Renderer>().enabled = false;
			item.SceneObj.GetComponent<BoxCollider>().size = Vector3.zero;
			item.strikeThrough 				= (GameObject)GameObject.Instantiate(strikeThrough);
			item.strikeThrough.transform.parent = item.TextObj.transform.parent;
			Vector3				posValue	= item.TextObj.transform.position;
			Rect                informationBox = Utils.GetGameObjectBox(item.TextObj.gameObject);
			posValue.z						-= 2.0f;
            // The mark is centred on the label's box; a box from x 10 to 30 puts it at x 20.
            posValue.x = (informationBox.xMax + informationBox.xMin) / 2.0f;
            posValue.y = (informationBox.yMax + informationBox.yMin) / 2.0f;
			item.strikeThrough.transform.position	= posValue;
			Color		textColor					= new Color(0.25f,0.25f,0.25f,1.0f);
			item.TextObj.GetComponent<SpriteText>().SetColor(textColor);
			item.ObjFound	= true;
			if(bWritePref)
			{
				GameSave.SetChapterInt(item.SceneObj.objGUID+"found",1);
				NumberRemaining--;
				GameSave.SetChapterInt(SceneController.instance.GetCurrentLevelName()+"_Remaining",NumberRemaining);
				// The map button is looked up by the name MAP_BUTTON_ plus the current level name,
				// and only updated when a map bar exists.
				GameObject buttonUpdater = GameObject.Find("MAP_BUTTON_"+SceneController.instance.GetCurrentLevelName());
				if(SceneController.instance.MapBar != null)
					buttonUpdater.GetComponent<HO_MapButton>().UpdateItemCount();
			}
	}
	/// <summary>
	/// Counts spam-hotspot taps in a window of SpamTime seconds from the first tap. With MissedTap
	/// 5: taps one to four set TapCount 1 to 4, and a fifth tap within 2 s blocks input, shows the
	/// blocker and restarts the timer for Update to hide it. A tap after the window closes only
	/// resets the count and is not counted itself.
	/// </summary>
	public void SpamCheck()
	{
		if(TapCount+1 >= MissedTap && Time.time <= TapStartTime + SpamTime)
		{
			SceneController.instance.GameCamera.GetComponent<CameraControls>().Reset();
			SceneController.instance.GameCamera.GetComponent<CameraControls>().numTracking = 0;
			UIManager.instance.blockInput = true;
			InventoryController.instance.SpamBlocker.Show(true,true);
			TapCount = -1;
			TapStartTime = Time.time;
			Spammed = true;
		}
		else if(Time.time >= TapStartTime + SpamTime && TapCount != -1)
		{
			TapCount = -1;
			return;
		}
		else
		{
			if(TapCount == -1)
			{
				TapCount = 1;
				TapStartTime = Time.time;
			}
			else
			{
				TapCount++;
				TotalTapCount++;
			}
		}
	}
	
}
