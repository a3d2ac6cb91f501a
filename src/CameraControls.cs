/*
 * Pans and pinch-zooms an orthographic camera from pointer events received through a UIManager
 * pre-UI listener registered in Start. Up to two pointers are tracked in the parallel idTracking
 * and currPosTracking arrays: one pointer pans, and two pointers zoom around their midpoint while
 * also panning. Each drag rebases origCamPos, origFingerCenter, origCamOrtho and origFingerDist,
 * so each event applies only the change since the previous one. The disabled flag is saved per
 * chapter under camera_disabled and is forced on in multiplayer.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour {
	
	Vector3 origCamPos;
	float origCamOrtho;
	public int numTracking;
	Vector3 origFingerCenter;
	float origFingerDist;
	
	int[] idTracking = new int[2];
	Vector3[] currPosTracking = new Vector3[2];


	Vector3 DefaultCameraPosition;
	float DefaultCameraOrtho;

	float CamMinXPos;
	float CamMaxXPos;
	float CamMinYPos;
	float CamMaxYPos;

	public float CamMinOrtho = 200f;
	public float CamMaxOrtho = 341.5f;

	public bool bDisabled;
	
	void Start () {
		DefaultCameraOrtho = camera.orthographicSize;
		DefaultCameraPosition = camera.transform.localPosition;
		UIManager.instance.SetMouseTouchPreUIListener(1, new UIManager.PointerInfoBlockingDelegate(MouseTouchListener));

		if (GameSave.GetChapterInt("camera_disabled", 0) == 1) {
			bDisabled = true;
		}
		if (SceneController.instance.Multiplayer) {
			bDisabled = true;
		}
	}

	public void Enable()
	{
		bDisabled = false;
		// A pointer lifted while disabled was never seen to go up.
		numTracking = 0;
		GameSave.SetChapterInt("camera_disabled", 0);
	}

	public void Reset()
	{
		camera.orthographicSize = DefaultCameraOrtho;
		camera.transform.localPosition = DefaultCameraPosition;
		numTracking = 0;
	}

	public void DisableWithoutReset()
	{
		bDisabled = true;
		GameSave.SetChapterInt("camera_disabled", 1);
	}

	public bool IsEnabled()
	{
		return !bDisabled;
	}

	/// <summary>
	/// Unlike DisableWithoutReset, this also snaps the view back to the zoom and position captured
	/// in Start before saving the disabled flag.
	/// </summary>
	public void Disable()
	{
		Reset();
		GameSave.SetChapterInt("camera_disabled", 1);
		bDisabled = true;
	}

	protected bool MouseTouchListener(POINTER_INFO ptr)
	{
		if (bDisabled)
			return false;

		bool eat = false;
	
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// A third simultaneous pointer is not tracked.
			if (numTracking < 2) {
				origCamPos = camera.transform.localPosition;
				origCamOrtho = camera.orthographicSize;
				idTracking[numTracking] = ptr.id;
				currPosTracking[numTracking] = ptr.origPos;
				if (numTracking == 0)
					origFingerCenter = ptr.origPos;
				else {
					origFingerCenter = (currPosTracking[0] + currPosTracking[1]) * 0.5f;
					origFingerDist = Vector3.Distance(currPosTracking[0], currPosTracking[1]);
				}
				numTracking++;
			}
			// Presses are not consumed, so UI controls under the pointer still receive them.
			eat = false;
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			bool updateVals = false;
			for (int i = 0; i < numTracking && !updateVals; i++)
			{
				if (idTracking[i] == ptr.id)
				{
					currPosTracking[i] = ptr.devicePos;
					updateVals = true;
				}
			}
			
			if (updateVals)
			{
				Vector3 currFingerCenter;
				Vector3 centerOffset = new Vector3(0, 0, 0);

				if (numTracking == 1) {
					currFingerCenter = currPosTracking[0];
				} else {
					currFingerCenter = (currPosTracking[0] + currPosTracking[1]) * 0.5f;
				}
				
				if (numTracking == 2)
				{
					Vector3 oldZoomLocation = camera.ScreenToWorldPoint(currFingerCenter);
					
					float currTrackingDist = Vector3.Distance(currPosTracking[0], currPosTracking[1]);
					float fingerFactor = 1f;
					
					// The factor is incremental. A separation of 100 followed by 125 gives 1.25,
					// so an ortho size of 300 becomes 240. Separations at or below 0.1 keep the
					// factor at 1 and leave the zoom unchanged.
					if (currTrackingDist > 0.1f)
						fingerFactor = currTrackingDist / origFingerDist;

					float newOrthographicSize = origCamOrtho / fingerFactor;
					
					origFingerDist = currTrackingDist;

					if (newOrthographicSize < CamMinOrtho) {
						newOrthographicSize = CamMinOrtho;
					}
					if (newOrthographicSize > CamMaxOrtho) {
						newOrthographicSize = CamMaxOrtho;
					}
					origCamOrtho = newOrthographicSize;

					camera.orthographicSize = newOrthographicSize;
					
					// Sampling the midpoint's world position before and after the size change
					// gives the shift that keeps that world point under the fingers.
					Vector3 newZoomLocation = camera.ScreenToWorldPoint(currFingerCenter);
					centerOffset = oldZoomLocation - newZoomLocation;
				}
				
				// The last term is the world distance the finger center moved since the previous
				// event.
				Vector3 newCamPos = origCamPos + centerOffset + (camera.ScreenToWorldPoint(origFingerCenter) - camera.ScreenToWorldPoint(currFingerCenter));
				
				newCamPos = ClampCamPosition(newCamPos);
				
				origFingerCenter = currFingerCenter;
				origCamPos = newCamPos;

				// Moves under 2 units on both axes are not applied. origCamPos already holds them,
				// though, so they are folded into the next larger move.
				if (Mathf.Abs(ptr.inputDelta.x) > 2.0f || Mathf.Abs(ptr.inputDelta.y) > 2.0f)
				{
					camera.transform.localPosition = newCamPos;
				}
				eat = true;
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP 
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			bool changeVals = false;
			if (numTracking == 1 && idTracking[0] == ptr.id)
			{
				numTracking = 0;
				changeVals = true;
			}
			else if (numTracking == 2)
			{
				// When the first pointer lifts, the second moves into slot 0, so slot 0 holds the
				// remaining pointer.
				if (idTracking[0] == ptr.id)
				{
					numTracking = 1;
					idTracking[0] = idTracking[1];
					currPosTracking[0] = currPosTracking[1];
					changeVals = true;
				}
				else if (idTracking[1] == ptr.id)
				{
					numTracking = 1;
					changeVals = true;
				}
				// Rebasing on the remaining pointer keeps the camera from jumping when a pinch
				// turns back into a one-pointer pan.
				if (changeVals)
				{
					origFingerCenter = currPosTracking[0];
				}
			}
			// A tap ends tracking but is not consumed, so it still reaches the UI.
			if (changeVals && ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			{
				eat = true;
			}
		}

		
		return eat;
	}


	Vector3 ClampCamPosition(Vector3 newCamPos)
	{

		// Allowed travel shrinks as the ortho size grows and is zero at CamMaxOrtho. For example,
		// with ortho 200, CamMaxOrtho 341.5 and aspect 1.5, y spans ±141.5 and x spans -169.8 to
		// 212.25 around the default position, because the left bound is scaled by 0.8.
		CamMinYPos = -(CamMaxOrtho - camera.orthographicSize);
		CamMaxYPos = CamMaxOrtho - camera.orthographicSize;
		CamMinXPos = camera.aspect * CamMinYPos * .8f;
		CamMaxXPos = camera.aspect * CamMaxYPos;

		CamMinYPos += DefaultCameraPosition.y;
		CamMaxYPos += DefaultCameraPosition.y;

		CamMinXPos += DefaultCameraPosition.x;
		CamMaxXPos += DefaultCameraPosition.x;


		newCamPos.x = Mathf.Max(CamMinXPos, newCamPos.x);
		newCamPos.x = Mathf.Min(CamMaxXPos, newCamPos.x);

		newCamPos.y = Mathf.Max(CamMinYPos, newCamPos.y);
		newCamPos.y = Mathf.Min(CamMaxYPos, newCamPos.y);

		return newCamPos;
	}
	
	void Update () {
		
	}
}
