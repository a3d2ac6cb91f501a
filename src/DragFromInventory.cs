/*
 * Tracks one drag of an inventory item. The dragger copy follows the pointer, shifted on y by an
 * offset, and is hit-tested against the current level's hotspots. Entering a hotspot starts a
 * looping fade on the dragger, and leaving it stops the loop. MouseUp hands the item ID to the
 * last hotspot hit and returns how many items that hotspot consumes. The parameterless Update
 * advances the fade.
 */
using UnityEngine;

	/// <summary>
	/// This class just manages the Dragger Object that appears when dragging a InventoeyItem.
	/// </summary>
	public class DragFromInventory
	{
        // the inventory item being dragged; its DraggerObj is the draggable copy that follows the pointer and tests hits.
		private InvItem m_item;

        private InventoryItem m_script;
		private Vector3 m_startPos;
		private int m_invtrySlot;
		private FadeOutIn m_anim;
        float WorldZ;
        HotSpot m_lastHit;
        HotSpot[] HotSpots;
        Camera MainCamera;
        Camera UICamera;
        
        float XOffset = 50;
        
		public DragFromInventory(InvItem item, int invtrySlot, float xOffset, float worldZ, Camera mainCamera, Camera uiCamera)
		{
		  XOffset = xOffset;
		  WorldZ = worldZ;
		  // The hotspot list is gathered once at drag start, so hotspots added to the level during
		  // the drag are not tested.
		  HotSpots = SceneController.instance.GetCurrentLevel().GetComponentsInChildren<HotSpot>();
		  m_invtrySlot = invtrySlot;
		  m_item = item;
		  m_script = m_item.Swatch.GetComponent<InventoryItem>();
		  
		  // populate start data
		  m_startPos = m_item.Swatch.transform.position;
		  
		  // Shifts the dragger by XOffset on y, matching the offset that Update applies to pointer
		  // input.
		  m_item.DraggerObj.transform.Translate(0,XOffset,0);
		  
		  MainCamera = mainCamera;
		  UICamera = uiCamera;
		  
		  if(MainCamera == null)
		  {
			  Debug.Log("ERROR: DragFromInventory.ctor(): mainCamera is null!!!!");
		  }

		  if(UICamera == null)
		  {
			  Debug.Log("ERROR: DragFromInventory.ctor(): uiCamera is null!!!!");
		  }
		}

		public InvItem Item
		{
			get { return m_item; }
		}

        public Vector3 StartVector
        {
            get { return m_startPos; }
        }

        public int InventorySlotIndex
        {
            get { return m_invtrySlot; }
        }

		public bool Update()
		{
			if(m_anim != null)
			{
				return m_anim.Update();
			}
			return false;
		}

        public void Update(ref POINTER_INFO ptr)
		{
            // Without pointer movement there is nothing to update, and the dragger stays where it
            // was.
            if(ptr.inputDelta.sqrMagnitude == 0)
                return;
                
            Vector3 inputPos = ptr.devicePos;
            inputPos.y += XOffset;
            // ScreenToWorldPoint reads z as the distance from the camera, so WorldZ sets the depth
            // of the point hit-tested in the main camera's world.
            inputPos.z = WorldZ;
            
            Vector3 worldPos = MainCamera.ScreenToWorldPoint(inputPos);
            
            
            Vector3 screenPos = UICamera.ScreenToWorldPoint(inputPos);
            HotSpot hit = m_script.HitTest(ref worldPos, HotSpots);
            if(hit != null)
            {
                // The fade is created only when entering a hotspot from empty space; moving
                // directly between hotspots keeps the running fade.
                if(m_lastHit == null)
                {
                    m_anim = new FadeOutIn(m_item.DraggerObj, .6f, .6f, .5f);
                }
                m_lastHit = hit;
            }
            else if(m_lastHit)
            {
                m_anim.SetLoop(false);
                m_lastHit = null;
            }
            
			m_item.DraggerObj.transform.position = screenPos;
		}

		public int MouseUp()
		{
			if(m_anim != null)
				m_anim.KillFade();

			m_anim = null;

			// Stays zero when the drop landed on no hotspot.
			int numToRemove = 0;
			if(m_lastHit != null)
			{
				numToRemove = m_lastHit.OnDropInventoryItem(m_item.ID);
			}
			// release the hotspot list
			HotSpots = null;
			return numToRemove;
		}
	}
