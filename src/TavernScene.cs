/*
 * Drives idle life in a tavern scene with three animated characters. Every one to two seconds at
 * first, and five to eight seconds after each event, Update starts one random ambient coroutine,
 * but only when no event is running and no character is busy. Each coroutine sets its character's
 * busy flag for the length of its animation and then calls EventFinished to schedule the next one.
 * Clicks and touches raycast into the scene and send OnInteract to whatever they hit. The click
 * reactions follow the same busy rules but do not schedule events.
 */
using UnityEngine;
using System.Collections;

public class TavernScene : MonoBehaviour
{
	public Animation m_captBiggs;
	public Animation m_bloodyMary;
	public Animation m_spork;
	public Camera m_camera; 	
	
	private float m_nextEventTime;
	private bool m_isInEvent = false;
	private bool m_biggsBusy;
	private bool m_maryBusy;
	private bool m_sporkBusy;
	
	public GameObject DrinkBone;
	public GameObject DrinkFx;
	
	void Awake()
	{
		m_nextEventTime = Time.time + Random.Range(1.0f, 2.0f);
		
		//biggs Animations
		m_captBiggs.animation["CapBiigs_Idle"].layer = 1;
		m_captBiggs.animation["CaptBiggs_IdleDrink"].layer = 2;
		m_captBiggs.animation["CaptBiggs_STrokeBeard"].layer = 2;
		m_captBiggs.animation["CaptBiggs_Laugh"].layer = 3;
		m_captBiggs.animation["CaptBiggs_Talk"].layer = 3;
		
		//spork animation layers
		m_spork.animation["Spork_idle"].layer = 1;
		m_spork.animation["Spork_Burp"].layer = 2;
		m_spork.animation["Spork_ScratchNose"].layer = 2;
		m_spork.animation["Spork_talking"].layer = 3;
		m_spork.animation["Spork_ScratchButt"].layer = 3;

		//mary animations		
		m_bloodyMary.animation["idle"].layer = 1;
		m_bloodyMary.animation["idleNails"].layer = 2;
		m_bloodyMary.animation["wipeBar"].layer = 2;
		m_bloodyMary.animation["reactBurp"].layer = 2;
		m_bloodyMary.animation["idleDisgusted"].layer = 3;
		m_bloodyMary.animation["idleNoYouDidnt"].layer = 3;
		m_bloodyMary.animation["talking"].layer = 3;
	}
	
	void Update()
	{
		UpdateInput();
		// All busy flags must be clear, so a reaction still playing from a click delays the next
		// ambient event.
		if (m_nextEventTime < Time.time && !m_isInEvent && !m_biggsBusy && !m_maryBusy && !m_sporkBusy)
		{
			m_isInEvent = true;
			// The integer overload excludes the upper bound, so this picks 0 to 5, one case per
			// ambient coroutine.
			switch (Random.Range(0,6))
			{
			case 0:
				StartCoroutine("CaptBigsDrink");
				break;
			case 1:
				StartCoroutine("CaptBigsBeard");
				break;
			case 2:
				StartCoroutine("SporkBurp");
				break;
			case 3:
				StartCoroutine("SporkScratchNose");
				break;
			case 4:
				StartCoroutine("MaryIdleNails");
				break;
			case 5:
				StartCoroutine("MaryWipeBar");
				break;
			default:
				EventFinished();
				break;
			}
		}
		
	}
	
