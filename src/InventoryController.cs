// InventoryController.cs

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Runs the inventory bar for a scene: it reads item definitions from the scene's InventoryItems
/// objects, restores saved items through GameSave, and keeps a list of InvItem entries whose
/// swatches fill six visible slots behind a scroll index. Pickups travel to their slot as
/// AnimateToInventory animations, and when each one finishes it calls back into AddToInventory.
/// Touch input arrives through the listener registered with UIManager: a BeginDragInvN call starts
/// a DragFromInventory, and on release the item is either used up through RemoveFromInventory or
/// animated back to its slot. Update advances every pending animation, the fade-out and the bar's
/// slide each frame, and every add or remove is reported to ChapterData.
/// </summary>
public class InventoryController : MonoBehaviour {

	private static InventoryController s_Instance = null;
	public static InventoryController instance
	{
		get 
		{ 
			// Looked up once with FindObjectOfType and cached, so later calls cost nothing; it
			// stays null if the scene has no InventoryController.
			if ( s_Instance == null )
			{
				s_Instance = FindObjectOfType( typeof(InventoryController) ) as InventoryController ;
				if ( s_Instance == null && Application.isEditor )
				{
					Debug.Log( "Could not locate a UIManager object. You have to have exactly one UIManager in the scene." ) ;
				}
			}
			return s_Instance ; 
		}
	}

	public static AudioSource GoAudio
	{
		get
		{
			// Goes through instance, so it fails the same way when no controller exists in the
			// scene.
			return InventoryController.instance.audio;
		}
	}

	public void playPickupSound()
	{
		if(inventorySound != null)
		{
			this.audio.PlayOneShot(inventorySound);
		}

	}


	public CameraControls	CamControls ;
	/// <summary>
	/// Inventory index shown in the first visible slot; slots cover m_scrollIndex through
	/// LastSlotIdx, six entries in all.
	/// </summary>
	protected int	m_scrollIndex	= 0 ;
	
	public AudioClip	inventorySound;
	public GameObject	inventoryParticle;

	public GameObject	goMainCamera ;
	public GameObject	goUICamera ;
	
	protected List<InvItem>	m_inventory	= new List<InvItem>() ;
	protected GameObject	m_textCounter ;
	protected AnimateFromTo m_animShowHideInv ;
	protected FadeOut		m_fadeAnim ;
	/// <summary>
	/// Pending AnimateToInventory objects, ticked in Update; each is added right after its first
	/// OnUpdate call.
	/// </summary>
	protected ArrayList	m_animToInvs = new ArrayList() ;

	public	bool		AutoShowHide ;

	public	bool HOHint = false ;
	public	AudioClip	HintSound ;
	public	ShowHide	HintSelectText;
	public	GameObject	HintParticle;
	public	ShowHide[] 	HintBugHits;
	public	SpriteText	HintCounter ;

	public ShowHide		MapBar ;
	public ShowHide		TextBar ;
	public ShowHide		GameMenu ;

	public	GameObject	MultiObjectOveraly ;
	public	SpriteText	MultiObjectText ;
	public	SpriteText	MultiObjectCount ;

	public	string TitleScreen	= null ;
	public UnityEngine.Object TestingChapter = null ;

	public ShowHide		SpamBlocker;
	public ShowHide		MPResults;
	public UnityEngine.Texture[] Backgrounds;
	public UnityEngine.GameObject[] BackgroundMeshes;
	public UnityEngine.Texture[] Results;
	public UnityEngine.GameObject[] ResultsMeshes;
	public UnityEngine.GameObject[] Timers;
	public SpriteText[] Score;

	/// <summary>
	/// Non-null only while an item is being dragged, from DragFromInventory until the release
	/// handled in MouseTouchListener.
	/// </summary>
	protected DragFromInventory m_dragger ;

	protected GameObject m_InventoryObject ;
	
	/// <summary>
	/// Remembers whether camera controls were on before a drag, so the release re-enables them only
	/// in that case.
	/// </summary>
	protected bool	CameraControlsWereEnabled ;
	protected CameraControls CameraControlsScript ;

	/// <summary>
	/// Offset added to the closed position to get the open one, so opening lifts the bar 3.5 units
	/// up.
	/// </summary>
	public Vector3 	InventoryDelta = new Vector3( 0.0f, 3.5f, 0.0f ) ;
	public float	InvPickDelay = 0.5f ;
	public float	InvAnimTime = 0.7f ;
	public float	ItemWorldZ = 8.0f ;
	public float	DragXOffset = 50 ;
	public int		HintCount = -1 ;


	/// <summary>
	/// Set as soon as a show or hide begins, not when its slide ends.
	/// </summary>
	protected bool 	m_bInventoryVisible ;
	protected Rect	m_InvItemBox ;

	public PackedSprite Beetle ;

	bool bQuickHide = false ;
	
	#region init
	
