/*
 * Deactivates the assigned MarketScreen object whenever Exitus is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopExit : MonoBehaviour 
{
	public GameObject MarketScreen;
	
	public void Exitus () {
		MarketScreen.SetActive(false);
	}
}
