/*
 * Exposes parameterless methods, some of which report a fixed analytics event name through
 * BFG.ReportEvent while the rest have empty bodies and report nothing.
 */
using UnityEngine;

public class FlurryEvents : MonoBehaviour {
	public FlurryEvents() {
	
	}

	public void flurryMoreGames() {
		BFG.ReportEvent("MoreGames_Activated");
	}

	public void flurrySupport() {
		BFG.ReportEvent("Support Activated");
	}

	public void flurryiSplash() {
		BFG.ReportEvent("iSplash Activated");
	}

	public void flurryAdsClicked() {
	}

	public void flurryNewsLetter() {
	}

	public void flurryInGameRating() {
		BFG.ReportEvent("Rating Prompt Activated"); 
	}

	public void flurryRateGame() {
		
	}

	public void flurryRemindMe() {
		
	}

	public void flurryNoThanks() {
		
	}

	public void flurryMainMenuRating() {
		
	}

	public void flurryRateNow() {
		
	}
}