	void Start()
	{
		// In the editor a TestingChapter reference forces that level to load, unless it is already
		// loaded and has an Inventory object, in which case Start returns early and the rest of
		// setup is skipped.
		if ( Application.isEditor && TestingChapter != null )
		{
			if ( Application.loadedLevelName == TestingChapter.name && GameObject.Find( "Inventory" ) )
			{
				return ;
			}
			else
			{
				Application.LoadLevel( TestingChapter.name ) ;
			}
		}

		// Item definitions must be read before LoadInventory, which looks saved ids up through
		// FindInventoryItem.
		ReadInventoryData() ;

		m_InventoryObject = GameObject.Find( "Inventory" ) ;
		// The position at startup is taken as the closed position that every show and hide
		// animates from or back to.
		m_inventoryClosedPos = m_InventoryObject.transform.position ;
		m_textCounter = GameObject.Find( "Inventory/ItemCountText" ) ;
		// The counter text is a template cloned for multi-piece items, so the original is hidden.
		m_textCounter.renderer.enabled = false ;
		GameObject invSlot1 = GameObject.Find( "Inventory/InvSlot1" ) ;
		m_InvItemBox = Utils.GetCollideBox( invSlot1 ) ;
		
		LoadInventory() ;
		
		// Pointer events reach MouseTouchListener through UIManager after the UI has processed
		// them.
		UIManager.instance.AddMouseTouchPostUIListener( 0, MouseTouchListener ) ;
		
		if ( goMainCamera == null )
			goMainCamera = GameObject.Find( "Main Camera" ) ;
		if ( goMainCamera == null )
		{
			Debug.Log( "InventoryController.Start(): Main Camera game object not found" ) ;
		}
		else
		{
			CameraControlsScript = goMainCamera.GetComponent<CameraControls>() ;
			if ( CameraControlsScript == null )
			{
				Debug.Log( "InventoryController.Start(): Main Camera does not have a CameraControls script" ) ;
			}
		}
		
		if ( goUICamera == null )
			goUICamera = GameObject.Find( "UICamera" ) ;
		if ( goUICamera == null )
		{
			Debug.Log( "InventoryController.Start(): UI Camera game object not found" ) ;
		}


		if( SceneController.instance.MapBar != null )
			MapBar = SceneController.instance.MapBar ;

		// this craziness is for MP.  I have multiple buttons that go out to single scripts.
		if( SpamBlocker != null )
		{
			// GroupFader calls SpamDone by name on this component when the blocker finishes fading
			// out.
			SpamBlocker.GetComponent<GroupFader>().FadeOutCompletionMethod = "SpamDone" ;
			SpamBlocker.GetComponent<GroupFader>().reflectTo = this ;
		}
	}

	void SpamDone()
	{
		// Lets input through again once the SpamBlocker fade has completed.
		UIManager.instance.blockInput = false ;
	}

	#endregion
	
	#region inventory data
	
	protected List<InventoryItemDef> m_InvDef = new List<InventoryItemDef>();
	public Inventory_Items_t[] ExistingInventory;



	public InventoryItemDef FindInventoryItem( int id )
	{
		// Reads the definitions on demand when this runs before Start has filled m_InvDef.
		if ( m_InvDef.Count == 0 )
		{
			ReadInventoryData() ;
		}
		
		foreach ( InventoryItemDef item in m_InvDef )
		{
			if ( (int)item.item == id )
			{
				return item ;
			}
		}
		
		return null ;
	}

	public int RequiredItems( Inventory_Items_t invItem )
	{
		// Unlike FindInventoryItem this does not read the definitions itself, so before they are
		// loaded it returns the default of 1.
		foreach ( InventoryItemDef item in m_InvDef )
		{
			if ( invItem == item.item )
			{
				return item.count ;
			}
		}
		return 1 ;
	}
	
	private void ReadInventoryData()
	{
		// The leading slash limits the search to a root-level object; without it there are no
		// definitions and lookups return null.
		GameObject invItems = GameObject.Find( "/InventoryItems" ) ;
		if ( invItems == null )
		{
			return ;
		}
		
		// Each InventoryItem under that root becomes one definition, whose gameObject later serves
		// as the template cloned into a slot.
		InventoryItem[] invItemData = invItems.GetComponentsInChildren<InventoryItem>() ;
		
		foreach ( InventoryItem invItem in invItemData )
		{
			InventoryItemDef inv = new InventoryItemDef() ;
			inv.item = invItem.Item ;
			inv.dragObject = invItem.DragObject ;
			inv.count = invItem.count ;
			inv.gameObject = invItem.gameObject ;
			m_InvDef.Add( inv ) ;
		}
	}
	
	#endregion

	#region inventory methods

	Vector3 m_inventoryClosedPos ;
	
	public List<InvItem> Inventory
	{
		get { return m_inventory ; }
	}
	
	private void LoadInventory()
	{
		// With no save system present, neither saved items nor the starting list are added.
		if ( GameSave.instance == null )
		{
			return ;
		}
		
		int[] inv, amt ;
		
		GameSave.instance.ReadInventory( out inv, out amt ) ;
		
		// Ids and amounts are parallel arrays; an id without a matching amount entry, or with no
		// definition, is skipped.
		if ( inv != null && amt != null )
		{
			for ( int i = 0 ; i < inv.Length ; i++ )
			{
				InventoryItemDef invItem = FindInventoryItem( inv[i] ) ;
				if ( invItem != null && invItem.gameObject != null )
				{
					// The saved amount is added in one call, so an id saved with amount 2 comes back
					// as 2 even for a single-piece item.
					if ( amt.Length > i )
					{
						AddToInventory( invItem.gameObject, invItem.item, invItem.count, amt[i] ) ;
					}
				}
			}
		}
		
		// The chapter flag makes the ExistingInventory items go in only on the first play; later
		// loads get them back from the save instead.
		if ( GameSave.GetChapterInt( "levelled_played", 0 ) == 0 )
		{
			AddInventoryItemsFromList( ExistingInventory ) ;
			GameSave.SetChapterInt( "levelled_played", 1 ) ;
		}
	}

