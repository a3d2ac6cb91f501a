/*
 * Gets the expansion file onto the device and loads it. When the file is already present at Start,
 * or once proceedToDownload finds it, the file is renamed and opened as a cached bundle. Otherwise
 * the download starts and Update shows its progress. After the download ends, Update starts
 * loading once. When loading is done it saves the path, deletes the file and loads Main_Menu. The
 * static fields carry this state between the instance and the static loader.
 */
using UnityEngine;
using System;

public class sideLoader : MonoBehaviour
{
	/// <summary>
	/// Passed as the cache version to LoadFromCacheOrDownload.
	/// </summary>
	private const int version = 5;
	
	public SpriteText progressPercentage;
	public UIProgressBar progressBar;
	public ShowHide infoBox;
	public bool bDownloading = false;
	public SpriteText availableSpace;
	static WWW download = null;
	static string newpath;
	static string path;
	
	static bool bExpansionFileExists;
	
	public ShowHide decompressionBG;

	void Start()
	{
		bExpansionFileExists = GoogleDownload.ExpansionFileExists();
		
		if(bExpansionFileExists)
		{
			decompressionBG.Show(true,true);
			LoadExpansionFile();
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void proccedToDownload()
	{
		bExpansionFileExists = GoogleDownload.ExpansionFileExists();
		
		if(bExpansionFileExists)
		{
			decompressionBG.Show(true,true);
			LoadExpansionFile();
		}
		else
			GoogleDownload.DownloadExpansionFile();
	}
	
	public static void LoadExpansionFile()
	{
		path = GoogleDownload.GetExpansionFilePath();
		// The .obb file is renamed to .unity3d and then opened through a file URL.
		newpath = path.Replace(".obb",".unity3d");
		
		System.IO.File.Move(path,newpath);
		download = WWW.LoadFromCacheOrDownload("file://" + newpath, version);
		
		// SHOW PROGRESS DIALOG
		EtceteraAndroid.showProgressDialog("Please wait.","The expansion file is being extracted to disk.");
	}
	
	void Update()
	{
		if(!bExpansionFileExists && !GoogleDownload.IsDone)
		{
			progressBar.Value = (float)GoogleDownload.Progress;
			
			int percentage = (int)(GoogleDownload.Progress * 100);
			
			progressPercentage.Text = percentage.ToString();
		}
		else
		{
			
			// A null download means loading has not started yet. After the download finishes it
			// starts exactly once, and later frames wait on isDone.
			if(download == null)
			{
				// Post Load
				decompressionBG.Show(true,true);
				LoadExpansionFile();
			}
			else if(download.isDone)
			{	
				EtceteraAndroid.hideProgressDialog();
				EtceteraAndroid.showProgressDialog("Expansion complete!","Now loading Hidden Expedition Amazon.");		
		        PlayerPrefs.SetString("obb_path", newpath);
				System.IO.File.Delete(newpath);
				// Screen sleep was blocked in Start for the whole transfer and is restored before
				// the menu loads.
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				Application.LoadLevel("Main_Menu");
			}
		}
	}
	
	void OnApplicationPause( bool pause )
	{
		if(!pause) 
		{
			Debug.Log("We're pausing");
		}
		else
		{
			EtceteraAndroid.hideProgressDialog();
		}
	}
}
