/*
 * A focused sub-view that shows one hint at a time, chosen by the order of HintItemOrder. The
 * particle marker comes from the LevelHints that calls ShowHint. At most one ShowParticleHelper is
 * kept: the previous one is turned off, and the current one is ticked in Update until its Update
 * returns true.
 */
using UnityEngine;

public class FocusHints : MonoBehaviour
{
    public Scene_Items_t[] HintItemOrder;

    ShowParticleHelper m_particle;

    private void Update()
    {
        if (m_particle != null) {
            if (m_particle.Update()) {
                m_particle = null;
            }
        }
    }

    public bool IsShowing()
    {
        return gameObject.GetComponent<ShowHide>().Visible;
        
    }

    public void ShowHint(LevelHints level)
    {
        InventoryController.instance.HideInventory();
        Hint[] hints = gameObject.GetComponentsInChildren<Hint>();
        // The first item in HintItemOrder that has an active child Hint wins, and NONE entries are
        // skipped.
        foreach (Scene_Items_t item in HintItemOrder)
        {
            if (item != Scene_Items_t.NONE)
            {
                foreach (Hint h in hints)
                {
                    if (h.scene_item == item && h.IsHintActive())
                    {
                        if (m_particle != null) {
                            m_particle.TurnOff();
                        }
                        m_particle = new ShowParticleHelper(h.gameObject, level.particle, 0, 2, 3, h.gameObject.transform.localPosition);
                        m_particle.Show(0, true);
                        h.ShowHintText();
                       return;
                    }
                }
            }
        }
    
    }

}