	public void AddInventoryItemsFromList( Inventory_Items_t[] theList )
	{
		// Each listed item is added with an amount of 1; items without a definition or template
		// object are skipped.
		foreach ( Inventory_Items_t inv in theList )
		{
			InventoryItemDef invItem = FindInventoryItem( (int) inv ) ;
			if ( invItem == null )
			{
				continue ;
			}
			
			if ( invItem.gameObject == null )
			{
				continue ;
			}
			
			AddToInventory( invItem.gameObject, invItem.item, invItem.count, 1) ;		}
	}
	
	protected void MouseTouchListener( POINTER_INFO ptr )
	{
		// Events that Utils.GoodTouch rejects are dropped before any drag handling.
		if (!Utils.GoodTouch (ref ptr)) {
						return;
				}

		if ( m_dragger != null )
		{	
			if ( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
			{			
				m_dragger.Update( ref ptr ) ;
			}
			else if ( ( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF || !Utils.IsTouching() ) )
			{
				if ( CameraControlsScript != null && CameraControlsWereEnabled )
				{
					CameraControlsScript.Enable() ;
					CameraControlsWereEnabled = false ;
				}
				
				// MouseUp reports how many pieces were used; zero means the drop did nothing and
				// the swatch must return to its slot.
				int numToRemove = m_dragger.MouseUp() ;
				if ( numToRemove != 0 )
				{
					RemoveFromInventory( m_dragger, numToRemove ) ;
				}
				else
				{
					// Return animation: 0.4 seconds from the current position back to the drag
					// start, with InventorySlotIndex as the return slot so InventoryAnimationDone
					// snaps the swatch back instead of adding an item.
					AnimateToInventory anim = new AnimateToInventory( this, m_dragger.Item, m_dragger.Item.DraggerObj, null, null, m_dragger.Item.ID, m_dragger.Item.DraggerObj.transform.position, m_dragger.StartVector, 0.0f, 0.4f, m_dragger.InventorySlotIndex, true, 0.0f, 1) ;
					anim.OnUpdate() ;
					m_animToInvs.Add( anim ) ;
				}
				m_dragger = null ;
			}
		}
	}
	
	void Update()
	{
		if( Input.GetKey("escape") )
			GameMenu.Show( true, true );

		// At most one finished animation is taken out per frame; any other animation that also
		// finished stays in the list until a later frame.
		if ( m_animToInvs != null && m_animToInvs.Count > 0 )
		{
			AnimateToInventory doneAnim = null ;
			foreach ( AnimateToInventory anim in m_animToInvs )
			{
				if ( anim.OnUpdate() )
				{
					doneAnim = anim ;
				}
			}
			if ( doneAnim != null )
			{
				m_animToInvs.Remove( doneAnim ) ;
			}
		}
		if ( m_dragger != null )
		{
			m_dragger.Update() ;
		}
		if ( m_fadeAnim != null && m_fadeAnim.Update() )
		{
			m_fadeAnim = null ;
		}
		// AnimateFromTo reports completion one call after it places the bar at its end, so the
		// slide stays active for one extra frame.
		if ( m_animShowHideInv != null && m_animShowHideInv.Animate() )
		{
			m_animShowHideInv = null ;
		}
	}
	
	public bool HasInventoryItem( Inventory_Items_t id )
	{
		foreach ( InvItem itm in m_inventory )
		{
			if ( itm.ID == id )
			{
				return true ;
			}
		}
		
		return false ;
	}

	public int GetInventoryItemCount( Inventory_Items_t id )
	{
		foreach ( InvItem itm in m_inventory )
		{
			if ( itm.ID == id )
			{
				// Only the first matching entry counts, because AddToInventory merges equal ids
				// into one entry.
				return itm.Count ;
			}
		}
		
		return 0;
	}

	public void AddToInventory( Inventory_Items_t id, int numberAdded )
	{
		// Uses the definition's own template and required count, and adds nothing for an unknown
		// id.
		InventoryItemDef invItem = FindInventoryItem( (int) id ) ;
		if ( invItem != null && invItem.gameObject != null )
		{
			AddToInventory( invItem.gameObject, id, invItem.count, numberAdded ) ;
		}
	}

	public void AddToInventory( GameObject swatch, Inventory_Items_t id, int numberNeeded, int numberAdded )
	{
		int idx = 0 ;
		int invIndex = -1 ;
		// The loop runs over the whole list, so if one id appears twice the last match is used for
		// scrolling.
		foreach ( InvItem itm in m_inventory )
		{
			if ( itm.ID == id )
			{
				invIndex = idx ;
				// Single-piece items do not stack: picking up an item already held with
				// numberNeeded 1 and numberAdded 1 leaves Count at 1. With numberNeeded 3 and
				// Count 1, adding 1 gives 2.
				if ( numberNeeded > 1 || numberAdded > 1 )
				{
					itm.Count = itm.Count + numberAdded;
				}
			}
			idx++ ;
		}
		
		if ( invIndex != -1 )
		{		
			ScrollMakeVisible( invIndex ) ;
			ChapterData.instance.NotifyInventoryChanged( id ) ;
		}
		else
		{
			// A new entry goes at the end, so the bar scrolls until that index is visible and the
			// swatch is cloned at the returned visible slot.
			invIndex = m_inventory.Count ;
			int visIndex = ScrollMakeVisible( invIndex ) ;		
			Vector3 pos = GetSlotPosition( visIndex ) ;
			GameObject instSwatch = (GameObject) Instantiate( swatch ) ;
			
			GameObject foundNeeded = null ;
			GameObject inventory = GameObject.Find( "Inventory" ) ;
			instSwatch.transform.parent = inventory.transform ;
			instSwatch.transform.position = pos ;
			// Only multi-piece items or amounts above one get a counter clone, placed one unit
			// closer to the camera so it draws over the swatch.
			if ( numberNeeded > 1 || numberAdded > 1 )
			{
				foundNeeded = (GameObject) Instantiate( m_textCounter ) ;
				foundNeeded.transform.parent = inventory.transform ;
				pos.z -= 1 ;
				foundNeeded.transform.position = pos ;
				foundNeeded.renderer.enabled = true ;
			}
			
			InvItem itm = new InvItem( instSwatch, foundNeeded, id, numberNeeded );
			// The constructor has already set Count to 1; setting it here updates the counter text
			// to the real amount.
			itm.Count = numberAdded ;
			
			m_inventory.Add( itm ) ;
			ChapterData.instance.NotifyInventoryChanged( id ) ;
		}
	}

	public void ScrollLeft()
	{
		if ( m_scrollIndex >= 1 )
		{
			ScrollMakeVisible( m_scrollIndex - 1 );
		}
	}
	
	public void ScrollRight()
	{
		// Scrolls right only when an item lies past the last visible slot.
		if ( LastSlotIdx < m_inventory.Count - 1 )
		{
			ScrollMakeVisible( LastSlotIdx +1 );
		}
	}

	public int ScrollMakeVisible( int invIndex )
	{
		int prevScrollIndex = m_scrollIndex ;
		// Scrolls as little as needed. From scroll 0 with invIndex 7, LastSlotIdx is 5, so the
		// scroll becomes 2 and 5 is returned; from scroll 3 with invIndex 1, the scroll becomes 1
		// and 0 is returned.
		if ( invIndex < m_scrollIndex )
		{
			m_scrollIndex = invIndex ;
		}
		else if ( invIndex > LastSlotIdx )
		{
			m_scrollIndex += ( invIndex - LastSlotIdx ) ;
		}
		
		// Items are hidden, shown or moved only when the scroll has changed.
		if ( m_scrollIndex != prevScrollIndex )
		{
			int index = 0 ;
			foreach ( InvItem itm in m_inventory )
			{
				if ( index < m_scrollIndex || index > LastSlotIdx )
				{
					itm.RenderEnable( false ) ;
				}
				else
				{
					itm.RenderEnable( true ) ;
					itm.SetPosition( GetSlotPosition( index - m_scrollIndex ) ) ;
				}
				index++ ;
			}
		}
		// The returned visible slot index can be used directly with GetSlotPosition.
		return invIndex - m_scrollIndex ;
	}

	public Vector3 GetOpenSlotPosition( Inventory_Items_t invItem )
	{
		int invIndex = -1 ;
		int idx = 0 ;
		foreach ( InvItem item in m_inventory )
		{
			if ( item.ID == invItem )
			{
				invIndex = idx ;
			}
			idx++ ;
		}

		// An item not held yet goes in the next free index, so the bar scrolls there before a
		// pickup flies toward it.
		if ( invIndex == -1 )
		{
			invIndex = m_inventory.Count ;
		}
			
		int visIndex = ScrollMakeVisible( invIndex ) ;		
		return GetSlotPosition( visIndex ) ;
	}

	private Vector3 GetSlotPosition( int slotIndex )
	{
		Vector3 position = new Vector3( 0, 0, 0 ) ;
		// Visible indices 0 to 5 map to the scene objects InvSlot1 to InvSlot6; any other index
		// gives the zero vector.
		switch ( slotIndex )
		{
		case 0:
			position = GameObject.Find( "/Inventory/InvSlot1" ).transform.position;
			break ;
		case 1:
			position = GameObject.Find( "/Inventory/InvSlot2" ).transform.position;
			break ;
		case 2:
			position = GameObject.Find( "/Inventory/InvSlot3" ).transform.position;
			break ;
		case 3:
			position = GameObject.Find( "/Inventory/InvSlot4" ).transform.position;
			break ;
		case 4:
			position = GameObject.Find( "/Inventory/InvSlot5" ).transform.position;
			break ;
		case 5:
			position = GameObject.Find( "/Inventory/InvSlot6" ).transform.position;
			break ;
		default:
			break ;
		}
		
		return new Vector3( position.x, position.y, position.z ) ;
	}

	public void RemoveFromInventoryHelper( int invIndex )
	{
		InvItem itm = m_inventory[invIndex] ;
		// The swatch and counter objects are destroyed before the entry is removed, so nothing
		// left in the scene refers back to it.
		itm.DestroyObjs() ;
		Inventory_Items_t id = itm.ID ;
		m_inventory.RemoveAt( invIndex ) ;
		
		// Every later entry moves down one index, so each is re-laid for the current scroll from
		// the removal point onward.
		for ( int index = invIndex ; index < m_inventory.Count ; index++ )
		{
			InvItem item = m_inventory[index] ;
			if ( index < m_scrollIndex || index > LastSlotIdx )
			{
				item.RenderEnable( false ) ;
			}
			else
			{
				item.RenderEnable( true ) ;
				item.SetPosition( GetSlotPosition( index - m_scrollIndex ) ) ;
			}
		}
		ChapterData.instance.NotifyInventoryChanged( id ) ;
	}
	
	public void RemoveFromInventory( Inventory_Items_t theItem, bool bRemoveSceneItems )
	{
		int idx = 0 ;
		foreach ( InvItem itm in m_inventory )
		{
			if ( itm.ID == theItem )
			{
				RemoveFromInventoryHelper( idx ) ;
				break ;
			}
			idx++ ;
		}
		
		// Optionally also destroys every ScreenToInventory under LevelMgr that gives this item,
		// after letting each one run KillSceneItem.
		if ( bRemoveSceneItems )
		{
			// not clever enough to know what the touch object is so have to remove the scene item here
			GameObject mgr     = GameObject.Find( "/LevelMgr" ) ;
			ScreenToInventory[] sceneItems = mgr.GetComponentsInChildren<ScreenToInventory>() ;
			foreach ( ScreenToInventory sceneItem in sceneItems )
			{
				if ( sceneItem.Inventory == theItem )
				{
					sceneItem.KillSceneItem() ;
					Destroy( sceneItem.gameObject ) ;
				}
			}
		}
	}

	public void RemoveFromInventory( DragFromInventory dragger, int numToRemove )
	{
		int removeIndex = -1 ;
		// Only the first entry with the dragged item's id is acted on.
		for ( int i = 0 ; i < m_inventory.Count ; i++ )
		{
			if ( m_inventory[i].ID == dragger.Item.ID )
			{
				removeIndex = i ;
				break ;
			}
		}

		if ( removeIndex == -1 )
		{
			return ;
		}
		
		InvItem itm = m_inventory[removeIndex] ;
		
		// With pieces left over, the count drops and the swatch goes back at once: x comes from
		// the drag start and y from the slot. For example, Count 3 with 1 used leaves 2.
		if ( itm.Count > numToRemove )
		{
			Vector3 posInInv = GetSlotPosition( removeIndex - m_scrollIndex ) ;
			Vector3 returnTo = dragger.StartVector ;
			returnTo.y = posInInv.y ;
			itm.Swatch.transform.position = returnTo ;
			itm.Count = itm.Count - numToRemove ;
			ChapterData.instance.NotifyInventoryChanged( itm.ID ) ;
		}
		else
		{
			// Using the last pieces fades the swatch out over 0.5 seconds; when the fade ends,
			// RemoveFromInventoryHelper removes the entry at the index found here.
			m_fadeAnim = new FadeOut( itm.Swatch, 0.5f, false, false, RemoveFromInventoryHelper, removeIndex ) ;
		}
	}

	#endregion

	#region inventory touch

	public float GetXOffset()
	{
		float	XOffset = DragXOffset ;
		// Scales the base offset by device, e.g. a DragXOffset of 50 gives 200 on the listed
		// fourth-generation and first iPad devices and 100 on the rest.
		switch ( iPhoneSettings.generation )
		{
		case iPhoneGeneration.iPhone4:
		case iPhoneGeneration.iPodTouch4Gen:
		case iPhoneGeneration.iPad1Gen:
			XOffset *= 4.0f ;
			break ;
		default:
			XOffset *= 2.0f ;
			break ;
		}
		return XOffset ;
	}

	void DragFromInventory( int invIndex )
	{
		float	XOffset = GetXOffset() ;
			
		// A new drag starts only when no drag is active and the index holds an item, so a touch on
		// an empty slot does nothing.
		if ( m_dragger == null && m_inventory.Count > invIndex )
		{
			ShowDragItem( m_inventory[ invIndex ].Swatch, true ) ;
			// The dragger gets the visible slot index, which MouseTouchListener later uses as the
			// slot to return to.
			m_dragger = new DragFromInventory( m_inventory[ invIndex ], invIndex - m_scrollIndex, XOffset, ItemWorldZ, goMainCamera.camera, goUICamera.camera ) ;

			// With AutoShowHide set, the bar slides closed while the item is being dragged.
			if ( AutoShowHide && m_bInventoryVisible )
			{
				ShowHideInventory() ;
			}
			
			if ( CameraControlsScript != null )
			{
				CameraControlsWereEnabled = CameraControlsScript.IsEnabled() ;
				// Camera controls are turned off so the drag does not also move the camera; the
				// earlier state is kept for the release.
				CameraControlsScript.DisableWithoutReset() ;
			}
		}
	}

	void ApplyInventoryItemScale( GameObject go, Inventory_Items_t it, bool bForInv )
	{
	}
	
	void ShowDragItem( GameObject go, bool State )
	{
		if ( State )
		{
			// Enlarges the swatch to 1.35 times the drag object's scale while dragged;
			// OriginalSize brings it back, and both only apply to items with a DragObject.
			if ( go.GetComponent<InventoryItem>().DragObject != null )
				go.transform.localScale = go.GetComponent<InventoryItem>().DragObject.transform.localScale * 1.35f ;
		}
		else if ( !State )
		{
			if ( go.GetComponent<InventoryItem>().DragObject != null )
				go.transform.localScale = go.GetComponent<InventoryItem>().OriginalSize ;
		}
	}

	void	BeginDragInv1()
	{
		// Slot handlers map a visible slot to its inventory index by adding the scroll index.
		DragFromInventory( m_scrollIndex );
	}
	
	void	BeginDragInv2()
	{
		DragFromInventory( m_scrollIndex + 1);
	}
	
	void	BeginDragInv3()
	{
		DragFromInventory( m_scrollIndex + 2);
	}
	
	void	BeginDragInv4()
	{
		DragFromInventory( m_scrollIndex + 3);
	}
	
	void	BeginDragInv5()
	{
		DragFromInventory( m_scrollIndex + 4);
	}
	
	void	BeginDragInv6()
	{
		DragFromInventory( m_scrollIndex + 5);
	}
	
	void	BeginDragInv7()
	{
		DragFromInventory( m_scrollIndex + 6);
	}
	
	protected int LastSlotIdx
	{
		get
		{
			// Six visible slots, so the last one is the scroll index plus 5.
			return m_scrollIndex + 5;
		}
	}

	#endregion
	
	#region object to inventory animation
	
	public void StartItemToInventory( int count, string itemName, string invItemName, Inventory_Items_t invId, string itemProxyName )
	{
		// The proxy, when found, only changes where the flight starts; the named object is still
		// the one faded out.
		GameObject obj = GameObject.Find( itemName ) ;
		GameObject objProxy = null ;
		if ( itemProxyName != null )
		{
			objProxy = GameObject.Find( itemProxyName ) ;
		}
		if ( obj != null )
		{
			GameObject invObj = GameObject.Find( invItemName ) ;
			if ( invObj != null )
			{
				StartItemToInventory( count, obj, invObj, invId, objProxy, true);
			}
		}
	}
	
	public void StartItemToInventory( int count, GameObject obj, GameObject invAnim, Inventory_Items_t invId, GameObject objProxy, bool bFadeOutObj )
	{
		if ( obj == null || invAnim == null )
		{
			return ;
		}

		Vector3 startPos = obj.transform.position ;

		if ( objProxy != null )
		{
			startPos = objProxy.transform.position ;
		}
		
		// The slot swatch is placed on the picked-up object and shown, and from there it flies
		// toward the slot.
		invAnim.transform.position = startPos ;
		invAnim.renderer.enabled = true ;
		
		GameObject invParticle = (GameObject) Instantiate( inventoryParticle ) ;
		// The slot is chosen and scrolled into view now, before the flight; retSlot -1 marks the
		// animation as a pickup, and the 2000 x offset shifts where its path starts.
		AnimateToInventory	anim = new AnimateToInventory( this, null, invAnim, obj, invParticle, invId, startPos, GetOpenSlotPosition( invId ), InvPickDelay, InvAnimTime, -1, bFadeOutObj, 2000.0f, count) ;
		anim.OnUpdate() ;
		m_animToInvs.Add( anim ) ;
	}
	
	public void InventoryAnimationDone( AnimateToInventory _anim, GameObject obj, Inventory_Items_t invItem, int retToSlot )
	{
		if ( retToSlot == -1 )
		{
			// For a pickup the animated object is the template that AddToInventory clones into the
			// slot; afterwards it is hidden, not destroyed.
			AddToInventory( obj, invItem, RequiredItems( invItem ), _anim.InventoryItemCount ) ;
			obj.renderer.enabled = false ;
		}
		else
		{
			ShowDragItem( obj, false ) ;
			// A returning drag keeps its existing entry and just snaps to its visible slot at
			// normal scale.
			obj.transform.position = GetSlotPosition( retToSlot ) ;
		}
	}
	#endregion

	#region inventory show/hide

	public void HideInventory()
	{
		if (m_bInventoryVisible)
		{
			ShowHideInventory();
		}
	}

	public void QuickHideInventory()
	{
		if ( m_bInventoryVisible )
		{
			bQuickHide = true ;
			ShowHideInventory() ;
		}
	}
	
	public void ShowHideInventory()
	{
		// On first and second generation iPads the bar never slides, so visibility never changes
		// there.
		if ( Utils.Device() == iPhoneGeneration.iPad1Gen || Utils.Device() == iPhoneGeneration.iPad2Gen )
		{
			return ;
		}

		// Requests made while a slide is running are ignored, with one exception: a pending
		// quick-hide flag is kept and applied on the next call.
		if ( m_animShowHideInv == null )
		{
			if ( bQuickHide )
			{
				m_InventoryObject.transform.position = m_inventoryClosedPos ;
				m_bInventoryVisible = false ;
				bQuickHide = false ;
			}
			else if ( !m_bInventoryVisible )
			{
				// Opening slides the bar from the closed position to closed plus InventoryDelta in
				// 0.25 seconds.
				m_animShowHideInv = new AnimateFromTo( m_InventoryObject, m_inventoryClosedPos, m_inventoryClosedPos + InventoryDelta, 0.0f, 0.25f, 0.0f ) ;
				m_bInventoryVisible = true ;
				m_animShowHideInv.Animate() ;
			}
			else
			{
				// Closing starts from the current position, so a bar moved elsewhere still returns
				// to the closed position.
				m_animShowHideInv = new AnimateFromTo( m_InventoryObject, m_InventoryObject.transform.position, m_inventoryClosedPos, 0.0f, 0.25f, 0.0f ) ;
				m_animShowHideInv.Animate() ;
				m_bInventoryVisible = false ;
			}
		}
	}
	
	#endregion
	
	#region PAK interaction

	public void ShowPack()
	{
		// MapBar may be missing in a scene, so it is checked every time; TextBar is used without a
		// check.
		if( MapBar != null )
			MapBar.Hide( true, true );
		TextBar.Hide( true, true );
	}


	public void ShowTextBar()
	{
		TextBar.Show( true, true );
		if( MapBar != null )
			MapBar.Hide( true, true );
	}

	public void ShowMapBar()
	{
		if( MapBar != null )
		{	
			TextBar.Hide( true, true );
			MapBar.Show( true, true );
		}
	}
	
	#endregion

	public void LoadTitleScreen()
	{
		// Shows an Android progress dialog through EtceteraAndroid before loading the Main_Menu
		// scene by name.
		EtceteraAndroid.showProgressDialog( "Loading Main Menu", string.Empty );
		Application.LoadLevel( "Main_Menu" );
	}
}

public class InvItem
{	
	protected GameObject	m_guiSwatch ;
	protected GameObject	m_foundNeededCounter ;
	protected Inventory_Items_t m_id ;
	protected int			m_count ;
	protected int			m_needed ;
	
