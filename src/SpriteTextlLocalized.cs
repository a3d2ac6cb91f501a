/*
 * At start, sets this object's SpriteText to the German or French string when Utils reports that
 * language and the string is not empty, and to English otherwise. Persist keeps the object across
 * scene loads.
 */
using UnityEngine;

public class SpriteTextlLocalized : MonoBehaviour
{
    public string en;
    public string fr;
    public string de;
    public bool Persist = false;
    
    // Use this for initialization
    void Start ()
    {
        if(Utils.IsGerman() && de.Length > 0)
        {
            this.gameObject.GetComponent<SpriteText>().Text = de;
        }
        else if(Utils.IsFrench() && fr.Length > 0)
        {
            this.gameObject.GetComponent<SpriteText>().Text = fr;
        }
        else
        {
                this.gameObject.GetComponent<SpriteText>().Text = en;
        }
        
        if(Persist)
            DontDestroyOnLoad(transform.gameObject);
    }
}
