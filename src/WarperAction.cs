/*
 * Turns drags on a lever into commands for MainFrame's WarpTable. Update reads the quaternion x of
 * Warper's rotation. Above 0 it snaps back 3 degrees and starts a forward warp unless Reset is
 * set. Below -0.65 it snaps back and, once FirstTime is 2, starts the return. FirstTime goes from
 * 0 to 1 after the first warp, which blocks dragging, and Resetter sets it to 2.
 */
using UnityEngine;
 
[RequireComponent( typeof( AudioSource ) )]
public class WarperAction : MonoBehaviour
{
	private AudioSource audioData;
	
    public AudioClip dragSound;
    public AudioClip activSound;
    public AudioClip sparkS;
    public GameObject Warper;
	public GameObject MainFrame;
	public GameObject Sparker;
	public int FirstTime;
	public float RotationSpeed = 5f;
	private float OldPosition;
	public bool Reset;
	
    public void Start(){
		Sparker.SetActive(false);
		OldPosition = Warper.GetComponent<Transform>().rotation.x;
        audioData = GetComponent<AudioSource>();
    }

    private void OnMouseDrag(){   
     	// Dragging needs the trigger set by WarpTable's power-up and no warp in progress.
     	if (GetComponent<CapsuleCollider>().isTrigger && !MainFrame.GetComponent<WarpTable>().WarpMode && FirstTime != 1)
     	{
			var rotation = Warper.GetComponent<Transform>().rotation.x;
			if (rotation >= -0.65 && rotation <= 0)
			{
				Warper.transform.Rotate(Input.GetAxis("Mouse Y")*RotationSpeed, 0, 0);	
			}
		}
    }
	
	public void Resetter() 
	{
		// Reset stops pushes above 0 from starting a forward warp until WarpTable clears it after
		// the return.
		Reset = true;
		MainFrame.GetComponent<WarpTable>().WarpMode = false;
		Warper.transform.Rotate(-3f, 0, 0);
		FirstTime = 2;
	}

    void Update(){
		var rotation = Warper.GetComponent<Transform>().rotation.x;
		if (rotation < -0.65)
		{
			Warper.transform.Rotate(3f, 0, 0);
			if (FirstTime == 2) {
				MainFrame.GetComponent<WarpTable>().WarpMode = true;
				MainFrame.GetComponent<WarpTable>().BackInTimer = Time.time;
				audioData.PlayOneShot(activSound, 1.0f);
			}
		} else if (rotation > 0)
		{
			Warper.transform.Rotate(-3f, 0, 0);
			audioData.PlayOneShot(activSound, 1.0f);
			if (!Reset)
			{
				if (FirstTime == 0) {
					FirstTime = 1;
					audioData.PlayOneShot(sparkS, 1.0f);
					Sparker.SetActive(true);
				}
				MainFrame.GetComponent<WarpTable>().WarpMode = true;
				MainFrame.GetComponent<WarpTable>().WarmUpTimer = Time.time;
			}
		} else {
			if (Mathf.Abs(rotation - OldPosition) > 0.02f) {
				// The pitch tracks the lever: quaternion x from -0.65 to 0 gives a pitch of 0.35
				// to 1.
				audioData.pitch = 1f + rotation;
				audioData.PlayOneShot(dragSound, 1.0f);
				OldPosition = rotation;
			}
		}
    }
}