	/// <summary>
	/// Holds one inventory entry: the slot swatch, an optional counter object, the id and the
	/// number needed.
	/// </summary>
	public InvItem( GameObject swatch, GameObject foundNeededCounter, Inventory_Items_t id, int numNeeded )
	{
		m_foundNeededCounter = foundNeededCounter ;
		m_guiSwatch = swatch ;
		m_id = id ;
		m_needed = numNeeded ;
		// Count starts at 1; AddToInventory then sets the amount actually added.
		Count = 1;
	}

	public void	SetPosition( Vector3 newPos )
	{
		if ( m_guiSwatch != null )
		{
			m_guiSwatch.transform.position = newPos ;
		}
		if ( m_foundNeededCounter != null )
		{
			Vector3 tmpPos = newPos ;
			// The counter keeps its own z so it stays in front of the swatch when moved.
			tmpPos.z = m_foundNeededCounter.transform.position.z ;
			m_foundNeededCounter.transform.position = tmpPos ;
		}
	}

	public void DestroyObjs()
	{
		if ( m_guiSwatch != null )
		{
			UnityEngine.Object.Destroy( m_guiSwatch ) ;
		}
		if ( m_foundNeededCounter != null )
		{
			UnityEngine.Object.Destroy( m_foundNeededCounter ) ;
		}
		// References are cleared so the null checks in SetPosition skip destroyed objects.
		m_guiSwatch = null ;
		m_foundNeededCounter = null ;
	}
	
