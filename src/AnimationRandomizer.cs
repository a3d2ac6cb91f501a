using UnityEngine;

/// <summary>
/// Plays a weighted random animation index each time the sprite goes idle.
/// </summary>
public class AnimationRandomizer : MonoBehaviour {

    public int[] AnimationWeight;
    PackedSprite CurrentObject;
    /// <summary>
    /// The starting value of -1 is added to the sum of the weights.
    /// </summary>
    public int RandomRange = -1;
    
	// Use this for initialization
	void Start ()
    {
        for(int i = 0;i < AnimationWeight.Length;i++)
            RandomRange += AnimationWeight[i];
        
        CurrentObject = this.gameObject.GetComponent<PackedSprite>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(!CurrentObject.IsAnimating())
        {
            // The int form of Random.Range excludes its maximum. With weights {1,3}, RandomRange
            // is 3 and n falls in 0..3, so index 1 comes from n == 1, 2 or 3.
            int n = Random.Range(0,RandomRange+1);
            int weightVal = 0;
            for(int i = 0;i < AnimationWeight.Length;i++)
            {
                // Walks the cumulative weights and picks the first index whose running total is
                // above n.
                if(n < (weightVal + AnimationWeight[i]))
                {
                    CurrentObject.PlayAnim(i);
                    break;
                }
                    
                weightVal += AnimationWeight[i];
            }
        }
	}
}
