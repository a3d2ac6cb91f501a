using UnityEngine;

public class GoogleDownloadCallbackScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Receives the download progress as a string and converts it with the current culture's number
	/// format.
	/// </summary>
	public void DownloadProgress(string s)
	{
		double progress = System.Convert.ToDouble(s);
		GoogleDownload.Progress = progress;
	}
	
	public void DownloadStateChanged(string s)
	{
		// Only the completed state is acted on; every other state string is ignored.
		if(s == "STATE_COMPLETED")
		{
			GoogleDownload.IsDone = true;
		}
	}
	
}
