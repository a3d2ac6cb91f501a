/*
 * Keeps a lazily found singleton that holds the current player's name and GUID, which Start reads
 * from PlayerPrefs; before Start runs, both properties return null.
 */
using UnityEngine;

public class PlayerMgr : MonoBehaviour
{
    private static PlayerMgr s_Instance = null;

    public static PlayerMgr instance
    {
        get
        {
            if (s_Instance == null)
            {
                // The leading slash limits the search to a root-level object; if none exists, null
                // is returned and the search runs again on the next access.
                GameObject res = GameObject.Find("/PlayerMgr");
                if (res != null)
                {
                    s_Instance = res.GetComponent<PlayerMgr>();
                }
            }
            return s_Instance;
        }
    }

    private string m_curPlayerName = null;
	public string CurPlayerName { get { return m_curPlayerName; } }

    private string m_curPlayerGUID = null;
    public string CurPlayerGUID	{ get { return m_curPlayerGUID; } }

	#region init and destroy
	void Start()
	{
        m_curPlayerName = PlayerPrefs.GetString("CurPlayerName");
        m_curPlayerGUID = PlayerPrefs.GetString("CurPlayerGuid");
    }
	#endregion
}