	public void RenderEnable( bool bRender )
	{
		// The swatch must exist; only the counter is optional.
		m_guiSwatch.renderer.enabled = bRender ;
		if ( m_foundNeededCounter != null )
		{
			m_foundNeededCounter.renderer.enabled = bRender ;
		}
	}
	
	public GameObject	Swatch
	{
		get { return m_guiSwatch ; }
	}
	
	public GameObject	DraggerObj
	{
		get { return m_guiSwatch ; }
	}

	public Inventory_Items_t ID
	{
		get { return m_id ; }
	}
	
	public int Count
	{
		get { return m_count ; }
		set 
		{ 
			// The text is rewritten only when the value changes, so setting the same count does
			// nothing.
			if ( value != m_count )
			{
				m_count = value ;
				if ( m_foundNeededCounter )
				{
					TextMesh tm = m_foundNeededCounter.GetComponentInChildren<TextMesh>() ;
					tm.text = string.Format( "{0}", m_count );
				}
			}
		}
	}
	
	public int NumNeeded
	{
		get { return m_needed ; }
	}
}

public class AnimateFromTo
{
	// input
	protected Vector3 m_from ;
	protected Vector3 m_to ;
	
	// animating
	public GameObject m_obj ;
	private float m_timeStart ;
	private float m_duration ;
	private bool m_bAnimatedFinalPosition ;

