/*
 * Shows or hides a GameObject, either by moving it between ShowPos and HidePos (Positional) or by
 * hiding its collider-bearing objects through Utils and keeping a memento to restore them,
 * optionally fading through a GroupFader on the same object. Show and Hide act at once, or after
 * Delay as a pending request that Update carries out; a later call replaces a pending one.
 * ActionsOnShow and ActionsOnHide run when showing or hiding completes, which with a fade is when
 * the GroupFader sends the completion messages registered in Awake. Visible and ShownOnce are
 * stored in the save under keys from objGUID.
 */
using UnityEngine;
using System.Collections;
using System;

public class ShowHide : MonoBehaviour {
	
	public bool Visible = false;

	public bool Persist = true;
	public bool Positional = true;
	
	public string objGUID = Guid.NewGuid().ToString();

	ArrayList showMemento = null;

	public Vector3 ShowPos;
	public Vector3 HidePos;
	public float Delay = 0.0f;
	public ActionOnHelper ActionsOnHide;
	public ActionOnHelper ActionsOnShow;
	
	private bool bPendingShow;
	private bool bPendingHide;
	private float pendingTime;
	private bool bPendingFade;
	private bool bPendingRunActions;

    public bool ShownOnce = false;

    public bool MiniGameAware = true;
	private MiniGame theMiniGame;

	private GroupFader m_gf;

	void Awake()
	{
		m_gf = GetComponent<GroupFader>();
		if (m_gf != null)
		{
			m_gf.AddFadeOutCallback("FadeOutCompletion");
			m_gf.AddFadeInCallback("FadeInCompletion");
		}		

		// Startup applies the saved state: a hidden object is hidden without fading but with
		// ActionsOnHide, a visible one moves to ShowPos if that is nonzero and runs ActionsOnShow.
		bool bVisible = false;
		if (Persist &&
			GameSave.instance != null &&
			GameSave.instance.ReadShowHideState(objGUID, out bVisible) )
		{
			Visible = bVisible;
		}
        
        if  (GameSave.instance != null)
        {
            ShownOnce = GameSave.GetChapterInt(objGUID+"ShownOnce", 0) != 0;
        }
		
		if (Visible == false)
		{
			HideInternal(false, true);
		}
		else
		{
			if (ShowPos != Vector3.zero )
			{
				gameObject.transform.localPosition = ShowPos;
			}
			FadeInCompletion(true);
		}
	}

    void Update()
	{
		if (bPendingShow || bPendingHide)
		{
			if (pendingTime < Time.time)
			{
				if (bPendingShow)
				{
					ShowInternal(bPendingFade, bPendingRunActions);
				}
				else if (bPendingHide)
				{
					HideInternal(bPendingFade, bPendingRunActions);
				}

				bPendingShow = false;
				bPendingHide = false;
				bPendingFade = false;
				bPendingRunActions = false;
			}
		}
	}

	public void Show(bool bFade, bool bRunActions = true)
	{
		if (Delay <= 0.0f)
		{
			ShowInternal(bFade, bRunActions);
		}
		else
		{
			bPendingShow = true;
			bPendingHide = false;
			pendingTime = Time.time + Delay;
			bPendingFade = bFade;
			bPendingRunActions = bRunActions;
		}
        // ShownOnce and the mini-game are updated at call time, even when the show itself is
        // delayed.
        if (!ShownOnce)
        {
            ShownOnce = true;
            if (GameSave.instance != null)
            {
                GameSave.SetChapterInt(objGUID+"ShownOnce", 1);
            }
        }

        if (theMiniGame != null)
		{
            theMiniGame.ShowMiniGame();
		}
    }

	public void Hide(bool bFade, bool bRunActions = true)
	{
		if (Delay <= 0.0f)
		{
			HideInternal(bFade, bRunActions);
		}
		else
		{
			bPendingShow = false;
			bPendingHide = true;
			pendingTime = Time.time + Delay;
			bPendingFade = bFade;
			bPendingRunActions = bRunActions;
		}
		if (theMiniGame != null)
		{
			theMiniGame.HideMiniGame();
		}
	}
	
	/// <summary>
	/// Ignores Delay and always fades and runs actions; the mini-game is left alone.
	/// </summary>
	public void HideWithDelay( float delay )
	{
		bPendingShow = false;
		bPendingHide = true;
		pendingTime = Time.time + delay;
		bPendingFade = true;
		bPendingRunActions = true;
	}

	private void ShowInternal(bool bFade, bool bRunActions = true)
	{
		if (Visible == true)
			return;

    if (Positional)
    {
      gameObject.transform.localPosition = ShowPos;
    }

    if (showMemento != null)
    {
      Utils.ShowObjectsWithColliders(showMemento);
      showMemento = null;
    }

    // A fade needs a GroupFader with a nonzero Duration; otherwise completion runs at once.
    // Visible is set true immediately even while fading in.
    if (bFade && m_gf != null && m_gf.Duration != 0.0f)
    {
      m_gf.FadeIn();
    }
    else
    {
      FadeInCompletion(bRunActions);
    }

	  Visible = true;
	  
	  // Unlike HideInternal, the state is saved only when actions run.
	  if (bRunActions && GameSave.instance != null)
	  {
        GameSave.instance.WriteShowHideState(objGUID, Visible);
	  }
	}

	private void HideInternal(bool bFade, bool bRunActions = true)
	{
		if (!bFade || m_gf == null || m_gf.Duration == 0.0f)
		{
			FadeOutCompletion(bRunActions);
		}
		else
		{
			m_gf.FadeOut();
		}
        Visible = false;
		
		if (GameSave.instance != null)
		{
			GameSave.instance.WriteShowHideState(objGUID, Visible);
		}
	}
	
	private void FadeInCompletion()
	{
		FadeInCompletion(true);	
	}
	
	private void FadeInCompletion(bool bRunActions)
	{
		if (bRunActions && ActionsOnShow != null)
		{
			ActionsOnShow.RunAction(gameObject, null);
		}		
	}
	
	private void FadeOutCompletion()
	{
		FadeOutCompletion(true);
	}
	
	private void FadeOutCompletion(bool bRunActions)
	{
        if (Positional)
        {
            gameObject.transform.localPosition = HidePos;
        }
		else if (showMemento == null)
		{
			showMemento = new ArrayList();
			Utils.HideObjectsWithColliders(this.gameObject, showMemento);
		}
				
		if (bRunActions && ActionsOnHide != null)
		{
			ActionsOnHide.RunAction(gameObject, null);
		}
	}

	public void InstallMiniGame(MiniGame mg)
	{
		theMiniGame = mg;
		if (Visible)
		{
			theMiniGame.ShowMiniGame();
		}
	}

}
