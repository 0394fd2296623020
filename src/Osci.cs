/*
 * Switches on an on-screen character after a delay and then plays a scripted dialogue, swapping
 * face materials and message text. Update first widens the object from zero width between 2.75 and
 * 3.1 seconds, then plays a chime and sets OnOver. After that, OsTimer becomes a half-second
 * clock. On each tick the face shows the current emotion for a quarter second and then a neutral
 * or blink material, and a counter decides when the next pair is read from Talker[0]. Clicking
 * speeds this up, and FShop is activated once the script ends.
 */
using UnityEngine;
 
[RequireComponent( typeof( AudioSource ) )]
public class Osci : MonoBehaviour
{
    private AudioSource audioData;
	private string Emotion = "Normal";
	private string[][] Talker = new string[10][];
	
	public AudioClip MsgSound;
	public Material Normal;
	public Material Talk;
	public Material TalkSerious;
	public Material LookDown;
	public Material LookDBlink;
	public Material LookUp;
	public Material Wink;
	public Material OnOff;
	public GameObject Msg;
	public GameObject MainFrame;
	public GameObject FShop;
	public float OsTimer;
	private bool TurnOn;
	private bool OnOver;
	private int talkPos;
	private int pauseCount;
	
    // Use this for initialization
    void Start()
    {
		audioData = GetComponent<AudioSource>();
 
		GetComponent<MeshRenderer>().material = OnOff;
		// A zero x scale hides the panel until the opening ramp widens it.
		transform.localScale = new Vector3(0, 0.1f,0.07f);
		// Each script is a run of emotion/text pairs, so the 14 entries in Talker[0] give seven
		// lines; the first line reads the year from MainFrame's WarpTable.
		Talker[0] = new string[] {
		"Talk", "Welcome to the year \n"+MainFrame.GetComponent<WarpTable>().EndDate.Year.ToString(),
		"Talk", "My name is \n OSCILLO.",
		"LookDown", "... ... ...",
		"TalkSerious", "Looks like \n your device \n couldn't handle \n the warpforce.",
		"Talk", "Good thing \n that we are \n in the future.",
		"Talk", "You can get \n the new parts \n from the \n FUTURESHOP.",
		"Wink", "Let me show you."
		};
		Talker[1] = new string[]{
		"Talk", "My name is \n OSCILLO.",
		"LookDown", "... ... ...",
		"TalkSerious", "Looks like \n your handle \n is broken.",
		"Talk", "Good thing \n that we are \n in the future.",
		"Talk", "You can get \n the new parts \n from the futureshop.",
		"Wink", "Let me show you."
		};
    }

    public void OnMouseDown()
    {
		if (isActiveAndEnabled && TurnOn && OnOver)
		{
			// With the counter at 10, the next tick pushes it past 10 and shows the next line at
			// once.
			pauseCount = 10;
		}
    }
 
    // Update is called once per frame
    void Update()
    {
        if (isActiveAndEnabled && !TurnOn)
        {
			OsTimer = Time.time;
			TurnOn = true;
		}
		if (Time.time-OsTimer <= 3.1f && Time.time-OsTimer > 2.75f && !OnOver) {
			// The width ramps linearly: 0 at 2.75 s and 0.28 × 0.35 = 0.098 at 3.1 s.
			transform.localScale = new Vector3(0.28f*(Time.time-OsTimer-2.75f), 0.1f,0.07f);
		} else if (Time.time-OsTimer >= 3.1f && !OnOver) {
			audioData.pitch = 1.0f;
            audioData.PlayOneShot(MsgSound, 1.0f);	
			OnOver = true;
		}
		if (OnOver)
		{
			if (Time.time-OsTimer <= 0.25f) {
				switch (Emotion) {
					case "Normal":
					GetComponent<MeshRenderer>().material = Normal;
					break;
					case "Talk":
					GetComponent<MeshRenderer>().material = Talk;
					break;
					case "TalkSerious":
					GetComponent<MeshRenderer>().material = TalkSerious;
					break;
					case "LookDown":
					GetComponent<MeshRenderer>().material = LookDown;
					break;
					case "LookUp":
					GetComponent<MeshRenderer>().material = LookUp;
					break;
					case "Wink":
					GetComponent<MeshRenderer>().material = Wink;
					break;
				}
			} else {
				if (Emotion == "LookDown")
				{
					GetComponent<MeshRenderer>().material = LookDBlink;
				} else {
					GetComponent<MeshRenderer>().material = Normal;
				}
				// The counter rises once per half-second tick, so without clicks a new line
				// appears about every eleven ticks, roughly 5.5 seconds.
				if (Time.time-OsTimer >= 0.5f && talkPos < Talker[0].GetLength(0)) {
					pauseCount++;
					if (pauseCount > 10) {
						Emotion = Talker[0][talkPos];
						talkPos++;					
					
						Msg.GetComponent<TextMesh>().text = Talker[0][talkPos];
						talkPos++;
						pauseCount = 0;
						// The chime's pitch follows the new emotion, and Talk adds a random
						// 0.9–1.1 variation.
						switch (Emotion) {
							case "Normal":
							audioData.pitch = 1.0f;
							break;
							case "Talk":
							audioData.pitch = Random.Range(0.9f,1.1f);
							break;
							case "TalkSerious":
							audioData.pitch = 0.8f;
							break;
							case "LookDown":
							audioData.pitch = 0.5f;
							break;
							case "LookUp":
							audioData.pitch = 0.6f;
							break;
							case "Wink":
							audioData.pitch = 1.2f;
							break;
						}
						audioData.PlayOneShot(MsgSound, 1.0f);			
					}
					OsTimer = Time.time;
				} else if (talkPos >= Talker[0].GetLength(0)) {
					// Reached once every pair has been read; after that it runs again every frame.
					FShop.SetActive(true);
				}
			}
		}
    }
}
