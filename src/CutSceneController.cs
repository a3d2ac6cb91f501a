/*
 * Plays the Scenes in order as a cut-scene sequence and then hands off to level loading. Start
 * fills each CutScene's texts from a CSV, using the German or French copy when the language calls
 * for it. Update shows the current scene, hides it when it reports finished and moves on. After
 * the last scene, or once skip is set, it shows the load screen and stops. fadeInCompletion, named
 * as a FadeScreen callback, then chooses the next scene to load.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CutSceneController : MonoBehaviour 
{
	bool	bDone = false;
	
	public bool skip;
	
	public GameObject buttonController;
	public GameObject loadScreen;
	
	public int Index = 0;
	public string nextLevelLoad;
	public string packageDownloader;
	public TextAsset CutSceneFile;
	public SpriteTextlLocalized LoaderText;
	
	public bool skipDownload;
	
	public GameObject[] Scenes;
	
	// Use this for initialization
	void Start () 
	{
		ReadCutSceneCSV();

		GameObject loaderStringGO = GameObject.Find("Strings_Loader");
		
		if(loaderStringGO != null)
		{
			LoaderText = loaderStringGO.GetComponent<SpriteTextlLocalized>();
		}
	}
	
	/// <summary>
	/// For German or French this returns whatever Resources.Load gives for the prefixed name; there
	/// is no fallback to CutSceneFile in those cases.
	/// </summary>
	TextAsset getLanguage()
	{
		TextAsset result= null;
		if(Utils.IsGerman())
		{
			string deFileName = "de_" + CutSceneFile.name;
			result = (TextAsset)Resources.Load(deFileName, typeof(TextAsset));
		}
		else if ( Utils.IsFrench())
		{
			string frFileName = "fr_" + CutSceneFile.name;
			result = (TextAsset)Resources.Load(frFileName, typeof(TextAsset));
		}
		else
		{
			result = CutSceneFile;
		}
		return result;
	}
	
	/// <summary>
	/// Row 0 is a header. Data row r fills Scenes[r-1], so there must be a scene for every data
	/// row. Cells are counted up to the first empty one; after cell 0 they come in text/duration
	/// pairs. Example: "s1,Hello,2,World,3" counts 5 cells, giving (5-1)/2 = 2 texts: "Hello" for 2
	/// s and "World" for 3 s.
	/// </summary>
	void ReadCutSceneCSV()
	{
		StringReader csvReader = new StringReader(getLanguage().text);
		
		int rowCounter = 0;
		string line = string.Empty;
		while ((line = csvReader.ReadLine()) != null) 
		{
			ArrayList lineArray = CSVParser.ParseLine(line);

			if(rowCounter > 0 && lineArray.Count >= 3)
			{
				//find the first string that is null
				
				int count = 0;
				foreach(string l in lineArray)
				{
					if(l== null || l.Length == 0)
					{
						break;
					}
					count ++;
				}
				//word1, duration1, word2, duration 2
				int textCount = (count - 1 )/2;
				// Only rows with at least three cells reach here.
				CutScene cut = Scenes[rowCounter-1].GetComponent<CutScene>();
				cut.theText = new DisplayText[textCount];
				for(int i = 0; i < textCount; i ++)
				{
					int wordindex  = 1 + i * 2;
					int durationIndex = wordindex + 1;
					cut.theText[i] = new DisplayText();
					cut.theText[i].theText = (string)lineArray[wordindex];
					string seconds = (string)lineArray[durationIndex];
					cut.theText[i].duration = (float)System.Convert.ToDouble(seconds);
				}
			

			}
			rowCounter++;
		}		
	}

	void Next()
	{
		if(Index >= 0 && Index < Scenes.Length)
		{
			Scenes[Index].GetComponent<CutScene>().Next();
		}
	}
	
	void Skip()
	{
		skip = true;
	}


	void Awake() 
	{
		EtceteraAndroid.hideProgressDialog();
		buttonController.GetComponent<ShowHide>().Show(true, true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool bTouch = false;
		if(!bTouch)
		{

			if(!bDone)
			{
				// Each pass does one step: it shows a hidden scene, or it hides a finished one and
				// moves to the next.
				if(Index < Scenes.Length && !skip)
				{
					if(!Scenes[Index].GetComponent<ShowHide>().Visible)
					{
						Scenes[Index].GetComponent<CutScene>().Show();
					}
					else
					{
						if(Scenes[Index].GetComponent<CutScene>().IsFinished())
						{
							Scenes[Index].GetComponent<CutScene>().Hide();
							Index ++;
							HeadsUpText.instance.ClearText();
						}
					}
				}
				else
				{
					loadScreen.GetComponent<ShowHide>().Show(true, true);
					buttonController.GetComponent<ShowHide>().Hide(true, true);
					bDone = true;
				}
			}
		}
	}
	
	//Callback from FadeScreen
	public void fadeInCompletion()
	{
		
		// Because && binds tighter than ||, skipDownload is checked only for "loaderKindle"; in
		// "loader" the cache check always runs. A cached package at the saved path loads
		// nextLevelLoad; otherwise the packageDownloader scene is loaded.
		if(Application.loadedLevelName =="loader" || Application.loadedLevelName == "loaderKindle" && !skipDownload)
		{
			string path = PlayerPrefs.GetString("obb_path");
			if(Caching.IsVersionCached("file://"+path,5))
			{
				WWW www = WWW.LoadFromCacheOrDownload("file://"+path, 5);
				EtceteraAndroid.showProgressDialog("Loading","Loading Level...");
				Application.LoadLevel(nextLevelLoad);
			}
			else
			{
				Application.LoadLevel(packageDownloader);
			}
		}
		else
		{
			EtceteraAndroid.showProgressDialog("Loading","Loading Level...");
			Application.LoadLevel(nextLevelLoad);	
		}
	}
}
