/*
 * Runs a power switch, a timed forward warp that spins four year dials toward EndDate, and a
 * return sequence that resets those dials. OnMouseDown toggles PowerOn. Two seconds after
 * power-on, Update lights the room and makes the Warper's collider a trigger. WarperAction starts
 * a phase by setting WarpMode together with either WarmUpTimer or BackInTimer. Update runs
 * whichever timer is nonzero and zeroes it when finished, and a finished forward warp activates
 * Osci.
 */
using UnityEngine;

[RequireComponent( typeof( AudioSource ) )]
public class WarpTable : MonoBehaviour 
{
	private AudioSource audioData;
	
    public AudioClip      press;
	public AudioClip 	  powerS;
	public AudioClip	  WarpS;
	public AudioClip	  BackSound;
	public AudioClip	  Music;
	public GameObject 	  BackLight;
	public GameObject 	  RoomLight;
	public GameObject     Warper;
	public GameObject     WarpFX;
	public GameObject     BackFX;
	public GameObject     Window;
	public GameObject 	  Future;
	public bool 		  PowerOn;
	private Renderer	  rend;
	private float     	  PowerTimer;
	private float m_FieldOfView = 60;
	public float 	  	  WarmUpTimer;
	public float	      BackInTimer;
	public bool			  WarpMode;
	
	public GameObject	  Osci;
	public System.DateTime StartDate = System.DateTime.Now;
	public System.DateTime EndDate = new System.DateTime(2044, 12, 12);
	public float YearsToGo;
	public int DaysToGo;
	private int LastYear;
	
	public GameObject Year1;
	public GameObject Year2;
	public GameObject Year3;
	public GameObject Year4;
	
	public void Start(){
		audioData = GetComponent<AudioSource>();
		rend = BackLight.GetComponent<Renderer>();
		rend.material.color = new Color(1f,1f,1f, 0f);
		Future.SetActive(false);
		WarpFX.SetActive(false);
		BackFX.SetActive(false);
		Osci.SetActive(false);
		// YearsToGo holds the days, fraction included, from now to EndDate.
		YearsToGo = (float)(EndDate - StartDate).TotalDays;
		LastYear = StartDate.Year;
		// Each dial turns 18 degrees per digit of the start year, ones digit first; for 2025 the
		// turns are 90, 36, 0 and 36 degrees.
		Year1.transform.Rotate(0,(StartDate.Year % 10)*18,0);
		Year2.transform.Rotate(0,(StartDate.Year % 100/10)*18,0);
		Year3.transform.Rotate(0,(StartDate.Year % 1000/100)*18,0);
		Year4.transform.Rotate(0,(StartDate.Year % 10000/1000)*18,0);
	}
	
	 public void OnMouseDown()
    {
		if (!PowerOn) {
			audioData.PlayOneShot(press, 1.0f);
			PowerTimer = Time.time;
			PowerOn = true;
		} else {
			audioData.PlayOneShot(press, 1.0f);
			PowerOn = false;
		}
    }
	