	public AnimateFromTo( GameObject obj, Vector3 from, Vector3 to, float delay, float duration, float xOffset )
	{
		m_from = from ;
		// The start point is moved left by xOffset before any movement, so the object jumps to
		// that shifted point on the first frame after the delay.
		m_from.x -= xOffset ;
		m_obj = obj ;
		m_to = to ;
		// Time.time is read here, so the delay counts from construction.
		m_timeStart = Time.time + delay ;
		m_duration = duration ;
	}

	public GameObject gameObject
	{
		get
		{
			return m_obj ;
		}
	}

	// return true if the animation is complete
	public bool Animate()
	{
		// Returns true only on the call after the object was placed exactly at the target. For
		// example, with a 0.25 second duration, a frame at 0.3 seconds clamps the fraction to 1
		// and places the object, and the next frame, with a fraction above 1, reports completion.
		float fraction = 0.0f ;
		bool bReturn = false ;
		bool bStarted = false ;
		
		if ( Time.time >= m_timeStart )
		{
			fraction = ( Time.time - m_timeStart ) / m_duration ;
			bStarted = true ;
		}

		if ( fraction >= 1.0f && !m_bAnimatedFinalPosition )
		{
			fraction = 1.0f ;
		}

		// Before the delay has passed nothing moves.
		if ( bStarted == false )
		{
			// do nothing
		}
		else if ( fraction <= 1.0f )
		{
			Vector3 pos;
			pos = new Vector3() ;
			pos.x = m_from.x + fraction * ( m_to.x - m_from.x ) ;
			pos.y = m_from.y + fraction * ( m_to.y - m_from.y ) ;
			pos.z = m_from.z + fraction * ( m_to.z - m_from.z ) ;
			m_obj.transform.position = pos ;
			
			if ( fraction == 1.0f )
			{
				m_bAnimatedFinalPosition = true ;
			}
		}
		else if ( m_bAnimatedFinalPosition )
		{
			bReturn = true ;
		}

		return bReturn ;
	}
}
	

public class AnimateToInventory : AnimateFromTo
{
	private InventoryController	m_cntrl ;
	private FadeOut				m_itemToInventoryFader ;
	private AnimateFromTo 		m_particleAnim ;
	private Inventory_Items_t	m_invItem ;
	private InvItem				m_item ;
	public int					m_count ;
	private bool				m_bTurningOff = false ;
	private float				m_doneTime ;
	private int					m_retSlot = -1 ;
	
