using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades its Image in from minimum to maximum alpha over inDuration, holds it, and fades it out
/// again once t passes maximum plus half of hold.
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
            alphaChannel.color = new Color(ColorV, ColorV, ColorV, Mathf.Lerp(minimum, maximum, t));
        }
        else
        {

            t = (t-maximum-hold/2) / (outDuration-maximum-hold/2);
            alphaChannel.color = new Color(ColorV, ColorV, ColorV, Mathf.Lerp(maximum, minimum, t));
        }
    }
}
