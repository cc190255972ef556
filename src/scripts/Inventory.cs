/*
 * Runs a zoomed inventory screen as a state machine stepped by Loop. Open chooses the items shown
 * for the current place and the starting selection. TryOpen pauses the game, saves the camera and
 * waits two frames before requesting a screenshot; SetScreenShot then moves to NEED_OPEN, and the
 * next Loop puts the shared scene camera on the zone camera and starts the open animation.
 * EndAnimation clears waitAnimation, which lets Loop settle into OPENED or, after Close, restore
 * camera, pause, masks and effects and return to CLOSED. While open, Loop drives cursor, rune
 * hover, buttons and items, and the selection methods move through ownedItems.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Inventory : MonoBehaviour, AbstractPadUI {

	private const string CLOSE_INVENTORY = "CloseInventory";
	private const string PREV_INVENTORY = "PrevInventory";
	private const string NEXT_INVENTORY = "NextInventory";

	/// <summary>
	/// A full cycle runs CLOSED, WAIT, NEED_SCREENSHOT, NEED_OPEN, WAIT_OPEN_ANIMATION, OPENED,
	/// WAIT_CLOSE_ANIMATION, then back to CLOSED.
	/// </summary>
	private enum InventoryState
	{
		CLOSED,
		WAIT,
		NEED_SCREENSHOT, 
		NEED_OPEN,
		WAIT_OPEN_ANIMATION,
		OPENED,
		WAIT_CLOSE_ANIMATION
	}

	public InventoryCloseUI closeButton;
	public InventoryQuitUI quitButton;
	public InventoryCombineUI combineButton;
	public InventoryChangeItemUI prevPage;
	public InventoryChangeItemUI nextPage;
	public float blurIntensity;
	public ZoneCamera zoneCamera;
	public Canvas canvas3D;

	public ItemZoom[] items;
	public InventoryItemZoomManager itemManager;
	public float itemRotationSpeed;
	public Material edgeInventory;

	public GameObject combine;
	public Image combineIndic;
	public Sprite[] indics; 

	private InventoryState state;
	private Camera defaultCamera;
	/// <summary>
	/// The previous* values are captured in TryOpen and written back to the camera and
	/// QualitySettings when the close animation ends.
	/// </summary>
	private Vector3 previousPosition;
	private Quaternion previousRotation;
	private float previousFov;
	public float previousShadowDistance;
	private ColorEffect colorEffect;
	private ZoomEffect zoomEffect;
	private bool zoomEnabled;
	/// <summary>
	/// inventoryCameraMask limits the camera to the "Journal" layer while open; sceneCameraMask is
	/// the scene mask read once in Init and restored on close and in ClearInventory.
	/// </summary>
	private int inventoryCameraMask;
	private int sceneCameraMask;
	/// <summary>
	/// Frames left in the WAIT state before the screenshot is launched.
	/// </summary>
	private int nbWaitFrame;
	private Animator globalAnimator;
	/// <summary>
	/// Set when an open, close or item-change animation starts and cleared only by EndAnimation;
	/// Loop leaves the two WAIT_*_ANIMATION states only while it is false, and clicks and rune
	/// hover are skipped while it is true.
	/// </summary>
	private bool waitAnimation;

	/// <summary>
	/// Terminal mode of the color effect before opening, turned off while open and put back on
	/// close.
	/// </summary>
	private bool wasOnTerminal;

	/// <summary>
	/// Set by Open when at least one item is shown, and consumed by TryOpen so one Open allows one
	/// opening.
	/// </summary>
	private bool needOpen;

	private int selectedItem;

	/// <summary>
	/// The items shown for the current place; selectedItem indexes into this array, not into items.
	/// </summary>
	public ItemZoom[] ownedItems;

	/// <summary>
	/// Receiver that TryCombine hands the selected item to; its presence enables the combine button
	/// and indicator, and Close clears it.
	/// </summary>
	private ItemReceiver itemReceiver;

	private InventoryZoomBrowser itemZoomBrowser; 

	/// <summary>
	/// Rune hovered by the mouse on the previous frame, used so the hover sound plays only when the
	/// rune changes.
	/// </summary>
	private InventoryLookRune previousInventoryRune; 

	public void Init () {

		GameController game = GameController.GetInstance ();

		this.state = InventoryState.CLOSED;
		this.gameObject.SetActive (false);

		this.defaultCamera = game.GetCameraController().GetCamera();
		this.canvas3D.worldCamera = this.defaultCamera; 

		this.colorEffect = FindObjectOfType<ColorEffect>();
		this.zoomEffect = game.GetUIController().cutoffUI.zoomUI.zoomEffect;
		this.zoomEnabled = false;

		this.inventoryCameraMask = LayerMask.GetMask ("Journal");
		this.sceneCameraMask = this.defaultCamera.cullingMask;
		this.nbWaitFrame = 0;
		this.globalAnimator = GetComponentInChildren<Animator>();
		this.waitAnimation = false;

		this.closeButton.Init ();
		this.quitButton.Init ();
		this.combineButton.Init ();
		this.prevPage.Init ();
		this.nextPage.Init ();

		this.needOpen = false;

		this.selectedItem = 0;

		this.itemManager.Init (
			game.GetUIController ().inventoryUI.itemDefs[0]

		);

		foreach (ItemZoom item in this.items) {
			item.Init (this.itemRotationSpeed); 
		}

		// Until Open filters by place, every item counts as owned.
		this.ownedItems = this.items;

		this.itemReceiver = null;

		this.itemZoomBrowser = null;

		this.previousInventoryRune = null; 
	}

	public void Close () {

		if (this.state == InventoryState.OPENED) {
			this.state = InventoryState.WAIT_CLOSE_ANIMATION;
			this.waitAnimation = true;
			// Animator triggers stay set until consumed, so stale Prev/Next triggers are cleared
			// first and cannot fire after the close trigger.
			this.ResetTriggers();
			this.globalAnimator.SetTrigger(CLOSE_INVENTORY);
			this.itemManager.Unselect(); 
			GameController.GetInstance().GetUIController().tutorialUI.Hide();
			this.itemReceiver = null; 
		}

	}

	public void Open (ItemType itemType, ItemReceiver newItemReceiver) {

		GameController game = GameController.GetInstance ();
		Place place = game.GetPlaceController ().GetCurrentPlace ();
		InventoryUI inventoryUI = game.GetUIController ().inventoryUI;
		List<ItemZoom> items = new List<ItemZoom>();

		foreach (ItemZoom item in this.items) {
			// Only items whose definition says they display in the current place are kept, yet
			// every item is resumed.
			if (inventoryUI.GetItem (item.type).DisplayOnInventory (place)) {
				items.Add (item); 		
			}
			item.Resume (); 
		}

		this.ownedItems = items.ToArray (); 

		// If itemType is not owned, selectedItem keeps its previous value and is only clamped
		// below.
		for (int i = 0; i < this.ownedItems.Length; i++) {
			if (this.ownedItems[i].type == itemType) {
				this.selectedItem = i; 
				break; 
			}
		}

		// For example, a previous index of 5 with 3 owned items becomes 2. With no owned items the
		// index is not used, because needOpen stays false.
		this.selectedItem = Mathf.Clamp (this.selectedItem, 0, this.ownedItems.Length - 1); 

		this.needOpen = this.ownedItems.Length != 0;

		// With nothing to show the inventory does not open and the humanoid animator refreshes its
		// items instead.
		if (!this.needOpen) {			
			game.GetPlayerController ().GetHumanoid ().GetAnimator ().RefreshItems(); 
		}

		this.itemReceiver = newItemReceiver; 

	}

	public void TryOpen () {
		GameController game = GameController.GetInstance ();
		
		InventoryUI inventoryUI = game.GetUIController ().inventoryUI;
		// Opening needs a pending Open and no running inventory UI animation; other states ignore
		// the call.
		if (this.state == InventoryState.CLOSED && this.needOpen && !inventoryUI.OnAnimation()) {
			game.GetPauseController().EnterPause(false, true, true);
			inventoryUI.ExitRoll ();

			this.state = InventoryState.WAIT;
			// Loop counts these two frames down before launching the screenshot.
			this.nbWaitFrame = 2;

			this.blurIntensity = 0;

			this.previousPosition = this.defaultCamera.transform.position;
			this.previousRotation = this.defaultCamera.transform.rotation;
			this.previousFov = this.defaultCamera.fieldOfView;
			this.previousShadowDistance = QualitySettings.shadowDistance;

			this.needOpen = false;

			game.PlayGlobalSound("Play_inventory_open", false);
			game.GetUIController().HideInGameTutorials(); 

			this.RefreshItem (); 

		}
	}

	public void Loop () {

		GameController game = GameController.GetInstance ();
		InputsController inputsController = game.GetInputsController (); 
		if (this.state == InventoryState.NEED_OPEN) {
			game.GetUIController ().EnableCanevas (false);
			inputsController.ExitAllUI ();
			this.gameObject.SetActive (true);
			this.closeButton.Resume ();
			this.quitButton.Resume ();
			// The combine button is enabled only when an item receiver was passed to Open.
			this.combineButton.Resume (this.itemReceiver != null);
			this.prevPage.Resume ();
			this.nextPage.Resume ();
			this.itemManager.Resume (
				game.GetUIController ().inventoryUI.itemManager,
				game.GetPlaceController ().GetCurrentPlace ()
			);

			this.itemManager.Select (this.ownedItems[this.selectedItem].type, true); 

			// The zoom effect state is remembered and turned off here, and put back when closing
			// finishes.
			this.zoomEnabled = this.zoomEffect.IsActive ();
			this.zoomEffect.SetActive (false);

			this.state = InventoryState.WAIT_OPEN_ANIMATION;
			this.defaultCamera.transform.position = this.zoneCamera.GetCameraPosition();
			this.defaultCamera.transform.rotation = this.zoneCamera.GetCameraRotation();
			this.defaultCamera.fieldOfView = this.zoneCamera.GetCameraFov();
			QualitySettings.shadowDistance = this.zoneCamera.GetShadowDistance();
			// From here the camera renders only the Journal layer until close restores
			// sceneCameraMask.
			this.defaultCamera.cullingMask = this.inventoryCameraMask;
			// Fits the skybox to the aspect ratio: at 1920x1080, offset y is 0.5 * (1 - 1.778) =
			// -0.389 and scale y is 1080 / 1920 = 0.5625.
			this.colorEffect.skyboxOffset = new Vector2 (0, 0.5f * (1 - ((float)Screen.width / Screen.height)));
			this.colorEffect.skyboxScale = new Vector2 (1, ((float)Screen.height / Screen.width));
			game.GetCameraController().GetJournalScreenShooter().StartScreenShot();
			game.GetCameraController ().GetEdgeDetectEffect ().SetEdgeDetectMaterial (this.edgeInventory); 

			this.wasOnTerminal = this.colorEffect.IsTerminal (); 
			this.colorEffect.SetTerminal (false); 

			this.waitAnimation = true;

		} else if (this.state == InventoryState.WAIT) {
			this.nbWaitFrame -= 1;
			// When the count reaches zero the screenshot starts; the state moves on only when
			// SetScreenShot is called.
			if (this.nbWaitFrame <= 0) {
				this.state = InventoryState.NEED_SCREENSHOT;
				game.GetCameraController().GetJournalScreenShooter().LaunchScreenShot();
			}
		}

		// Both animation states finish here once EndAnimation has cleared waitAnimation.
		if (!this.waitAnimation) {
			if (this.state == InventoryState.WAIT_OPEN_ANIMATION) {
				this.state = InventoryState.OPENED;
				game.GetUIController ().tutorialUI.Resume (null);
				this.waitAnimation = false;
			} else if (this.state == InventoryState.WAIT_CLOSE_ANIMATION) {
				game.GetPauseController().ExitPause();
				this.gameObject.SetActive(false);
				game.GetInputsController().ExitAllUI();
				game.GetUIController ().EnableCanevas (true);
				this.zoomEffect.SetActive (zoomEnabled);
				this.state = InventoryState.CLOSED;
				this.closeButton.ForceExit ();
				this.quitButton.ForceExit ();
				this.combineButton.ForceExit ();
				this.prevPage.ForceExit ();
				this.nextPage.ForceExit ();


				// Restores camera, shadow distance and mask saved in TryOpen and Init; the skybox
				// and edge material come from the current place, since opening overwrote them.
				this.defaultCamera.transform.position = this.previousPosition;
				this.defaultCamera.transform.rotation = this.previousRotation;
				this.defaultCamera.fieldOfView = this.previousFov;
				QualitySettings.shadowDistance = this.previousShadowDistance;
				this.defaultCamera.cullingMask = this.sceneCameraMask;

				Place place = GameController.GetInstance().GetPlaceController().GetCurrentPlace();
				this.colorEffect.skyboxOffset = place.skyboxOffset;
				this.colorEffect.skyboxScale = place.skyboxScale;
				this.colorEffect.skyboxTexture = place.GetSkybox();


				game.GetCameraController().GetJournalScreenShooter().StopScreenShot();
				game.GetCameraController ().GetEdgeDetectEffect ().SetEdgeDetectMaterial (place.edgeDetectMaterial); 
				this.colorEffect.SetTerminal (this.wasOnTerminal); 

				this.waitAnimation = false;
			}
		}

		MainMenu mainMenu = game.GetUIController ().mainMenu; 
		bool mainMenuIsOpen = mainMenu.IsOpen (); 

		InteractiveCursorType cursorType;
		OverableInteractive overableOn;
		ItemReceiver itemOn;
		// The cursor type from the spot search is used only when the mouse is over UI; a main menu
		// animation forces MOVE.
		inputsController.SearchNewSpot (Vector3.zero, out cursorType, out overableOn, out itemOn); 

		if (mainMenu.IsOnAnimation()) {
			cursorType = InteractiveCursorType.MOVE; 
		}

		bool cursorOverARune = false;

		if (this.state == InventoryState.OPENED) {

			// Without a mouse, the hovered rune comes from the zoom browser of the selected item
			// rather than a pointer raycast.
			if (inputsController.GetControllerType () != InputsController.ControllerType.MOUSE) {

				inputsController.SetCursor (InteractiveCursorType.MOVE, this.waitAnimation || mainMenu.IsOnAnimation()); 

				if (!this.OnAnimation () && this.itemZoomBrowser != null && !mainMenuIsOpen) {

					InventoryLookRune lookRune = this.itemZoomBrowser.GetLookRune ();
					if (lookRune != null) {
						lookRune.RefreshAnchor (); 
						PostEffectMaskRenderer.AddBloom (lookRune); 
						game.GetUIController ().toolTipUI.EnterRune (lookRune);
						cursorOverARune = true;
					}
				}

				// Cleared so that returning to the mouse replays the hover sound even on the same
				// rune.
				this.previousInventoryRune = null; 

			}else {

				OverableUI overUI = inputsController.GetOverUI ();

				InventoryLookRune inventoryLookRune = null;

				if (overUI == null) {

					inputsController.SetCursor (InteractiveCursorType.MOVE, this.waitAnimation || mainMenu.IsOnAnimation());

				} else {

					inputsController.SetCursor(cursorType, this.waitAnimation || mainMenu.IsOnAnimation());

					if(!this.waitAnimation ) {

						overUI.CheckClick ();

						if (!inputsController.IsDragging () && !mainMenuIsOpen) {

							// Raycast against the Journal layer only, skipped while dragging or
							// with the main menu open.
							Collider raycastHit = inputsController.PointerRayCast (this.inventoryCameraMask); 
							if (raycastHit != null) {

								inventoryLookRune = raycastHit.GetComponent<InventoryLookRune> (); 
								if (inventoryLookRune != null) {

									inventoryLookRune.RefreshAnchor (); 
									PostEffectMaskRenderer.AddBloom (inventoryLookRune); 
									game.GetUIController ().toolTipUI.EnterRune (inventoryLookRune);
									cursorOverARune = true;

									// The hover sound plays only when the rune differs, by
									// instance ID, from last frame's.
									if (this.previousInventoryRune == null || !this.previousInventoryRune.GetInstanceID().Equals(inventoryLookRune.GetInstanceID() )) {
										game.PlayGlobalSound ("Play_world_rune_hover", true); 
									}

								}
							}
						}
					}
				}

				// Stores null when nothing was hovered, so the next rune found plays the sound.
				this.previousInventoryRune = inventoryLookRune; 

			} 

			if (!this.waitAnimation) {
				game.GetUIController ().tutorialUI.Loop (null);
			}

		} else {
			// In every state but OPENED the cursor is set with its second flag forced true.
			if (inputsController.GetOverUI () == null) {
				inputsController.SetCursor (InteractiveCursorType.MOVE, true);

			} else {
				inputsController.SetCursor (cursorType, true);
			}

			this.previousInventoryRune = null;
		}

		// Any rune tooltip is closed on frames where no rune was hovered.
		if (!cursorOverARune) {
			game.GetUIController ().toolTipUI.ForceExitRune (); 
		}

		this.closeButton.Loop ();
		this.quitButton.Loop (); 
		this.combineButton.Loop (this.itemReceiver != null);
		this.prevPage.Loop (this);
		this.nextPage.Loop (this);

		this.itemManager.Loop ();
		// Only owned items are stepped each frame.
		foreach (ItemZoom item in this.ownedItems) {
			item.Loop (); 
		}

		InputsController.ControllerType controllerType = inputsController.GetControllerType(); 

		// The combine hint is hidden for the mouse, otherwise shown only when a receiver exists.
		if (controllerType == InputsController.ControllerType.MOUSE) {
			this.combine.SetActive (false); 
		} else {
			this.combine.SetActive (this.itemReceiver != null); 
		}

		if (this.combine.activeSelf) {
			// indics is indexed by the controller type value, so it needs an entry for every type
			// that can show the hint.
			this.combineIndic.sprite = this.indics [(int) controllerType];
		}
	}

	public bool IsClosed () {
		return this.state == InventoryState.CLOSED;
	}

	public bool IsOpened () {
		return this.state == InventoryState.OPENED;
	}
	
	/// <summary>
	/// True only in WAIT_OPEN_ANIMATION, OPENED and WAIT_CLOSE_ANIMATION.
	/// </summary>
	public bool OnPause() {
		return (this.state != InventoryState.CLOSED) && (this.state != InventoryState.NEED_OPEN) && (this.state != InventoryState.NEED_SCREENSHOT) && (this.state != InventoryState.WAIT);
	}

	/// <summary>
	/// The texture is ignored; the call only signals that the screenshot is done.
	/// </summary>
	public void SetScreenShot (RenderTexture newScreenShot) {
		this.state = InventoryState.NEED_OPEN;
	}

	public void EndAnimation() {
		this.waitAnimation = false;
	}
	
	private void ResetTriggers () {
		this.globalAnimator.ResetTrigger (CLOSE_INVENTORY);
		this.globalAnimator.ResetTrigger (PREV_INVENTORY);
		this.globalAnimator.ResetTrigger (NEXT_INVENTORY);
	}

	private void RefreshItem () {

		for (int i = 0; i < this.ownedItems.Length; i++) {
			this.ownedItems [i].Resume (); 
			if (i == this.selectedItem) {
				this.ownedItems [i].Show (); 
			}
		}

	}

	public void ClearInventory () {
		this.defaultCamera.cullingMask = this.sceneCameraMask;
	}

	public void PrevItem () {

		// Wraps around: from index 0 with 3 items the selection becomes 2.
		if (this.selectedItem <= 0) {
			this.selectedItem = this.ownedItems.Length - 1; 
		} else {
			this.selectedItem--; 
		}

		this.waitAnimation = true;
		this.globalAnimator.SetTrigger(PREV_INVENTORY);
		this.itemManager.Select (this.ownedItems[this.selectedItem].type, false);
		GameController.GetInstance ().PlayGlobalSound ("Play_generic_valid", false);

	}

	public void NextItem () {

		// Wraps around: from the last index of 3 items (2) the selection becomes 0.
		if (this.selectedItem >= this.ownedItems.Length - 1) {
			this.selectedItem = 0; 
		} else {
			this.selectedItem++; 
		}

		this.waitAnimation = true;
		this.globalAnimator.SetTrigger(NEXT_INVENTORY);
		this.itemManager.Select (this.ownedItems[this.selectedItem].type, false);
		GameController.GetInstance ().PlayGlobalSound ("Play_generic_valid", false);
	}

	/// <summary>
	/// Does nothing if the type is not owned or already selected; a change always uses the NEXT
	/// animation trigger.
	/// </summary>
	public void SelectItem (ItemType itemType) {

		for (int i = 0; i < this.ownedItems.Length; i++) {

			if (this.ownedItems [i].type == itemType) {

				if (this.selectedItem != i) {
					this.selectedItem = i;
					this.waitAnimation = true;
					this.globalAnimator.SetTrigger (NEXT_INVENTORY);
					GameController.GetInstance ().PlayGlobalSound ("Play_generic_valid", false);
					this.itemManager.Select (itemType, false);

					break; 
				}

			}
		}

	}

	public bool IsSelected (ItemType itemType) {
		// Expects selectedItem to be a valid index into ownedItems.
		return this.ownedItems [this.selectedItem].type == itemType; 
	}

	public ItemDefinition GetSelectedItem () {

		if (this.selectedItem >= 0 && this.selectedItem < this.ownedItems.Length) {
			ItemType itemType = this.ownedItems [this.selectedItem].type;

			// Linear search over the item definitions; null if none matches the selected type.
			foreach (ItemDefinition item in GameController.GetInstance ().GetUIController ().inventoryUI.itemDefs) {

				if (item.itemType == itemType) {
					return item;
				}

			}

			return null; 

		} else {
			return null; 
		}
	}

	public bool HasSeveralItems () {
		return this.ownedItems.Length > 1; 
	}

	public bool OnAnimation () {
		return this.waitAnimation; 
	}

	public void LateLoop () {
		if (!this.IsClosed ()) {
			this.prevPage.LateLoop ();
			this.nextPage.LateLoop ();
		}
	}

	public AbstractUIBrowser GetBrowser () {

		if (this.selectedItem >= 0 && this.selectedItem < this.ownedItems.Length) {
			// The browser is rebuilt only when the selected item changes, judged by comparing its
			// browser id with the item's instance ID.
			if (this.itemZoomBrowser == null || !this.itemZoomBrowser.GetBrowserId ().Equals (this.ownedItems [this.selectedItem].GetInstanceID ())) {
				this.itemZoomBrowser = new InventoryZoomBrowser (this.ownedItems [this.selectedItem]); 
			}

			return this.itemZoomBrowser;
		} else {
			return null; 
		}

	}

	public int GetBrowserId () {

		if (this.selectedItem >= 0 && this.selectedItem < this.ownedItems.Length) {
			return this.ownedItems [this.selectedItem].GetInstanceId (); 
		}

		// With no valid selection the inventory's own instance ID is used.
		return this.GetInstanceID (); 

	}

	public IEnumerable<BulleTradUI> GetBulles () {
		return null; 
	}

	public void TryCombine () {

		if (this.itemReceiver != null) {
			ItemDefinition item = this.GetSelectedItem (); 
			if (item != null) {
				// The item is handed over before Close, because Close clears itemReceiver.
				this.itemReceiver.OnItem (item); 
				GameController.GetInstance ().PlayGlobalSound ("Play_inventory_close", true); 
				this.Close ();
			}
		}

	}

	public bool HasItemReceiver () {
		return this.itemReceiver != null; 
	}
}