	void UpdateInput()
	{
		
		// Only the first touch's Began phase counts, so a held or moving finger sends OnInteract
		// once.
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				Vector3 temp = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0);
				Ray cameraRay = m_camera.ScreenPointToRay(temp);
				RaycastHit hit = new RaycastHit();
				if(Physics.Raycast(cameraRay, out hit))
				{
					// With default SendMessage options, a hit object that lacks OnInteract logs an
					// error.
					hit.collider.gameObject.SendMessage("OnInteract");
				}
			}
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			Ray cameraRay = m_camera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(cameraRay, out hit))
			{
				hit.collider.gameObject.SendMessage("OnInteract");
			}
		}
	}
	
	/// <summary>
	/// Clears the event lock and sets the next event 5 to 8 seconds out; every ambient coroutine
	/// calls it even when its character was busy, so a skipped event still reschedules.
	/// </summary>
	void EventFinished()
	{
		m_isInEvent = false;
		m_nextEventTime = Time.time + Random.Range(5.0f, 8.0f);
	}
	
	
	/// <summary>
	/// Unlike the ambient coroutines, the laugh does not call EventFinished, so it never touches
	/// the event timer.
	/// </summary>
	void OnBigsClicked()
	{
		if (!m_biggsBusy)
			StartCoroutine("CaptBigsLaugh");
	}
	
	void OnMaryClicked()
	{
		if (!m_maryBusy)
			StartCoroutine("MaryNoYouDidnt");
	}
	
	void OnSporkClicked()
	{
		if (!m_sporkBusy)
			StartCoroutine("SporkButtScratch");
	}
	
	IEnumerator CaptBigsDrink()
	{
		if (!m_biggsBusy)
		{
			m_biggsBusy = true;
			m_captBiggs.CrossFade("CaptBiggs_IdleDrink");
			if (DrinkFx != null)
			{
				// If the clip is 5 s long, the drink effect spawns at 2 s, sits on DrinkBone at a
				// fixed local offset, and is destroyed at 5 s.
				float length = m_captBiggs.animation["CaptBiggs_IdleDrink"].length;
				float timeLiquid = 2.0f;
				yield return new WaitForSeconds(timeLiquid);
				GameObject newObj = Instantiate(DrinkFx, DrinkBone.transform.position, DrinkBone.transform.rotation) as GameObject;
				newObj.transform.parent = DrinkBone.transform;
				newObj.transform.localPosition = new Vector3(-20.5f, 10.0f, 7.0f);
				yield return new WaitForSeconds(length - timeLiquid);
				Destroy(newObj);
			}
			else 
				yield return new WaitForSeconds(m_captBiggs.animation["CaptBiggs_IdleDrink"].length);	//don't do our cool effect
			m_biggsBusy = false; ;
		}
		EventFinished();
	}
	
	IEnumerator CaptBigsBeard()
	{

		if (!m_biggsBusy)
		{
			m_biggsBusy = true;
			m_captBiggs.CrossFade("CaptBiggs_STrokeBeard");
			yield return new WaitForSeconds(m_captBiggs.animation["CaptBiggs_STrokeBeard"].length);
			m_biggsBusy = false; ;
		}
		EventFinished();
	}
	
	IEnumerator CaptBigsLaugh()
	{
		if (!m_biggsBusy)
		{
			m_biggsBusy = true;
			m_captBiggs.CrossFade("CaptBiggs_Laugh");
			yield return new WaitForSeconds(m_captBiggs.animation["CaptBiggs_Laugh"].length);
			m_biggsBusy = false; ;
		}
	}
	
	IEnumerator SporkBurp()
	{
		if (!m_sporkBusy)
		{
			m_sporkBusy = true;
			m_spork.CrossFade("Spork_Burp");
			float totalTime = m_spork.animation["Spork_Burp"].length;
			float maryDelayTime = 2.5f;
			// Mary reacts 2.5 s into the burp. Spork then stays busy for 2.5 s plus the full burp
			// length, not just the burp length.
			yield return new WaitForSeconds(maryDelayTime);
			if (!m_maryBusy)
			{
				m_maryBusy = true;
				m_bloodyMary.CrossFade("reactBurp");
				yield return new WaitForSeconds(totalTime);
				m_maryBusy = false;
			}
			else
				yield return new WaitForSeconds(totalTime);
			m_sporkBusy = false; ;
		}
		EventFinished();
	}
	
	IEnumerator SporkButtScratch()
	{
		if (!m_sporkBusy)
		{
			m_sporkBusy = true;
			m_spork.CrossFade("Spork_ScratchButt");
			float totalTime = m_spork.animation["Spork_ScratchButt"].length;
			float maryDelayTime = 2.0f;
			yield return new WaitForSeconds(maryDelayTime);
			if (!m_maryBusy)
			{
				m_maryBusy = true;
				m_bloodyMary.CrossFade("idleDisgusted");
				// Subtracting the delay makes the whole scratch last exactly the clip length; with
				// a 4 s clip that is 2 s before and 2 s after Mary reacts.
				yield return new WaitForSeconds(totalTime - maryDelayTime);
				m_maryBusy = false;
			}
			else
				yield return new WaitForSeconds(totalTime - maryDelayTime);
			m_sporkBusy = false; 
		}
		EventFinished();
	}
	
	IEnumerator SporkScratchNose()
	{
		if (!m_sporkBusy)
		{
			m_sporkBusy = true;
			m_spork.CrossFade("Spork_ScratchNose");
			yield return new WaitForSeconds(m_spork.animation["Spork_ScratchNose"].length);
			m_sporkBusy = false; ;
		}
		EventFinished();
	}
	IEnumerator MaryIdleNails()
	{
		if (!m_maryBusy)
		{
			m_maryBusy = true;
			m_bloodyMary.CrossFade("idleNails");
			yield return new WaitForSeconds(m_bloodyMary.animation["idleNails"].length);
			m_maryBusy = false;
		}
		EventFinished();
	}
	
	IEnumerator MaryWipeBar()
	{
		if (!m_maryBusy)
		{
			m_maryBusy = true;
			m_bloodyMary.CrossFade("wipeBar");
			yield return new WaitForSeconds(m_bloodyMary.animation["wipeBar"].length);
			m_maryBusy = false;
		}
		EventFinished();
	}
	
	/// <summary>
	/// Like CaptBigsLaugh, this click reaction does not call EventFinished.
	/// </summary>
	IEnumerator MaryNoYouDidnt()
	{
		if (!m_maryBusy)
		{
			m_maryBusy = true;
			m_bloodyMary.CrossFade("idleNoYouDidnt");
			yield return new WaitForSeconds(m_bloodyMary.animation["idleNoYouDidnt"].length);
			m_maryBusy = false;
		}
	}	
}
