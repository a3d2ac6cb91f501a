/*
 * Drives a hint panel in which HintStates[i] and CameraImages[i] form pairs, and image i may be
 * shown once ChapterData holds state i. Start seeds StartingStates into ChapterData. For German or
 * French, it also swaps each image's texture for a same-named one under textures/de or textures/fr
 * when Resources has one. startCamera opens the panel on the first held state, while nextImage and
 * prevImage step through held states with wrap-around, first hiding the image that was visible.
 * Hard mode skips the seeding, the localisation and the image selection, and moveCamera does
 * nothing there.
 */
using UnityEngine;

public class CameraHints: MonoBehaviour
{
    /// <summary>
    /// Every index used here is applied to both HintStates and CameraImages, so CameraImages needs
    /// at least as many entries as HintStates.
    /// </summary>
    public States_t[] HintStates;
    public ShowHide JournalButton;
    public ShowHide[] CameraImages;
    public States_t[] StartingStates;
    public ActionOnHelper CameraAction;

    public void moveCamera()
    {
        if (GameSave.GamePlayMode == PlayMode.HardMode) return;
        CameraAction.RunAction(gameObject, null);
    }

    public void Start()
    {
        if (GameSave.GamePlayMode == PlayMode.HardMode) return;
        if (StartingStates.Length != 0) {
            for (int i = 0; i < StartingStates.Length; i++) {
                // States already present are not added again, so calling Start again creates no
                // duplicates.
                if (!ChapterData.instance.HasState(StartingStates[i])) {
                    ChapterData.instance.AddState(StartingStates[i]);
                }
            }
        }
        if (Utils.IsGerman())
        {
            if (CameraImages.Length != 0)
            {
                for (int i = 0; i < CameraImages.Length; i++)
                {
                    GameObject imageObject = CameraImages[i].gameObject;
                    // The check is on this component's own object name, so on an object named
                    // focus_STORYELEMENTS no image is localised.
                    if (gameObject.name != "focus_STORYELEMENTS")
                    {
                        string currentTextureName = imageObject.renderer.material.mainTexture.name;
                        // Images without a localised texture of the same name keep their current
                        // one.
                        if ((Resources.Load("textures/de/" + currentTextureName) as Texture2D) != null)
                        {
                            imageObject.renderer.material.mainTexture = Resources.Load("textures/de/" + currentTextureName) as Texture2D;
                        }
                    }
                }
            }
            // Frees assets that nothing references any more, such as the textures replaced above.
            Resources.UnloadUnusedAssets();
        }
        if (Utils.IsFrench())
        {
            if (CameraImages.Length != 0)
            {
                for (int i = 0; i < CameraImages.Length; i++)
                {
                    GameObject imageObject = CameraImages[i].gameObject;
                    if (gameObject.name != "focus_STORYELEMENTS")
                    {
                        string currentTextureName = imageObject.renderer.material.mainTexture.name;
                        if ((Resources.Load("textures/fr/" + currentTextureName) as Texture2D) != null)
                        {
                            imageObject.renderer.material.mainTexture = Resources.Load("textures/fr/" + currentTextureName) as Texture2D;
                        }
                    }
                }
            }
            Resources.UnloadUnusedAssets();
        }
    }

    public void showCurrentPage()
    {
        int stateCount = ChapterData.instance.m_states.Count;
        // The last entry of m_states is compared against HintStates. On a match with pair i, the
        // panel is opened and image i is shown in place of image 0.
        States_t thestate = ChapterData.instance.m_states[stateCount - 1];

        for (int i = 0; i < HintStates.Length; i++)
        {
                if (HintStates[i] == thestate)
                {
                    startCamera();
                    CameraImages[0].Hide(false, true);
                    CameraImages[i].Show(false, true);
                }
        }

        Debug.Log(thestate);
    }

    public void startCamera()
    {
        for (int i = 0; i < HintStates.Length; i++)
        {
            // The panel itself opens only when at least one hint state is held, but the inventory
            // is hidden either way.
            if (ChapterData.instance.HasState(HintStates[i]))
            {
                GetComponent<ShowHide>().Show(true, true);
                break;
            }
        }
        InventoryController.instance.HideInventory();

        // In hard mode the panel may open, but no image is chosen.
        if (GameSave.GamePlayMode == PlayMode.HardMode) return;
        
               
                int currentindex = 0;
                int oldIndex = -1;
        
                for (currentindex = 0; currentindex < CameraImages.Length; currentindex++)
                {
                    if (CameraImages[currentindex].Visible)
                    {
                        oldIndex = currentindex;
                        break;
                    }
                }
                if (oldIndex != -1)
                {
                    CameraImages[oldIndex].Hide(true, true);
                }
                oldIndex = -1;
                // Images before the first held state are hidden. Images after it are left as they
                // are, apart from the one hidden above.
                for (int i = 0; i < HintStates.Length; i++)
                {
                    if (ChapterData.instance.HasState(HintStates[i]))
                    {
                        CameraImages[i].Show(true, true);
                        return;
                    }
                    else
                    {
                        CameraImages[i].Hide(true, true);
                    }
                }
    }

    public void nextImage()
    {

        int currentindex = 0;
        int oldIndex = -1;

        for (currentindex = 0; currentindex < CameraImages.Length; currentindex++)
        {
            if (CameraImages[currentindex].Visible)
            {
                oldIndex = currentindex;
                break;
            }
        }
        if (oldIndex != -1)
        {
            CameraImages[oldIndex].Hide(true, true);
        }
        // Searches forward from the image after the visible one. With states held for 1 and 3 and
        // image 3 visible, nothing is found, so the loop below wraps and shows image 1. With no
        // image visible, oldIndex is -1 and the search starts at 0.
        for (int i = oldIndex + 1; i < HintStates.Length; i++)
        {
            if (ChapterData.instance.HasState(HintStates[i]))
            {
                CameraImages[i].Show(true, true);
                return;
            }
        }
        oldIndex = -1;
        // Wrap-around from index 0. If the only held state is the visible one, that image is shown
        // again.
        for (int i = oldIndex + 1; i < HintStates.Length; i++)
        {
            if (ChapterData.instance.HasState(HintStates[i]))
            {
                CameraImages[i].Show(true, true);
                return;
            }
        }
    }

    public void goToImage(int ImageIndex)
    {

        int currentindex = 0;
        int oldIndex = -1;
        if (CameraImages[ImageIndex].Visible)
        {
            oldIndex = ImageIndex;
        }
    }

    public void prevImage()
    {

        int currentindex = 0;
        int oldIndex = -1;
        for (currentindex = 0; currentindex < CameraImages.Length; currentindex++)
        {
            if (CameraImages[currentindex].Visible)
            {
                oldIndex = currentindex;
                break;
            }
        }
        if (oldIndex != -1)
        {
            CameraImages[oldIndex].Hide(true, true);
        }
        // With no image visible, this loop starts at -2 and does not run, so the wrap below shows
        // the last held state.
        for (int i = oldIndex - 1; i >= 0; i--)
        {
            if (ChapterData.instance.HasState(HintStates[i]))
            {
                CameraImages[i].Show(true, true);
                return;
            }
        }
        oldIndex = -1;
        for (int i = HintStates.Length - 1; i >= 0; i--)
        {
            if (ChapterData.instance.HasState(HintStates[i]))
            {
                CameraImages[i].Show(true, true);
                return;
            }
        }
    }
}
