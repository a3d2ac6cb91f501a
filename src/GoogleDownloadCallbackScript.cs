using UnityEngine;

public class GoogleDownloadCallbackScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Receives the download progress as a string with a dot decimal separator, whatever the
	/// device's culture.
	/// </summary>
	public void DownloadProgress(string s)
	{
		double progress = System.Convert.ToDouble(s, System.Globalization.CultureInfo.InvariantCulture);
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
