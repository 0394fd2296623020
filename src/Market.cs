using UnityEngine;
 
[RequireComponent( typeof( AudioSource ) )]
public class Market : MonoBehaviour
{
	public GameObject OpenMarket;
	
    // Use this for initialization
    void Start()
    {	
		
    }

    /// <summary>
    /// Needs a collider on this object, because OnMouseDown only fires for clicks on colliders.
    /// </summary>
    public void OnMouseDown()
    {
		OpenMarket.SetActive(true);
    }
	
    // Update is called once per frame
    void Update()
    {
		
    }
}