	public AnimateToInventory( InventoryController cntrl, InvItem theItem, GameObject obj, GameObject fadeObj, GameObject particleObj, Inventory_Items_t invItem, Vector3 from, Vector3 to, float delay, float duration, int returnToSlot, bool bFadeOutObj, float xOffset, int count ) : base( obj, from, to, delay, duration, xOffset )
	{
		// m_count is the number of pieces this pickup adds; InventoryAnimationDone reads it
		// through InventoryItemCount.
		m_count = count ;
		m_item = theItem ;
		m_retSlot = returnToSlot ;
		m_cntrl = cntrl ;
		m_invItem = invItem ;
		// This changes only the local copy, so the particle starts at the same shifted point that
		// the base class uses for the object.
		from.x -= xOffset ;
		
		if ( bFadeOutObj && fadeObj != null && fadeObj.renderer != null )
		{
			// The source object fades out over the delay time, so it disappears as the flight
			// begins.
			m_itemToInventoryFader = new FadeOut( fadeObj, delay, true, false, null, -1 ) ;
		}

		if ( particleObj != null )
		{
			particleObj.particleEmitter.emit = true ;
			particleObj.transform.position = from ;
			// The particle's target equals its start, so the emitter stays put while the object
			// flies.
			to = from ;
			m_particleAnim = new AnimateFromTo( particleObj, from, to, delay, duration, 0.0f ) ;
		}
	}
	
