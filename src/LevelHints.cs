/*
 * Gives level-wide hints over the Hint components below this object. ShowGlint marks a random
 * active hint with a particle. ShowHint defers to any showing FocusHints; otherwise it marks and
 * voices the first active hint in HintItemOrder, then falls back to the first active DefaultHints
 * entry. Hints that Utils.IsParent matches to a FocusHints object are left out of the glint and
 * the ordered search. One ShowParticleHelper is kept at a time and ticked in Update until it
 * reports done.
 */
using UnityEngine;

public class LevelHints : MonoBehaviour
{
    public Scene_Items_t[] HintItemOrder;
    public GameObject particle;
    ShowParticleHelper m_particle;
    public Hint[] DefaultHints;
    
    public int lastGlint = -1;
    
    System.Random rnd = new System.Random();

      
    private void Update()
    {
        if (m_particle != null) {
            if (m_particle.Update()) {
                m_particle = null;
            }
        }
    }    
    
    public void ShowGlint()
    {        
      if (GameSave.GamePlayMode == PlayMode.HardMode) return;
        
        FocusHints[] focusHints = gameObject.GetComponentsInChildren<FocusHints>();

        // While any focus sub-view is showing, no glint is shown at all.
        foreach (FocusHints hint in focusHints) {
            if (hint.IsShowing()) {
                return;
            }
        }
        
        Hint[] hints = gameObject.GetComponentsInChildren<Hint>();
        System.Collections.Generic.List<Hint> list = new System.Collections.Generic.List<Hint>();
        
        for (int i = 0; i < hints.Length; i++) {
        	foreach (FocusHints hint in focusHints) {
        		if (hints[i] != null && Utils.IsParent(hint.gameObject, hints[i].gameObject)) {
        			hints[i] = null;
        		}
            }
        	
        	Hint h = hints[i];
        	// Candidates must be active and tied to a scene item.
        	if (h != null && h.IsHintActive() && h.gameObject != null && h.scene_item != Scene_Items_t.NONE)
        	{
        		list.Add(h);
        	}
        }
        
        
        
        if( list.Count > 0) {
        	
        	int next = rnd.Next(list.Count);
        	// A repeat of the last pick gets one redraw, so a repeat is less likely but still
        	// possible. With one candidate, the pick is always 0.
        	if( next == lastGlint) {
        		next = rnd.Next(list.Count);
        	}
        	lastGlint = next;
        	
        	Hint h = list[next];
        	if(h.gameObject != null) {
        		
        		// Turning off the previous marker keeps only one visible.
        		if(m_particle != null) {
        			m_particle.TurnOff();
					}
					
	                m_particle = new ShowParticleHelper(h.gameObject, particle, 0, 1, 3, h.gameObject.transform.localPosition);
	                m_particle.Show(0, true);     
	        }
        }
        
    }


    public void ShowHint()
    {

        // The inventory is hidden even in hard mode, where nothing else happens.
        InventoryController.instance.HideInventory();

        if (GameSave.GamePlayMode != PlayMode.HardMode) {

            FocusHints[] focusHints = gameObject.GetComponentsInChildren<FocusHints>();

            foreach (FocusHints hint in focusHints) {
                if (hint.IsShowing()) {
                    hint.ShowHint(this);
                    return;
                }
            }
            
            
            Hint[] hints = gameObject.GetComponentsInChildren<Hint>();
            for (int i = 0; i < hints.Length; i++)
            {
                foreach (FocusHints hint in focusHints)
                {
                    if (hints[i] != null && Utils.IsParent(hint.gameObject, hints[i].gameObject))
                    {
                        hints[i] = null;
                    }
                }
            }

            // Priority follows HintItemOrder, not the order of the components. The first active
            // match gets the particle and its text.
            foreach (Scene_Items_t item in HintItemOrder) {
                if (item != Scene_Items_t.NONE) {
                    foreach (Hint h in hints) {
                        if (h != null && h.scene_item == item && h.IsHintActive()) {
                            if (m_particle != null) {
                                m_particle.TurnOff();
                            }
                            m_particle = new ShowParticleHelper(h.gameObject, particle, 0, 1, 3, h.gameObject.transform.localPosition);
                            m_particle.Show(0, true);
                            h.ShowHintText();
                            return;
                        }
                    }
                }
            }
            // DefaultHints entries are not filtered against focus sub-views.
            foreach (Hint h in DefaultHints) {
                if (h.IsHintActive()) {
                    if (m_particle != null) {
                        m_particle.TurnOff();
                    }
                    m_particle = new ShowParticleHelper(h.gameObject, particle, 0, 1, 3, h.gameObject.transform.localPosition);
                    m_particle.Show(0, true);
                    h.ShowHintText();
                    return;
                }
            }
            
        }
    }
}
