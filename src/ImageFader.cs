using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tracks elapsed time in units of inDuration and sets fadeout once t passes maximum plus half of
/// hold.
/// </summary>
public class ImageFader : MonoBehaviour
{    
    private Image alphaChannel;
    
    public float maximum = 1.0f;  
    public float minimum;
    public float inDuration = 5.0f;     
    public float hold = 5.0f;    
    public float outDuration = 5.0f;  
    public float ColorV = 1.0f;
    
    private bool fadeout;
    private float startTime;
 
    // Use this for initialization
    void Start()
    {
 	    alphaChannel = GetComponent<Image>();
        startTime = Time.time;
    }
 
    // Update is called once per frame
    void Update()
    {
        float t = (Time.time - startTime)/inDuration;
        
        // With the defaults, t reaches 1 + 5/2 = 3.5 after 17.5 seconds, and fadeout stays true
        // from then on.
        if (t >= maximum+hold/2)
        {
            fadeout = true;            
        }
 
        if (!fadeout && t <= maximum+hold/2)
        {
            alphaChannel = GetComponent<Image>();
        }
        else
        {

            // The result is only kept in the local t, so no field or colour changes here.
            t = (t-maximum-hold/2) / (outDuration-maximum-hold/2);
        }
    }
}