	public int InventoryItemCount
	{
		get { return m_count ; }
	}
	
	public InvItem InventoryItem
	{
		get { return m_item ; }
	}

//	=====================
// OnUpdate()
//	=====================
	public bool OnUpdate()
	{
		// After finishing, the entry waits 10 seconds so emitted particles can die out, then
		// destroys the particle object and returns true so Update drops it.
		if ( m_bTurningOff )
		{
			if ( Time.time > m_doneTime )
			{
				if ( m_particleAnim != null )
				{
					UnityEngine.Object.Destroy( m_particleAnim.m_obj ) ;
					m_particleAnim = null ;
				}
				return true ;
			}
			return false ;
		}

		if ( m_itemToInventoryFader != null && m_itemToInventoryFader.Update() )
		{
			m_itemToInventoryFader = null ;
		}

		if ( m_particleAnim != null )
		{
			m_particleAnim.Animate() ;
		}

		// Completion happens once: emission stops, the controller is told, and the wind-down timer
		// starts.
		if ( Animate() )
		{
			if ( m_particleAnim != null )
			{
				m_particleAnim.m_obj.particleEmitter.emit = false ;
			}
			m_cntrl.InventoryAnimationDone( this, m_obj, m_invItem, m_retSlot ) ;
			m_bTurningOff = true ;
			m_doneTime = Time.time + 10.0f ;
		}
		return false ;
	}
	
	/// <summary>
	/// Loads the title.
	/// </summary>
	public void loadTitle()
	{
		// Loads the scene named Title by name.
		Application.LoadLevel("Title");	
	}
}
