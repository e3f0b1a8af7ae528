/*
 * Drives a scripted tutorial as a step machine in AtStep. Trigger boxes call ReachedStep, which
 * saves the player's speed in SpeedWas, sets it to zero and shows that step's page. Update then
 * waits for the step's tap, swipe or tilt, restores the speed and performs the move. Steps 2 and 4
 * start 0.2 seconds after a jump or trick and also freeze the Rigidbody. FinishIt marks the
 * tutorial done, saves and loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialScript : MonoBehaviour
{
	public GameObject[] TutorialPages = new GameObject[7];
	public Transform Spawnspot;
	public PlayerScript playerScript;

	public int AtStep;

	float SpeedWas;
	Vector3 VelWas;

	Vector3 MousePosStart;

	float HorInp;
	float PrevHorInp;

	GameObject DuringGameplay;

	void Start ()
	{
		// Activates the spawn point's root and locks the player at zero speed, then hides the
		// in-game UI object.
		Spawnspot.root.gameObject.SetActive(true);

		playerScript.LockForTutorial = true;
		playerScript.CurrentSpeed = 0.0f;
		TutorialPages[0].SetActive(true);

		playerScript.transform.position = Spawnspot.position;


		DuringGameplay = transform.root.Find("DuringGameplay").gameObject;
		if (DuringGameplay)
		{
			DuringGameplay.SetActive(false);
		}

	}


	void Update ()
	{
		
		if (AtStep == 0)
		{
			// Step 0: each tap on the left half adds speed through TutGainSpeed.
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.x < Screen.width * 0.5f)
				{
					playerScript.TutGainSpeed();
				}
			}
		}

		if (AtStep == 1)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// Step 1: a tap on the right half restores speed and jumps, and the coroutine
				// moves to step 2 once the jump is under way.
				if (Input.mousePosition.x > Screen.width * 0.5f)
				{
					playerScript.CurrentSpeed = SpeedWas;
					playerScript.TutJump();
					TutorialPages[1].SetActive(false);
					StartCoroutine(WaitForJump());
				}
			}
		}

		if (AtStep == 2)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.x < Screen.width * 0.5f)
				{
					// A swipe must begin on the left half. A zero MousePosStart means no swipe has
					// started, and it is cleared whenever the button is not held.
					MousePosStart = Input.mousePosition;
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (MousePosStart == Vector3.zero)
				{
					return;
				}

				Vector3 Dif = MousePosStart - Input.mousePosition;

				// Swipes shorter than 8% of screen width are ignored, for example anything under
				// 86.4 pixels on a screen 1080 wide.
				if (Dif.magnitude > (Screen.width * 0.08f))
				{
					int TrickNum;


					TrickNum = playerScript.GetTrickFromDiff(Dif, MousePosStart);

					// The trick from GetTrickFromDiff is offset by 8 here, while step 3 uses it
					// unchanged.
					TrickNum += 8;

					playerScript.DoTrick(TrickNum);
					StartCoroutine(ResetTrick());

					playerScript.CurrentSpeed = SpeedWas;
					playerScript.GetComponent<Rigidbody>().isKinematic = false;
					playerScript.GetComponent<Rigidbody>().velocity = VelWas;

					TutorialPages[2].SetActive(false);
					

				}

			}

			if (!Input.GetMouseButton(0))
			{
				MousePosStart = Vector3.zero;
			}
		}

		if (AtStep == 3)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.x > Screen.width * 0.5f)
				{
					MousePosStart = Input.mousePosition;
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (MousePosStart == Vector3.zero)
				{
					return;
				}

				Vector3 Dif = MousePosStart - Input.mousePosition;

				if (Dif.magnitude > (Screen.width * 0.08f))
				{
					int TrickNum = 0;


					TrickNum = playerScript.GetTrickFromDiff(Dif, MousePosStart);

					playerScript.TutJump();
					playerScript.DoTrick(TrickNum);
					StartCoroutine(ResetTrick());

					playerScript.CurrentSpeed = SpeedWas;

					TutorialPages[3].SetActive(false);
					StartCoroutine(WaitForTrick());
				}
			}

			if (!Input.GetMouseButton(0))
			{
				MousePosStart = Vector3.zero;
			}




		}



		if (AtStep == 4)
		{
			if (Input.GetMouseButtonDown(0))
			{

				// Step 4: a tap on the left half unfreezes the player with the saved velocity and
				// calls TutRotate.
				if (Input.mousePosition.x < Screen.width * 0.5f)
				{
					playerScript.CurrentSpeed = SpeedWas;
					playerScript.GetComponent<Rigidbody>().isKinematic = false;
					playerScript.GetComponent<Rigidbody>().velocity = VelWas;
					playerScript.TutRotate();

					TutorialPages[4].SetActive(false);
				}
			}
		}

		if (AtStep == 5)
		{
			GetHorInp();
			// Step 5: input beyond ±0.4 picks manual 1 for left and 2 for right. This repeats
			// every frame until box 7 moves the step on.
			if (HorInp > 0.4f || HorInp < -0.4f)
			{
				TutorialPages[5].SetActive(false);
				
				playerScript.CurrentSpeed = SpeedWas;
				

				if (HorInp < 0.0f)
				{
					playerScript.PressedManual(1);
				}
				else
				{
					playerScript.PressedManual(2);
				}
			}
		}


		if (AtStep == 6)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.x > Screen.width * 0.5f)
				{
					playerScript.CurrentSpeed = SpeedWas;
					playerScript.TutJump();
					TutorialPages[6].SetActive(false);
				}
			}
		}

	}

	IEnumerator ResetTrick()
	{
		yield return new WaitForSeconds(0.2f);
		playerScript.DoTrick(0);
	}

	public void ReachedStep(int i)
	{
		// Box values 1, 4, 6, 7 and 8 enter steps 1, 3, 5, 6 and 7; any other value does nothing.
		if (i == 1)
		{
			ReachedStep1();
		}
		if (i == 4)
		{
			ReachedStep4();
		}
		if (i == 6)
		{
			ReachedStep6();
		}
		if (i == 7)
		{
			ReachedStep7();
		}
		if (i == 8)
		{
			AtStep = 7;
			TutorialPages[7].SetActive(true);

			playerScript.CurrentSpeed = 0.0f;
		}
	}

	public void FinishIt()
	{
		// CompletedRuns only moves from 0 to 1 here, so repeating the tutorial adds no runs.
		SaveScript.Singleton.ShowTutorial = false;
		if (SaveScript.Singleton.SaveData.CompletedRuns == 0)
		{
			SaveScript.Singleton.SaveData.CompletedRuns++;
		}
		SaveScript.Singleton.SaveFromSaveData();

		SceneManager.LoadScene(1);
	}

	public void ReachedStep7()
	{
		playerScript.TutStopManual();
		AtStep = 6;
		SpeedWas = playerScript.CurrentSpeed;
		playerScript.CurrentSpeed = 0.0f;
		TutorialPages[6].SetActive(true);

	}

	public void ReachedStep6()
	{
		AtStep = 5;
		playerScript.Model.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		playerScript.Model.GetComponent<Animator>().SetBool("Switch", false);

		SpeedWas = playerScript.CurrentSpeed;
		playerScript.CurrentSpeed = 0.0f;

		TutorialPages[5].SetActive(true);
	}

	public void ReachedStep4()
	{
		AtStep = 3;


		SpeedWas = playerScript.CurrentSpeed;
		playerScript.CurrentSpeed = 0.0f;

		TutorialPages[3].SetActive(true);
	}



	public void ReachedStep1()
	{
		SpeedWas = playerScript.CurrentSpeed;
		// The saved speed is clamped to 4..6, so a player arriving at 2.5 resumes at 4 and one
		// arriving at 7 resumes at 6.
		if (SpeedWas < 4.0f)
		{
			SpeedWas = 4.0f;
		}
		if (SpeedWas > 6.0f)
		{
			SpeedWas = 6.0f;
		}

		playerScript.CurrentSpeed = 0.0f;

		AtStep = 1;
		TutorialPages[0].SetActive(false);
		TutorialPages[1].SetActive(true);
	}

	IEnumerator WaitForJump()
	{
		yield return new WaitForSeconds(0.2f);
		AtStep = 2;
		TutorialPages[2].SetActive(true);
		// Velocity is stored before the Rigidbody becomes kinematic, so step 2 can restore the
		// motion exactly.
		VelWas = playerScript.GetComponent<Rigidbody>().velocity;
		SpeedWas = playerScript.CurrentSpeed;
		playerScript.CurrentSpeed = 0.0f;
		playerScript.GetComponent<Rigidbody>().isKinematic = true;
	}


	IEnumerator WaitForTrick()
	{
		yield return new WaitForSeconds(0.2f);
		AtStep = 4;
		TutorialPages[4].SetActive(true);
		VelWas = playerScript.GetComponent<Rigidbody>().velocity;
		SpeedWas = playerScript.CurrentSpeed;
		playerScript.CurrentSpeed = 0.0f;
		playerScript.GetComponent<Rigidbody>().isKinematic = true;
	}


	void GetHorInp()
	{
		if (playerScript.OnPC)
		{
			// Maps pointer x to 2x/width - 1, which is -1 at the left edge, 0 at the centre and 1
			// at the right; x at 70% of the width gives 0.4.
			HorInp = (100.0f / Screen.width) * Input.mousePosition.x * 0.02f - 1.0f;
		}
		else
		{

			HorInp = Input.acceleration.x;
			// Doubles and clamps the tilt, then smooths it as 15% new and 85% previous, so a
			// sudden full tilt from rest reads 0.15 on the first frame.
			HorInp = Mathf.Clamp(HorInp * 2.0f, -1.0f, 1.0f);

			HorInp = (HorInp * 0.15f) + (PrevHorInp * 0.85f);
			PrevHorInp = HorInp;

		}

		float HorMult = HorInp * 40.0f;
		if (HorMult < 0.0f)
		{
			HorMult *= 0.5f;
		}

	}


}