    // Update is called once per frame
    void Update()
    {
		if (WarpMode)
		{
			if (WarmUpTimer > 0)
			{
				// (YearsToGo % 100)/10 lengthens each phase by 0–10 s. With 7045 days it adds 4.5
				// s, so the dials spin from 3 to 11.5 s, music plays until 14.5 s, and then the
				// warp ends.
				if (Time.time-WarmUpTimer > 3 && Time.time-WarmUpTimer <= 7+(YearsToGo%100)/10)
				{
					WarpFX.SetActive(true);
					Future.SetActive(true);
					Camera.main.fieldOfView = m_FieldOfView;				
					// The view is assigned before it changes, so the camera shows last frame's
					// value; the random step jitters it by up to 100 degrees per second in either
					// direction.
					m_FieldOfView -= Time.deltaTime * Random.Range(-100f,100f);
					Window.GetComponent<Renderer>().material.color = new Color(0f,0f,0f, 1f);
					if (!audioData.isPlaying) {
						audioData.PlayOneShot(WarpS, 0.5f);
					}	
					// This is the elapsed fraction of the spin phase times the total days, since
					// the divisor equals the phase length. In the 7045-day example, at 7.25 s the
					// fraction is 4.25/8.5 = 0.5, giving 3522.
					DaysToGo = (int)(YearsToGo * ((Time.time-WarmUpTimer-3)/(4+(YearsToGo%100)/10)));
					// The dials advance at most one year per frame, odometer style: each higher
					// dial moves only when LastYear reaches a multiple of 10, 100 or 1000.
					if (StartDate.AddDays(DaysToGo).Year > LastYear)
					{
						LastYear ++;
						Year1.transform.Rotate(0,18,0);
						if (LastYear % 10 == 0)
						{
							Year2.transform.Rotate(0,18,0);
							if (LastYear % 100 == 0)
							{
								Year3.transform.Rotate(0,18,0);
								if (LastYear % 1000 == 0)
								{
									Year4.transform.Rotate(0,18,0);
								}
							}
						}
					}
 				} 
				else if(Time.time-WarmUpTimer > 7+(YearsToGo%100)/10 && Time.time-WarmUpTimer <= 10+(YearsToGo%100)/10)
				{
					WarpFX.SetActive(true);
					m_FieldOfView = 60;
					Camera.main.fieldOfView = m_FieldOfView;
					WarpFX.transform.position += new Vector3(0,0,-1);
					if (!audioData.isPlaying) {
						audioData.PlayOneShot(Music, 0.5f);
					}		
				}
				else if (Time.time-WarmUpTimer >= 10+(YearsToGo%100)/10)
				{
					// Zeroing WarmUpTimer stops this block, and restoring LastYear makes the next
					// spin count from the start year.
					WarmUpTimer = 0;
					WarpMode = false;
					LastYear = StartDate.Year;
					Osci.SetActive(true);
					WarpFX.transform.position = new Vector3(0,85,15);
					WarpFX.SetActive(false);
					Window.GetComponent<Renderer>().material.color = new Color(1f,1f,1f, 0.5f);
				}
			}
			// This sits inside the WarpMode check, so it runs only while WarpMode is true, which
			// WarperAction sets together with BackInTimer.
			if (BackInTimer > 0)
			{
				if (Time.time-BackInTimer > 1 && Time.time-BackInTimer <= 3)
				{
					Camera.main.fieldOfView = m_FieldOfView;
					Window.GetComponent<Renderer>().material.color = new Color(1f,1f,1f, 1f);
					BackFX.SetActive(true);
					if (!audioData.isPlaying) {
						audioData.PlayOneShot(BackSound, 0.5f);
					}
				}
				else if (Time.time-BackInTimer >= 3)
				{
					BackInTimer = 0;
					BackFX.SetActive(false);
					Future.SetActive(false);
					Window.GetComponent<Renderer>().material.color = new Color(1f,1f,1f, 0.5f);
					Year1.transform.eulerAngles = new Vector3(0,0,0);
					Year2.transform.eulerAngles = new Vector3(0,0,0);
					Year3.transform.eulerAngles = new Vector3(0,0,0);
					Year4.transform.eulerAngles = new Vector3(0,0,0);
					// Each dial is zeroed and then turned to digit × 18 − 81 degrees; a 5 ends at
					// 9 degrees.
					Year1.transform.Rotate(0,(StartDate.Year % 10)*18-81,0);
					Year2.transform.Rotate(0,(StartDate.Year % 100/10)*18-81,0);
					Year3.transform.Rotate(0,(StartDate.Year % 1000/100)*18-81,0);
					Year4.transform.Rotate(0,(StartDate.Year % 10000/1000)*18-81,0);
					WarpMode = false;
					// Clearing Reset lets a forward pull on the lever start a new warp.
					Warper.GetComponent<WarperAction>().Reset = false;
				}			
			}
		}
		if (PowerOn)
		{
			rend = BackLight.GetComponent<Renderer>();
			// This 0.1 s window lights the backlight and plays the power sound; the colour stays
			// because nothing else changes it while the power is on.
			if (Time.time-PowerTimer > 0.5f && Time.time-PowerTimer < 0.6f)
			{
				rend.material.color = new Color(1f,1f,1f, 1f);
				if (!audioData.isPlaying) {
					audioData.PlayOneShot(powerS, 0.5f);
				}
			} 
			if (Time.time-PowerTimer > 2)
			{
				RoomLight.GetComponent<Light>().intensity = 4;
				// WarperAction's drag handler will not move the lever unless its CapsuleCollider
				// is a trigger.
				Warper.GetComponent<CapsuleCollider>().isTrigger = true;
			}
		} else {
			// While the power is off, the light, room and trigger flag are reset every frame.
			rend.material.color = new Color(1f,1f,1f, 0f);
			RoomLight.GetComponent<Light>().intensity = 0;
			Warper.GetComponent<CapsuleCollider>().isTrigger = false;
		}	
    }
}
