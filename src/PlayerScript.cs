using UnityEngine;
using System.Collections;

/// <summary>
/// Expects a Rigidbody on the same GameObject, an Animator on Model, a scene object named
/// MapToMenuPfb, and SaveScript.Singleton already holding save data when Start runs.
/// </summary>
public class PlayerScript : MonoBehaviour
    {
    /// <summary>
    /// Drive and slide volumes are recomputed from CurrentSpeed/MaxSpeed every frame; jump, land
    /// and slide sounds start only when SoundEffects is 1.
    /// </summary>
    public AudioSource JumpSound, LandSound, SlideSound, DriveSound;
    /// <summary>
    /// Mask used by every grounding, riding, alignment and obstacle raycast; the landing Linecast
    /// in CalculateLanding does not pass it.
    /// </summary>
    public LayerMask GroundLayer; 
    /// <summary>
    /// GroundedLastFrame starts true, matching Grounded, so a rider that starts on the ground
    /// triggers no landing on the first frame.
    /// </summary>
    private bool IsCalculatingLanding, GroundedLastFrame = true; 
    public bool Grounded = true;
    public GameObject Ball;
    /// <summary>
    /// CurrentSpeed is forward speed in units per second. Start recomputes MaxSpeed and
    /// MaxRotationSpeed from SkillSpeed, so the inspector values of those two are replaced.
    /// PressedJump divides JumpPower by 50 into an upward velocity, so 200 gives 4.
    /// </summary>
    public float CurrentSpeed = 3f, MaxSpeed = 10f, MaxRotationSpeed = 450f, JumpPower=200f;
    /// <summary>
    /// LandAngleObj gets a pitch from steering while airborne and is zeroed on the ground. Model's
    /// local yaw is 0 when riding forward and 180 when riding switch, and Rotate turns it in 180°
    /// steps in the air.
    /// </summary>
    public Transform LandAngleObj, Model;
    /// <summary>
    /// AddRotationState is 0 when no Rotate coroutine runs, 1 while one runs, and 2 when
    /// PressedRotate asks the running one for another half-turn; Rotate sets it back to 1 when it
    /// handles the request and to 0 when it ends.
    /// </summary>
    private int RotateDir = 1, AddRotationState = 0; 
    private bool Rotating;
    /// <summary>
    /// Seconds until the predicted touchdown. CalculateLanding sets it at takeoff and Update counts
    /// it down while airborne; starting or extending a rotation needs at least 0.3 of it left.
    /// </summary>
    private float TimeLeftToLand;
    private Animator Anim;
    /// <summary>
    /// Trick ids: 0 is none, 1–8 come from the right-hand panel or the number keys, and 9–16 are
    /// the same tricks with 8 added for the left-hand panel or Shift.
    /// </summary>
    private int PressingTrick, PressedTrickLastFrame;
    private Vector3 StartPosition;
    /// <summary>
    /// Pixel position where the current press or touch began, and the same position divided by the
    /// screen size. The normalized x picks the panel and whether 8 is added to the trick id.
    /// </summary>
    private Vector2 MouseStartPos, MouseStartPosNormalized;
    public bool OnPC;
    /// <summary>
    /// MinimumSpeed is the floor that speed can decay to. LooseSpeedRate is the decay per second,
    /// used both live and in the landing simulation. RetOpILuftenFart is the degrees-per-second cap
    /// for leveling the rider in the air. Being static, these are shared by every instance.
    /// </summary>
    private static float MinimumSpeed = 2f, RetOpILuftenFart=60f, LooseSpeedRate=0.3f;
    /// <summary>
    /// Manual is 0 or a manual code, 1 or 2. Sliding is 0 off a slide and otherwise the slide code
    /// also sent to the Animator's Slide parameter. SoundEffects is overwritten in Start from
    /// PlayerPrefs.
    /// </summary>
    private int Manual, Sliding, SoundEffects=1;
    /// <summary>
    /// The slide collider being ridden, or the one found below at a crash; PressedJump and Fall use
    /// it to switch that collider off for one second.
    /// </summary>
    private GameObject SlideObj;
    private bool GrindWhenLanding;
    /// <summary>
    /// ForceTrick holds the trick started by a release on the ground, and ForceTrickTime the moment
    /// 0.3 s later. Until then, air controls that report no trick keep ForceTrick instead.
    /// </summary>
    private int WhatGrindToDo, ForceTrick;
    private float ForceTrickTime;
    /// <summary>
    /// Set by CalculateLanding when the predicted touchdown is on a slide collider. While it is
    /// true, a rotation pressed too late is stored as GrindWantSpecial instead of being dropped.
    /// </summary>
    private bool NextLandIsGrind;
    /// <summary>
    /// HorInp is the steering value, roughly −1 to 1, used for air pitch, manual balance and slide
    /// lean. PrevHorInp carries the mobile smoothing between frames.
    /// </summary>
    private float HorInp, PrevHorInp;
    /// <summary>
    /// Pending combo points. They count only once AddCurrentPointsToTotalPoints sends them on, and
    /// Fall zeroes them.
    /// </summary>
    public float CurrentPoints;
    /// <summary>
    /// Animator state hash from the previous frame, so PointsForTricks pays entry bonuses once per
    /// state change.
    /// </summary>
    private int LastStateHash;
    /// <summary>
    /// GameOver is set by ReachedTheEnd and switches Update to coasting; GameOverFlag makes the
    /// Animator reset in that branch run only once.
    /// </summary>
    private bool GameOver,GameOverFlag;
    /// <summary>
    /// Direction, 1 or −1, of a rotation pressed too late before a grind, or 0 for none.
    /// CalculateLanding clears it at each takeoff, and GetRightSlide reads it to pick a special
    /// slide.
    /// </summary>
    private int GrindWantSpecial;
    private MapToMenu MapToMenuObj;
    /// <summary>
    /// Skill levels read from save data in Start: SkillStyle scales points, SkillJump weakens
    /// gravity, and SkillSpeed raises top speed and rotation speed.
    /// </summary>
    public int SkillStyle, SkillJump;
    public float SkillEarn;
    public int SkillSpeed;
    public GameObject RagDollPfb;
 
    /// <summary>
    /// True from Fall until ResetAfterFall ends. During that time Update runs only IsGrounded, and
    /// Fall ignores repeat calls.
    /// </summary>
    private bool	Falling;
    /// <summary>
    /// One-shot respawn point: if it is set when ResetAfterFall runs, the rider is moved to its
    /// first child and the field is cleared.
    /// </summary>
    public GameObject SpecialRespawn;
    /// <summary>
    /// Characters is indexed by the saved character id; Bikes is indexed by bike model 0–2, not by
    /// bike id.
    /// </summary>
    public GameObject[] Characters = new GameObject[3];
    public GameObject[] Bikes = new GameObject[3];
    /// <summary>
    /// CanvasTricks1 serves presses on the right half of the screen and CanvasTricks2 the left
    /// half. Each gets EnableAt on press and MarkTrick while dragging, and is disabled on release,
    /// landing, crash or end.
    /// </summary>
    public TrickCanvasScript CanvasTricks1, CanvasTricks2;
    private int CurrentSelectedChar, CurrentSelectedBike;
	private int CurrentBikeModel;
    /// <summary>
    /// Replaced in Start by the saved owned-trick flags. Entries 0–3 unlock the diagonal tricks of
    /// the right-hand panel, and entries 4–7 those of the left-hand panel.
    /// </summary>
    public bool[] TrickUnlocked = new bool[8];
    /// <summary>
    /// While true, steering, pedaling, jumping, rotating, ground and air controls and speed decay
    /// are all blocked; the Tut methods lift it for a single call.
    /// </summary>
    public bool LockForTutorial;
    /// <summary>
    /// Time before which PressedJump does nothing; Land sets it 0.15 s ahead.
    /// </summary>
    private float LockJumpUntill;
    /// <summary>
    /// Loads the saved character and bike, shows their models, applies skill levels to gravity and
    /// speed limits, and tells both trick panels which tricks are owned. Every value comes from
    /// SaveScript.Singleton, so that data must be loaded first.
    /// </summary>
    void Start ()
        {
        Anim = Model.GetComponent<Animator>();
        StartPosition = transform.position;
        CurrentSelectedChar = SaveScript.Singleton.SaveData.ActiveChar;
        Characters[CurrentSelectedChar].SetActive(true);

        CurrentSelectedBike = SaveScript.Singleton.SaveData.ActiveBike;
        CurrentBikeModel = 0;
        // Bike ids share three models: 0–3 use model 0, 4–7 use model 1, and 8 and up use model 2.
        // Bike 6, for example, shows Bikes[1], while its skills still come from index 6.
        if(CurrentSelectedBike < 4)
        {
            CurrentBikeModel = 0;
        }
        else if(CurrentSelectedBike < 8)
        {
            CurrentBikeModel = 1;
        }
        else
        {
            CurrentBikeModel = 2;
        }
        Bikes[CurrentBikeModel].SetActive(true);
        TrickUnlocked = SaveScript.Singleton.SaveData.OwnedTricks;
        // A missing key reads as 0, so sounds stay off unless the setting was saved as 1.
        SoundEffects = PlayerPrefs.GetInt("SoundsEnabled");
        // The scene object is found by name; the trick-ownership calls here and every later point,
        // fall and end report go through it.
        MapToMenuObj = GameObject.Find("MapToMenuPfb").GetComponent<MapToMenu>();
        MapToMenuObj.Tricks1.GetComponent<TrickCanvasScript>().TricksOwned(TrickUnlocked[0], TrickUnlocked[1], TrickUnlocked[2], TrickUnlocked[3]);
        MapToMenuObj.Tricks2.GetComponent<TrickCanvasScript>().TricksOwned(TrickUnlocked[4], TrickUnlocked[5], TrickUnlocked[6], TrickUnlocked[7]);
        SkillStyle = SaveScript.Singleton.SaveData.OwnedCharSkills1[CurrentSelectedChar];
        SkillJump = SaveScript.Singleton.SaveData.OwnedCharSkills2[CurrentSelectedChar];
        // Each jump skill level lightens gravity by 0.2, so level 5 gives −11.5 + 1.0 = −10.5.
        // Physics.gravity is global, so this affects every rigidbody in the scene, the ragdoll
        // included.
        Vector3 Grav = new Vector3(0, -11.5f + SkillJump * 0.20f, 0);
        Physics.gravity = Grav;
        SkillEarn = SaveScript.Singleton.SaveData.OwnedBikeSkills1[CurrentSelectedBike];
        SkillSpeed = SaveScript.Singleton.SaveData.OwnedBikeSkills2[CurrentSelectedBike];
 
 

        // Each speed level adds 0.25 to top speed and 30 degrees per second to rotation speed, so
        // level 4 gives 10 and 570.
        MaxSpeed = 9f + SkillSpeed * 0.25f;
        MaxRotationSpeed =  450f +  SkillSpeed * 30f;

       
        }
	// Update is called once per frame
	void Update () 
        {
        // Per-frame order: scoring, forced yaw, ground probe, movement, ground controls, the
        // takeoff edge, air controls, steering, the landing edge, sounds and the obstacle check.
        // While falling only the ground probe runs, so no input, movement or scoring happens until
        // ResetAfterFall clears Falling.
        if (Falling) //Falling and waits to reset
            {
            IsGrounded();
            return;
            }
        // After ReachedTheEnd the rider coasts: speed drops by 0.3 × 15 = 4.5 per second, so from
        // 9 it stops in 2 s, with the wheel and speed parameters following.
        if (GameOver)
            {
            DriveSound.Stop();
            if(!GameOverFlag)
                {
            GameOverFlag = true;
            //Reset stuff
            Manual = 0;
            Anim.SetInteger("Manual", 0);
            PressingTrick = 0;
            Anim.SetInteger("Trick", 0);
            Anim.SetFloat("Speed", 0f);
                }
            CurrentSpeed -= Time.deltaTime * LooseSpeedRate*15f;
            if (CurrentSpeed <= 0f)
                CurrentSpeed = 0f;
            transform.Translate(Vector3.forward * CurrentSpeed * Time.deltaTime);
            Anim.SetFloat("ActSpeed", CurrentSpeed / MaxSpeed);
            float WheelSpeed = CurrentSpeed / 7f;
            Anim.SetFloat("WheelSpeed", WheelSpeed);
            return;
            }
       

        // Scoring runs first, so it sees the Animator state and the Grounded value left from the
        // previous frame.
        PointsForTricks();
        // Yaw is pinned to 180 every frame, so the local forward used by Translate always points
        // down the track, while pitch and roll still follow the ground.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, 180f, transform.eulerAngles.z); //Force forward 
        IsGrounded();
        // Movement happens before the controls, so a jump pressed this frame lifts the rider only
        // after this frame's forward step.
        GainOrLooseSpeed();
        if (Grounded) //On ground
            {
            LandAngleObj.localEulerAngles = Vector3.zero;
            // Touching the ground while a tagged trick clip is still playing counts as a crash.
            // The slide underneath, if any, is kept so Fall can switch off its collider.
            if(Anim.GetCurrentAnimatorStateInfo(0).IsTag("TrickDouble") || Anim.GetCurrentAnimatorStateInfo(0).IsTag("Trick") || Anim.GetCurrentAnimatorStateInfo(0).IsTag("TrickRev")) //ha hoppat on land
                {
                GameObject RO = RidingOn();
                if(RO && RO.layer == 8) //Slide
                    SlideObj = RO;
                Fall();
                return;
                }
            CheckForGroundControls();
            }

        // Passes the model's yaw each frame, so the Animator can tell forward riding (0) from
        // switch (180).
        float y = Model.localEulerAngles.y; 
        Anim.SetFloat("ModelRotation", y);
        // If the rider's up vector points 0.1 or less upward, meaning it is on its side or upside
        // down, it is snapped upright.
        if (transform.up.y <= 0.1f)
            {
            transform.up = Vector3.up;
            }

        // Takeoff edge, run once per jump: manual and slide state are cleared, and leaving a slide
        // lifts the rider 0.2 above the rail. The landing is then predicted from the current speed
        // and vertical velocity.
        if (!Grounded && GroundedLastFrame) //While in the air
            {
            Anim.SetBool("Fly", true);
            Anim.SetInteger("Manual", 0);
            Manual = 0;
            Anim.SetInteger("Slide", 0);
            Anim.SetFloat("Balance", 0f);
            if(Sliding != 0) //Slide Jump
                {
                SlideObj = null;
                transform.position = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
                }
            Sliding = 0;
          
            CalculateLanding();
            }
        if (!Grounded) //In airr
            {
            CheckForAirControls();
            RetOpILuften();
            }
        // Steering is read every frame, grounded or not; on the ground it can start or end
        // manuals, change slide lean, or call Fall.
        GetHorInp();
        // Landing edge. Land may itself call Fall when a trick clip is still playing.
        if (Grounded && !GroundedLastFrame) //Just landed
            {
            Anim.SetFloat("Balance", 0f);
            Land();
            }
        Anim.SetFloat("ActSpeed", CurrentSpeed / MaxSpeed);


        DoDriveSound();
            CheckForObstacle();
        // The countdown runs only while the value is positive, so it can end slightly below zero.
        if(!Grounded && TimeLeftToLand > 0f)
            TimeLeftToLand -= Time.deltaTime;

        // Saved for the next frame's takeoff and landing edge tests.
        GroundedLastFrame = Grounded;
        PressedTrickLastFrame = PressingTrick;


        // Slide volume follows speed, so at half top speed it is 0.125.
        if (Sliding != 0)
            {
            float Vol = CurrentSpeed / MaxSpeed * 0.25f;
            SlideSound.volume = Vol;
            }

        if(Sliding != 0 && !SlideSound.isPlaying && SoundEffects == 1)
            {
            SlideSound.Play();
            }
        // Stopping does not check SoundEffects, so leaving a slide always silences the slide
        // sound.
        if(Sliding == 0 && SlideSound.isPlaying)
            {
            SlideSound.Stop();
            }
        }
        /// <summary>
        /// Drive volume is CurrentSpeed/MaxSpeed × 0.35, so 0.35 at top speed. The sound plays only
        /// on the ground, off slides, while not falling and while not paused (timeScale 0), and is
        /// stopped in every other case.
        /// </summary>
        void DoDriveSound()
        {
            if (Grounded && Sliding == 0 && !Falling && Time.timeScale != 0f)
            {
             
                float Vol =  CurrentSpeed/MaxSpeed;
                Vol *= 0.35f;
                DriveSound.volume = Vol;
                if(!DriveSound.isPlaying)
                    {
                        DriveSound.Play();
                    }
            }
            else if(DriveSound.isPlaying)
                {
                DriveSound.Stop();
                }
        }
        /// <summary>
        /// Builds HorInp and turns it into air pitch, manual start, balance and end, and slide lean
        /// changes. Under the tutorial lock nothing changes, so HorInp keeps its last value.
        /// </summary>
        void GetHorInp()
        {
            if(LockForTutorial)
                {
                return;
            }

        if(OnPC)
            {
            // Mouse x maps linearly across the screen: x/width × 100 × 0.02 − 1 = 2x/width − 1.
            // The left edge gives −1, the centre 0 and the right edge 1.
            HorInp = Input.mousePosition.x / Screen.width * 100f * 0.02f -1f;
            }
        else
            {
            // Tilt is doubled and clamped, then smoothed with 15% of the new value and 85% of the
            // old one. A steady tilt of 0.5 targets 1 and gives 0.15, then 0.2775, and so on.
            float Rot = Input.acceleration.x;
            HorInp = Mathf.Clamp(Rot * 2f, -1f, 1f);
            HorInp = HorInp * 0.15f + PrevHorInp * 0.85f;
            PrevHorInp = HorInp;
            }
        // Air pitch is HorInp × 20 degrees, so full steering tilts LandAngleObj by 20°.
        float TurnAmount = HorInp * 40f;
        TurnAmount *= 0.5f;

        if (!Grounded)
            {
            LandAngleObj.localEulerAngles = new Vector3(TurnAmount, 0f, 0f);
            }
        if (Grounded)
            {
            // With no manual running, leaning past ±0.4 starts one. The code depends on facing: a
            // negative lean gives 1 when facing forward and 2 when switch, and a positive lean the
            // opposite, so each code means the same lean relative to the model.
            if(Manual == 0)
                {
                if(HorInp < -0.4f)
                    {
                    if (Model.localEulerAngles.y == 0f) //ForwardWalkManual
                        {
                        Anim.SetInteger("Manual", 1); //Forward
                        Manual = 1;
                        }
                    else
                        {
                        Anim.SetInteger("Manual", 2);
                        Manual = 2;
                        }
                    }
                if(HorInp > 0.4f)
                    {
                    if (Model.localEulerAngles.y == 0f) //ForwardWalkManual
                        {
                        Anim.SetInteger("Manual", 2);
                        Manual = 2;
                        }
                    else
                        {
                        Anim.SetInteger("Manual", 1); //Forward
                        Manual = 1;
                        }
                    }
                }
            //Manuals
            float HorVal = HorInp;

            // Balance for manual 1 facing forward, or manual 2 facing switch, is (HorInp + 0.5) ×
            // 2. A manual started at −0.4 shows 0.2. It ends cleanly above 0.95, once HorInp rises
            // past −0.025, banking points when not sliding; it crashes below −0.95, when HorInp is
            // under −0.975.
            if ((Manual == 1 && Model.localEulerAngles.y == 0f) || (Manual == 2 && Model.localEulerAngles.y == 180f))
                {
                HorVal += 0.5f;
                HorVal *= 2f;
                Anim.SetFloat("Balance", HorVal);
                if (HorVal > 0.95f)//Manual in FrontWalk
                    {
                    PressedManual(0);
                    Anim.SetInteger("Manual", 0);
                    Manual = 0;
                    if (Sliding == 0)
                        AddCurrentPointsToTotalPoints();
                    }
                if (HorVal < -0.95f)
                    {
                    Fall();
                    }
                }
            // The other manual mirrors it with (HorInp − 0.5) × 2: it ends cleanly once HorInp
            // drops below 0.025 and crashes once HorInp exceeds 0.975.
            if ((Manual == 2 && Model.localEulerAngles.y == 0f) || (Manual == 1 && Model.localEulerAngles.y == 180f))
                {
                HorVal -= 0.5f;
                HorVal *= 2f;
                Anim.SetFloat("Balance", HorVal);
                if (HorVal < -0.95f)//Manual in BackWalk
                    {
                    PressedManual(0);
                    Anim.SetInteger("Manual", 0);
                    Manual = 0;
                    if (Sliding == 0) 
                        AddCurrentPointsToTotalPoints();
                    }
                if (HorVal > 0.95f)
                    {
                    Fall();
                    }
                }
            }
        // Slide lean states use hysteresis. The centre codes, 1 for forward and 9 for reverse,
        // switch to a lean code past ±0.4 and return only within ±0.2, and leaning past ±0.98
        // crashes. The special codes from GetRightSlide have no branch here, so steering does not
        // change them.
        if (Sliding != 0)
            {
            if(Sliding == 1) //Front
                {
                if(HorInp < -0.4f)
                    {
                    Sliding = 2;
                    Anim.SetInteger("Slide", 2);
                    }
                else if(HorInp > 0.4f)
                    {
                    Sliding = 3;
                    Anim.SetInteger("Slide", 3);
                    }
                else
                    {
                    // Centred on a slide, Balance is −2 × HorInp, so a HorInp of 0.3 shows −0.6.
                    float HorVal = HorInp;
                    HorVal *= -2f;
     
                    Anim.SetFloat("Balance", HorVal);
                    }
                }
            else if(Sliding == 2) //Right
                {
                // Lean code 2 shows Balance as (HorInp + 0.5) × 2. At HorInp −0.98 that is −0.96,
                // and the rider crashes in the same frame.
                if(HorInp >= -0.2f)
                    {
                    Sliding = 1;
                    Anim.SetInteger("Slide", 1);
                    }
                else
                    {
                    float HorVal = HorInp;
                    HorVal += 0.5f;
                    HorVal *= 2f;
                    Anim.SetFloat("Balance", HorVal);
                    }
                if(HorInp <= -0.98f)
                    {
                    Fall();
                    }
                }
            else if(Sliding == 3) //Left
                {
                // Code 3 mirrors code 2 with (HorInp − 0.5) × 2 and crashes at 0.98 or above.
                if(HorInp <= 0.2f)
                    {
                    Sliding = 1;
                    Anim.SetInteger("Slide", 1);
                    }
                else
                    {
                    float HorVal = HorInp;
                    HorVal -= 0.5f;
                    HorVal *= 2f;
                    Anim.SetFloat("Balance", HorVal);
                    }
                if(HorInp >= 0.98f)
                    {
                    Fall();
                    }
                }



            // Reverse slides use the same thresholds, but pair a negative lean with 11 and a
            // positive lean with 10, the reverse of the forward pairing.
            if (Sliding == 9)//reverse
                {
                if(HorInp < -0.4f)
                    {
                    Sliding = 11;
                    Anim.SetInteger("Slide", 11);
                    }
                else if(HorInp > 0.4f)
                    {
                    Sliding = 10;
                    Anim.SetInteger("Slide", 10);
                    }
                else
                    {
                    float HorVal = HorInp;
                    HorVal *= -2f;
     
                    Anim.SetFloat("Balance", HorVal);
                    }
                }
            else if(Sliding == 11) //Right
                {
                if(HorInp >= -0.2f)
                    {
                    Sliding = 9;
                    Anim.SetInteger("Slide", 9);
                    }
                else
                    {
                    float HorVal = HorInp;
                    HorVal += 0.5f;
                    HorVal *= 2f;
                    Anim.SetFloat("Balance", HorVal);
                    }
                if(HorInp <= -0.98f)
                    {
                    Fall();
                    }
                }
            else if(Sliding == 10) //Left
                {
                if(HorInp <= 0.2f)
                    {
                    Sliding = 9;
                    Anim.SetInteger("Slide", 9);
                    }
                else
                    {
                    float HorVal = HorInp;
                    HorVal -= 0.5f;
                    HorVal *= 2f;
                    Anim.SetFloat("Balance", HorVal);
                    }
                if(HorInp >= 0.98f)
                    {
                    Fall();
                    }
                }

            }

        } 
    /// <summary>
    /// Turns every child collider of the scene object named SlideColliders back into a trigger;
    /// each child needs a BoxCollider.
    /// </summary>
    void ResetAllSlideColliders()
        {
        Transform T = GameObject.Find("SlideColliders").transform;
        foreach (Transform Child in T)
            {
            Child.GetComponent<BoxCollider>().isTrigger = true;
            }
        }
    /// <summary>
    /// Maps a drag to a trick id 1–8, or to 0 for a drag shorter than 8% of screen width (154 px on
    /// a 1920-wide screen); callers add 8 for the left panel. The unsigned angle from straight up
    /// picks one of eight 45° sectors, and whether the drag goes left or right picks the side. The
    /// diagonal tricks 2, 4, 6 and 8 need their TrickUnlocked entry; otherwise the diagonal splits
    /// at 45° or 135° into the nearest straight trick.
    /// </summary>
    public int GetTrickFromDiff(Vector2 Diff, Vector2 ClickPos)
        {
        int Trick = 0;
        // A drag that has crossed the screen's vertical midline keeps whatever trick is already
        // held rather than picking one from the other side.
        if (MouseStartPos.x > Screen.width * 0.5f && ClickPos.x < Screen.width * 0.5f || MouseStartPos.x < Screen.width * 0.5f && ClickPos.x > Screen.width * 0.5f)
            {
            return PressingTrick; //Best not to change...
            }
        if(Diff.magnitude > Screen.width * 0.08f)//TrickDist
        {
                float angle = Vector2.Angle(Vector2.up, Diff);
                int TrickAdd = 0;
                // Presses on the left half read unlock flags 4–7 instead of 0–3.
                if(MouseStartPosNormalized.x < 0.5f)
                    {
                    TrickAdd += 4;
                    }
                // On PC, screen y grows upward, so angle 0 is an upward drag: up gives 1, sideways
                // gives 3 or 7, and down gives 5. Example: from the right half, 200 px left and
                // 200 px up is exactly 45°, giving trick 2 if TrickUnlocked[0] is set and 3 if
                // not.
                if(OnPC)
                {
                if(ClickPos.x < MouseStartPos.x)
                    {
                    if(angle < 22.5f)
                        {
                        Trick = 1;
                        }
                    else if(angle < 67.5f)
                        {
                        if(TrickUnlocked[0 + TrickAdd])
                            {
                            Trick = 2;
                            }
                        else if(angle < 45f)
                            {
                            Trick = 1;
                            }
                        else
                            {
                            Trick = 3;
                            }
                        }
                    else if(angle < 112.5)
                        {
                        Trick = 3;
                        }
                    else if(angle < 157.5)
                        {
                        if(TrickUnlocked[1 + TrickAdd])
                            {
                            Trick = 4;
                            }
                        else if(angle < 135f)
                            {
                            Trick = 3;
                            }
                        else
                            {
                            Trick = 5;
                            }
                        }
                    else
                        {
                        Trick = 5;
                        }
                    }
                else
                    {
                    if(angle < 22.5f)
                        {
                        Trick = 1;
                        }
                    else if(angle < 67.5f)
                        {
                        if(TrickUnlocked[3 + TrickAdd])
                            {
                            Trick = 8;
                            }
                        else if(angle < 45f)
                            {
                            Trick = 1;
                            }
                        else
                            {
                            Trick = 7;
                            }
                        }
                    else if(angle < 112.5)
                        {
                        Trick = 7;
                        }
                    else if(angle < 157.5)
                        {
                        if(TrickUnlocked[2 + TrickAdd])
                            {
                            Trick = 6;
                            }
                        else if(angle < 135f)
                            {
                            Trick = 7;
                            }
                        else
                            {
                            Trick = 5;
                            }
                        }
                    else
                        {
                        Trick = 5;
                        }
                    }
                }
            else
                {
                // Touch y was flipped to grow downward, so this table is mirrored vertically:
                // angle 0 gives 5 and 180 gives 1, while each diagonal trick keeps the same unlock
                // index as on PC.
                if(ClickPos.x < MouseStartPos.x)
                    {
                    if(angle < 22.5f)
                        {
                        Trick = 5;
                        }
                    else if(angle < 67.5f)
                        {
                        if(TrickUnlocked[1 + TrickAdd])
                            {
                            Trick = 4;
                            }
                        else if(angle < 45f)
                            {
                            Trick = 5;
                            }
                        else
                            {
                            Trick = 3;
                            }
                        }
                    else if(angle < 112.5)
                        {
                        Trick = 3;
                        }
                    else if(angle < 157.5)
                        {
                        if(TrickUnlocked[0 + TrickAdd])
                            {
                            Trick = 2;
                            }
                        else if(angle < 135f)
                            {
                            Trick = 3;
                            }
                        else
                            {
                            Trick = 1;
                            }
                        }
                    else
                        {
                        Trick = 1;
                        }
                    }
                else
                    {
                    if(angle < 22.5f)
                        {
                        Trick = 5;
                        }
                    else if(angle < 67.5f)
                        {
                        if(TrickUnlocked[2 + TrickAdd])
                            {
                            Trick = 6;
                            }
                        else if(angle < 45f)
                            {
                            Trick = 5;
                            }
                        else
                            {
                            Trick = 7;
                            }
                        }
                    else if(angle < 112.5)
                        {
                        Trick = 7;
                        }
                    else if(angle < 157.5)
                        {
                        if(TrickUnlocked[3 + TrickAdd])
                            {
                            Trick = 8;
                            }
                        else if(angle < 135f)
                            {
                            Trick = 7;
                            }
                        else
                            {
                            Trick = 1;
                            }
                        }
                    else
                        {
                        Trick = 1;
                        }
                    }
                    
                }
            }
        return Trick;
        }
    /// <summary>
    /// True only when layer 0's current state has the full path "Base Layer." plus the given name.
    /// During a transition the current state is still the one being left.
    /// </summary>
    bool IsState(string statename)
        {
        int id = Animator.StringToHash("Base Layer." + statename);
        if (Anim.GetCurrentAnimatorStateInfo(0).fullPathHash == id)
            return true;
        return false;
        }
    /// <summary>
    /// Reads ground input. A release either starts a swiped trick with a jump or, with no trick,
    /// jumps on the right half and pedals on the left. A new press in the top-right corner square
    /// ends the method at once, as does the tutorial lock.
    /// </summary>
    void CheckForGroundControls()
        {
        if(LockForTutorial)
            {
            return;
            }
        if(Falling)
            Debug.Log("falling while groundcontrols");
        if(OnPC)
            {
            if(Input.GetKeyUp(KeyCode.Space)) //Jump
                {
                PressedJump();
                }

            if (Input.GetMouseButtonDown(0)) //MouseDownInit
                {
                // Mouse origin is bottom-left, so this rectangle is the top-right tenth-by-tenth
                // corner. A press there skips the rest of this frame's controls, including the W
                // key.
                if(new Rect(Screen.width * (9/10f),Screen.height * (9/10f), Screen.width * (1/10f), Screen.height * (1/10f) ).Contains(Input.mousePosition))
                {
                return;
                }
                MouseStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    MouseStartPosNormalized = new Vector2(MouseStartPos.x / Screen.width, MouseStartPos.y / Screen.height);
                    if(MouseStartPosNormalized.x > 0.5f)
                    {
                    CanvasTricks1.EnableAt(MouseStartPosNormalized);
                    }
                else
                    {
                    CanvasTricks2.EnableAt(MouseStartPosNormalized);
                    }
                }
            // While the button is held the swipe is only previewed: the trick is marked on its
            // panel, with ids above 8 going to CanvasTricks2 as id − 8.
            if (Input.GetMouseButton(0)) //MouseDown
                {
                Vector2 Diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - MouseStartPos;
                Vector2 ClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    int Trick = GetTrickFromDiff(Diff, ClickPos);
                    if (Trick != 0)
                        {
                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            Trick += 8;
                            }
                        if(Trick <= 8)
                            CanvasTricks1.MarkTrick(Trick);
                        else
                            CanvasTricks2.MarkTrick(Trick - 8);
                        }
                }
            // On release, a swipe jumps and sets the trick, which ForceTrick keeps for 0.3 s even
            // if the air controls report no trick.
            if (Input.GetMouseButtonUp(0)) //MouseUp Do tricks!!! 
                {
                CanvasTricks1.Disable();
                CanvasTricks2.Disable();

                Vector2 Diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - MouseStartPos;
                Vector2 ClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                int Trick = GetTrickFromDiff(Diff, ClickPos);
                if (Trick != 0)
                    {
                    PressedJump();
                    if(MouseStartPosNormalized.x < 0.5f)
                        {
                        Trick += 8;
                        }
                    PressingTrick = Trick;
                    ForceTrick = Trick;
                    ForceTrickTime = Time.time + 0.3f;
                    Anim.SetInteger("Trick", PressingTrick);


                    }
                else
                    {
                    if (MouseStartPosNormalized.x >= 0.5f)
                        {
                        PressedJump();
                        }
                    else
                        {
                        PressedGainSpeed();
                        }
                    }
                }
            if (Input.GetKeyDown(KeyCode.W)) //Pedal!
                {
                PressedGainSpeed();
                }
            }
        else //On mobile!!!
            {
            // Touches are handled in order with began, ended and other phases; a touch beginning
            // in the corner ends the whole method and skips any later touches.
            for (int i = 0; i < Input.touchCount; i++)
                {
                      
                Vector2 MobTouch = Input.GetTouch(i).position;
                // Touch y is flipped to top-down for the swipe math; the button rectangle, as on
                // PC, reads the unflipped position, and the normalized start y is flipped back for
                // the trick panel.
                MobTouch.y = Screen.height - MobTouch.y;
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                    if (new Rect(Screen.width * (9 / 10f), Screen.height * (9 / 10f), Screen.width * (1 / 10f), Screen.height * (1 / 10f)).Contains(Input.GetTouch(i).position))
                    {
                    return;
                    }

                    MouseStartPos = new Vector2(MobTouch.x, MobTouch.y);
                    MouseStartPosNormalized = new Vector2(MouseStartPos.x / Screen.width, MouseStartPos.y / Screen.height);
                    MouseStartPosNormalized.y = 1 - MouseStartPosNormalized.y;
                    if (MouseStartPos.x >= Screen.width * 0.5f)
                        {
                        CanvasTricks1.EnableAt(MouseStartPosNormalized);
                        }
                    else
                        {
                        CanvasTricks2.EnableAt(MouseStartPosNormalized);
                        }
                    }
                else if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    {
                    // Release on mobile matches PC: a swipe means jump plus trick, and a tap
                    // pedals on the left half and jumps on the right.
                    CanvasTricks1.Disable();
                    CanvasTricks2.Disable();

                    Vector2 Diff = new Vector2(MobTouch.x, MobTouch.y) - MouseStartPos;
                    Vector2 ClickPos = MobTouch;
                    int Trick = GetTrickFromDiff(Diff, ClickPos);
                    if (Trick != 0)
                        {
                        PressedJump();
                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            Trick += 8;
                            }
                        PressingTrick = Trick;
                        ForceTrick = Trick;
                        ForceTrickTime = Time.time + 0.3f;
                        Anim.SetInteger("Trick", PressingTrick);
                        }
                    else
                        {
                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            PressedGainSpeed();
                            }
                        else
                            {
                            PressedJump();
                            }
                        }
                    }
                else //Any phase other than began or end
                    {
                    // Moved, Stationary and Canceled touches all land here and only preview the
                    // trick.
                    Vector2 Diff = new Vector2(MobTouch.x, MobTouch.y) - MouseStartPos;
                    Vector2 ClickPos = MobTouch;
                    int Trick = GetTrickFromDiff(Diff, ClickPos);
                    if (Trick != 0)
                        {
                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            Trick += 8;
                            }
                        if(Trick <= 8)
                            CanvasTricks1.MarkTrick(Trick);
                        else
                            CanvasTricks2.MarkTrick(Trick - 8);
                        }
                    }
                }
            }
 
        }
    /// <summary>
    /// Rebuilds the held trick from scratch every air frame from number keys, a mouse drag or a
    /// touch drag; with no input it falls back to 0 unless ForceTrick is still within its 0.3 s. A
    /// tap, meaning a release within 5% of screen width of its start (96 px at 1920), rotates: the
    /// right half gives dir 1 and the left half −1.
    /// </summary>
    void CheckForAirControls()
        {

        if(LockForTutorial)
            {
            return;
            }
        int PressingTrickNow = 0;
        if(OnPC)
            {
            if(Input.GetKeyDown(KeyCode.D)) //Rotate
                {
                PressedRotate(1);
                }
            if(Input.GetKeyDown(KeyCode.A)) //Rotate
                {
                PressedRotate(-1);
                }
            // With several number keys held, the highest one wins because each later check
            // overwrites the earlier ones; Shift then adds 8.
            if(Input.GetKey(KeyCode.Alpha1)) //Key1
                {
                PressingTrickNow = 1;
                }
            if(Input.GetKey(KeyCode.Alpha2))
                {
                PressingTrickNow = 2;
                }
            if(Input.GetKey(KeyCode.Alpha3))
                {
                PressingTrickNow = 3;
                }
            if(Input.GetKey(KeyCode.Alpha4))
                {
                PressingTrickNow = 4;
                }
            if(Input.GetKey(KeyCode.Alpha5))
                {
                PressingTrickNow = 5;
                }
            if(Input.GetKey(KeyCode.Alpha6))
                {
                PressingTrickNow = 6;
                }
            if(Input.GetKey(KeyCode.Alpha7))
                {
                PressingTrickNow = 7;
                }
            if(Input.GetKey(KeyCode.Alpha8))
                {
                PressingTrickNow = 8;
                }
            if(PressingTrickNow > 0 )
                {
                if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                    PressingTrickNow += 8;
                    }
                }
            
            if (Input.GetMouseButtonDown(0)) //MouseDownInit
                {

                MouseStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                MouseStartPosNormalized = new Vector2(MouseStartPos.x / Screen.width, MouseStartPos.y / Screen.height);
                if(MouseStartPosNormalized.x > 0.5f)
                    {
                    CanvasTricks1.EnableAt(MouseStartPosNormalized);
                    }
                else
                    {
                    CanvasTricks2.EnableAt(MouseStartPosNormalized);
                    }
                }
            // A held mouse button overrides the keys, and a drag too short for a trick sets 0.
            if (Input.GetMouseButton(0)) //MouseDown
                {
                Vector2 Diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - MouseStartPos;
                Vector2 ClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    int Trick = GetTrickFromDiff(Diff, ClickPos);
                    if (Trick != 0)
                        {
                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            Trick += 8;
                            }
                        if(Trick <= 8)
                            CanvasTricks1.MarkTrick(Trick);
                        else
                            CanvasTricks2.MarkTrick(Trick - 8);
                        }
                PressingTrickNow = Trick;
                }
            // The panels are hidden on every release; a longer drag ends without rotating.
            if (Input.GetMouseButtonUp(0)) //MouseUp Rotate
                {
                Vector2 Diff = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - MouseStartPos;
                if (Diff.magnitude <= Screen.width * 0.05f) //TrickDist
                {
                        if(MouseStartPosNormalized.x > 0.5f)
                        {
                        PressedRotate(1);
                        }
                    else
                        {
                        PressedRotate(-1);
                        }
                    }

                CanvasTricks1.Disable();
                CanvasTricks2.Disable();

                }

            }
        else //On mobile!!!
            {
            // In the air no screen corner is excluded, unlike on the ground.
            for (int i = 0; i < Input.touchCount; i++)
                {
                      
                Vector2 MobTouch = Input.GetTouch(i).position;
                MobTouch.y = Screen.height - MobTouch.y;
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                    MouseStartPos = new Vector2(MobTouch.x, MobTouch.y);
                    MouseStartPosNormalized = new Vector2(MouseStartPos.x / Screen.width, MouseStartPos.y / Screen.height);
                    MouseStartPosNormalized.y = 1 - MouseStartPosNormalized.y;
                    if (MouseStartPosNormalized.x > 0.5f)
                        {
                        CanvasTricks1.EnableAt(MouseStartPosNormalized);
                        }
                    else
                        {
                        CanvasTricks2.EnableAt(MouseStartPosNormalized);
                        }
                    }
                // Canceled touches are not handled in the air.
                if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary)
                    {
                    Vector2 Diff = new Vector2(MobTouch.x, MobTouch.y) - MouseStartPos;
                    Vector2 ClickPos = MobTouch;
                    int Trick = GetTrickFromDiff(Diff, ClickPos);
                    if (Trick != 0)
                        {

                        if (MouseStartPosNormalized.x < 0.5f)
                            {
                            Trick += 8;
                            }
                        if (Trick <= 8)
                            CanvasTricks1.MarkTrick(Trick);
                        else
                            CanvasTricks2.MarkTrick(Trick - 8);
                        }
                    PressingTrickNow = Trick;
               
                    }
                if (Input.GetTouch(i).phase == TouchPhase.Ended) //MouseUp Do tricks!!! 
                {
                CanvasTricks1.Disable();
                CanvasTricks2.Disable();
                    Vector2 Diff = new Vector2(MobTouch.x,MobTouch.y) - MouseStartPos;
      
                    if(Diff.magnitude <= Screen.width * 0.05f) //TrickDist
                    {
                        if(MouseStartPosNormalized.x > 0.5f)
                        {
                        PressedRotate(1);
                        }
                    else
                        {
                        PressedRotate(-1);
                        }
                        }
                    }
                }
            }
        //Lock trick for 0.3 s 

        if (ForceTrickTime > Time.time && PressingTrickNow == 0)
            {
            PressingTrickNow = ForceTrick;
            }
      
        // The trick is pushed to the Animator every air frame, so a trick animation is requested
        // only as long as input, or the 0.3 s ForceTrick window, holds it.
        PressingTrick = PressingTrickNow;
        Anim.SetInteger("Trick", PressingTrick);
        }
    /// <summary>
    /// Public way to set the held trick, under the same rule as the air controls: a 0 inside the
    /// ForceTrick window keeps the forced trick.
    /// </summary>
    public void DoTrick(int Trick)
        {
        if (ForceTrickTime > Time.time && Trick == 0)
            {
            Trick = ForceTrick;
            }
        PressingTrick = Trick;
        Anim.SetInteger("Trick", PressingTrick);

        }
    /// <summary>
    /// Same facing-relative mapping as the manual start in GetHorInp, but with a lower ±0.35
    /// threshold and no side effects; Land uses it. HorInp −0.5 gives 1 facing forward and 2 facing
    /// switch, and 0.2 gives 0. Only a yaw of exactly 0 counts as forward.
    /// </summary>
    int CheckForManual()
        {
        if(HorInp < -0.35f)
            {
            if(Model.localEulerAngles.y == 0)
                {
                return 1;
                }
            else
                {
                return 2;
                }
            }
        else if(HorInp > 0.35f)
            {
            if(Model.localEulerAngles.y == 0)
                {
                return 2;
                }
            else
                {
                return 1;
                }
            }
        return 0;
        }
    /// <summary>
    /// PressedManual(0) returns at once, so the stop is carried out by the two lines after it.
    /// </summary>
    public void TutStopManual()
        {
        PressedManual(0);
        Anim.SetInteger("Manual", 0);
        Manual = 0;
        }
        /// <summary>
        /// Starts manual 1 or 2; a 0 does nothing, so callers clear Manual themselves.
        /// </summary>
        public void PressedManual(int dir)
        {
        if(dir == 0)
            {
            return;
            }

        Anim.SetInteger("Manual", dir);
        Manual = dir;

        }
    /// <summary>
    /// Lifts the tutorial lock for one pedal and leaves it set afterwards whatever it was before.
    /// </summary>
    public void TutGainSpeed()
        {
        LockForTutorial = false;
        PressedGainSpeed();
        LockForTutorial = true;
        }
    /// <summary>
    /// Pedal boost, allowed only on the ground with no slide or manual, and ignored while a pedal
    /// animation state plays. Below MaxSpeed − 1 it adds 1.5, then adds 1 − speed/max: with
    /// MaxSpeed 10, speed 4 becomes 5.5 and then 5.95, while 9.5 only gains 0.05. A result above
    /// MaxSpeed is clamped by GainOrLooseSpeed on the next frame.
    /// </summary>
    void PressedGainSpeed()
        {
        if(LockForTutorial)
            {
            return;
            }
        if(Grounded && Sliding == 0 && Manual == 0)
            {
            if (IsState("PedalForward") || IsState("PedalBackwards"))
                {
                return;
                }
            if (CurrentSpeed < MaxSpeed-1f)
                {
                CurrentSpeed += 1.5f;
                }
            float FakeSpeed = 1 - (CurrentSpeed / MaxSpeed);
            CurrentSpeed += FakeSpeed;


            // The Speed parameter is set only when it is 0, to speed/max, and ResetSpeedAnim
            // zeroes it 0.3 s later, so further presses within that window leave it alone.
            if (Anim.GetFloat("Speed") <= 0f)
            {
               

                float NeededValue = CurrentSpeed / MaxSpeed;

                Anim.SetFloat("Speed", NeededValue);
                StartCoroutine(ResetSpeedAnim());
                }

            }
        }
    /// <summary>
    /// Lifts the tutorial lock for one jump and leaves it set afterwards.
    /// </summary>
    public void TutJump()
        {
        LockForTutorial = false;
        PressedJump();
        LockForTutorial = true;
        }
    /// <summary>
    /// Ignored under the tutorial lock and for 0.15 s after landing; beyond that, whether a jump is
    /// allowed is up to the callers.
    /// </summary>
    void PressedJump()
        {
        if(LockForTutorial)
            {
            return;
            }
        if(Time.time < LockJumpUntill)
            {
            return;
            }

        if (SlideObj != null)
            {
            // Jumping off a slide at a speed below 4 switches that slide's collider off for one
            // second through ReEnableSlideColliderIn.
            if (CurrentSpeed < 4f)
                {
                SlideObj.GetComponent<BoxCollider>().enabled = false;
                StartCoroutine(ReEnableSlideColliderIn(SlideObj));

                        

                }
 
            }
        // Sets the velocity to (0, JumpPower/50, 0), which is 4 with the default 200, and lifts
        // the rider 0.2. The front ground probe starts 0.5 up and reaches 0.6, 0.1 below the
        // pivot, so after the lift flat ground is out of reach and the next frame finds no ground.
        transform.GetComponent<Rigidbody>().velocity = new Vector3(0f, JumpPower / 50f, 0f);
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
        // Slide codes 4 and 12 skip the jump animation and sound while a slide object is known.
        if(SlideObj == null || (Sliding != 4 && Sliding != 12)) //Not wall transfer
            {
            Anim.Play("Jump");
            if(SoundEffects == 1)
                {
                JumpSound.Play();
                }
            }


        }
    /// <summary>
    /// After one second the collider is turned back on as a trigger; the object must still exist by
    /// then.
    /// </summary>
    IEnumerator ReEnableSlideColliderIn(GameObject obj)
        {
        yield return new WaitForSeconds(1f);
        obj.GetComponent<BoxCollider>().enabled = true;
        obj.GetComponent<BoxCollider>().isTrigger = true;
        }
    /// <summary>
    /// TimeLeftToLand is faked to 0.4 so the 0.3 check passes. Rotate runs up to its first yield
    /// inside StartCoroutine and copies 0.4 as its duration, so zeroing the value afterwards still
    /// gives a 0.4 s half-turn.
    /// </summary>
    public void TutRotate()
        {
        LockForTutorial = false;
        TimeLeftToLand = .4f;
        PressedRotate(-1);
        TimeLeftToLand = 0f;
        LockForTutorial = true;
        }
        /// <summary>
        /// A rotation needs at least 0.3 s of predicted airtime. A later press is dropped unless a
        /// grind is predicted, in which case its direction is saved as GrindWantSpecial. A press
        /// during a running rotation asks for one more half-turn in the original direction; dir is
        /// not used then.
        /// </summary>
        void PressedRotate(int dir)
    {
        if(LockForTutorial)
            {
            return;
            }
        if (AddRotationState == 0) //Not add
            {
            if ((TimeLeftToLand < 0.3f))
                {
                //Too late
                if (NextLandIsGrind)
                    {
                    GrindWantSpecial = dir;
                    }
                }
            else
                {
                //Can rotate
                AddRotationState = 1;
                StartCoroutine(Rotate(dir));
                }

            }
        else//1 or 2
            {
            if ((TimeLeftToLand < 0.3f))
                {
                //Too late
                if (NextLandIsGrind)
                    {
                    GrindWantSpecial = dir;
                    }
                }
            else
                {
                //Can rotate
                AddRotationState = 2;
                }
            }
        }
    /// <summary>
    /// The multiplier is (1 + 0.05 × SkillStyle) × the speed share, with the share floored at 0.4.
    /// Style 4 at speed 5 of 10 gives 1.2 × 0.5 = 0.6; at speed 2 of 10 it gives 1.2 × 0.4 = 0.48.
    /// </summary>
    float PointMultiplierFromStyle()
        {
        float Mult =( 1 + SkillStyle * 0.05f);
        float SpeedRel = CurrentSpeed / MaxSpeed;
        if(SpeedRel < 0.4f)
            {
            SpeedRel = 0.4f;
            }
        Mult *= SpeedRel;
        return Mult;
        }
    /// <summary>
    /// Adds points per second for manuals (30), slides (40) and Trick-tagged air states (80), each
    /// times the style multiplier, plus a bonus on the first frame of each new Animator state. A
    /// manual held during a slide earns both rates.
    /// </summary>
    void PointsForTricks()
    {
        //Points per frame
        //Points
        AnimatorStateInfo  stateInfo = Anim.GetCurrentAnimatorStateInfo(0);
        int CurrentState = stateInfo.fullPathHash;
        if (Grounded && Manual != 0 && stateInfo.tagHash == Animator.StringToHash("Manual"))
            {

            CurrentPoints += Time.deltaTime * 30f * PointMultiplierFromStyle();
            // Manual entry bonus: 100 × the multiplier.
            if(CurrentState != LastStateHash)
                {
                CurrentPoints += 100 * PointMultiplierFromStyle();

                }
            }
        if (Sliding != 0)
            {
            CurrentPoints += Time.deltaTime * 40f * PointMultiplierFromStyle();
            // Slide entry bonus: 100, plus 40 more when a manual is held or a special rotation was
            // requested.
            if(CurrentState != LastStateHash)
                {
                CurrentPoints += 100 * PointMultiplierFromStyle();
                if(Manual != 0 || GrindWantSpecial != 0)
                    {
                    CurrentPoints += 40 * PointMultiplierFromStyle();
                    }
                }
            }
        if(!Grounded)
            {
            if(stateInfo.tagHash == Animator.StringToHash("Trick"))
                {
                CurrentPoints += Time.deltaTime * 80f * PointMultiplierFromStyle();
                if (CurrentState != LastStateHash)
                    {
                    // The air trick entry bonus uses the played length plus one: a 1 s clip at
                    // speed 1 pays 100 × 2 = 200 × the multiplier.
                    float StateLength = stateInfo.length / stateInfo.speed;  
                    StateLength += 1;
                    CurrentPoints += 100 * StateLength * PointMultiplierFromStyle();
                    }
                }
            if(stateInfo.tagHash == Animator.StringToHash("TrickDouble") && CurrentState != LastStateHash)
                {
                // TrickDouble scores by played duration, halved; a 2 s clip at speed 1 gives
                // 2/1/2 = 1, so 100 points times the style multiplier, once per state entry.
                float StateLength = stateInfo.length / stateInfo.speed; //doubletimes
                StateLength /= 2f;
                CurrentPoints += 100 * StateLength * PointMultiplierFromStyle();
                }
            }
        // Updated every frame, so returning to a state after any other state pays its entry bonus
        // again.
        LastStateHash = CurrentState;
        }
    /// <summary>
    /// Picks the slide code when landing on a slide collider, from facing, the manual code at
    /// landing and GrindWantSpecial, using the collider's Curb and SlideSide. Forward: plain 1,
    /// manual 1 gives 2, manual 2 gives 3; special +1 gives 4, or on a curb 8 for side −1 and 5 for
    /// side 1; special −1 gives 12, or on a curb 6 or 7. Switch: plain 9, manuals 10 and 11;
    /// special +1 gives 4 or curb 13 or 16; special −1 gives 12 or curb 15 or 14. A special with a
    /// SlideSide other than ±1 leaves Sliding unchanged.
    /// </summary>
    void GetRightSlide(GameObject RO, int man)
        {
        bool Curb = RO.GetComponent<SlideColliderScript>().Curb;
        int Side = RO.GetComponent<SlideColliderScript>().SlideSide;

        int WhatSlide = 0;
        // Land has just snapped yaw to exactly 0 or 180, so one of the two blocks always matches.
        if(Model.localEulerAngles.y == 0)
            {
            //Forward!
            if(man == 0)
                {
                if(GrindWantSpecial == 0)
                    {
                    Anim.SetInteger("Slide", 1);
                    Sliding = 1;
                    }
                if(GrindWantSpecial == 1 && Side == -1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 4;
                        }
                    else
                        {
                        WhatSlide = 8;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == -1 && Side == -1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 12;
                        }
                    else
                        {
                        WhatSlide = 6;
                        }

                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == 1 && Side == 1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 4;
                        }
                    else
                        {
                        WhatSlide = 5;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == -1 && Side == 1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 12;
                        }
                    else
                        {
                        WhatSlide = 7;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                }
            else if(man == 1) //Right
                {
                Anim.SetInteger("Slide", 2);
                Sliding = 2;
                }
            else if(man == 2) //Left
                {
                Anim.SetInteger("Slide", 3);
                Sliding = 3;
                }
            }
        if(Model.localEulerAngles.y == 180f)
            {
            //Backwards!
            if(man == 0)
                {
                if(GrindWantSpecial == 0)
                    {
                    Anim.SetInteger("Slide", 9);
                    Sliding = 9;
                    }
                if(GrindWantSpecial == 1 && Side == -1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 4;
                        }
                    else
                        {
                        WhatSlide = 13;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == -1 && Side == -1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 12;
                        }
                    else
                        {
                        WhatSlide = 15;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == 1 && Side == 1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 4;
                        }
                    else
                        {
                        WhatSlide = 16;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                if(GrindWantSpecial == -1 && Side == 1)
                    {
                    if(!Curb)
                        {
                        WhatSlide = 12;
                        }
                    else
                        {
                        WhatSlide = 14;
                        }
                    Anim.SetInteger("Slide", WhatSlide);
                    Sliding = WhatSlide;
                    }
                }
            else if(man == 1) //Right
                {
                Anim.SetInteger("Slide", 10);
                Sliding = 10;
                }
            else if(man == 2) //Left
                {
                Anim.SetInteger("Slide", 11);
                Sliding = 11;
                }
            }
        }
    /// <summary>
    /// Runs on the landing frame, and also when IsGrounded finds a slide ending on normal ground.
    /// Order: hide the panels, block jumps for 0.15 s, and crash if a tagged trick clip is still
    /// playing outside the BackToFly transition; otherwise clear the trick and velocities, snap
    /// facing, align to the ground, then start a slide or a manual, or bank the points when neither
    /// starts.
    /// </summary>
    void Land()
        {
            bool ShouldFallOnLand = false;


        CanvasTricks1.Disable();
        CanvasTricks2.Disable();

        AnimatorStateInfo  stateInfo = Anim.GetCurrentAnimatorStateInfo(0);
        LockJumpUntill = Time.time + 0.15f;//LittleBitOfLand
        if (Anim.GetAnimatorTransitionInfo(0).userNameHash != Animator.StringToHash("BackToFly"))
            {
            if(stateInfo.tagHash == Animator.StringToHash("Trick") || stateInfo.tagHash == Animator.StringToHash("TrickDouble") || stateInfo.tagHash == Animator.StringToHash("TrickRev"))
                {
                ShouldFallOnLand = true;
                }
            }
        if(ShouldFallOnLand) //ha hoppat on land
            {
            GameObject RO = RidingOn();
            if(RO && RO.layer == 8) //Slide
                SlideObj = RO;
            Fall();
            return;
            }


        PressingTrick = 0;
        Anim.SetInteger("Trick", 0);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        float LocRot = Model.localEulerAngles.y;
        // A yaw between 170 and 190 snaps to 180, riding switch; any other yaw, such as 95 or 200,
        // snaps to 0.
        if(LocRot > 170f && LocRot < 190f)
            {
            Model.localEulerAngles = new Vector3(0,180f,0);
            Anim.SetBool("Switch", true);
            }
        else
            {
        Model.localEulerAngles = Vector3.zero;
        Anim.SetBool("Switch", false);
            }


        LandAngleObj.localEulerAngles = Vector3.zero;
        // Alignment runs before RidingOn, so the slide probe starts from the aligned pose.
        InstantAlignWithGround();

        GameObject RidObj = RidingOn();
        if (RidObj != null && RidObj.layer == 8) //Slide
        {
            // On a slide, the lean at touchdown picks the slide code and the combo keeps running;
            // on normal ground a lean starts a manual, and with no lean the combo is banked.
            int Man = CheckForManual();
            GetRightSlide(RidObj, Man);
            SlideObj = RidObj;
            }
        else
            {
            int Man = CheckForManual();
            PressedManual(Man);
            if(Man==0)
                AddCurrentPointsToTotalPoints(); //no manual
            }





        Anim.SetBool("Fly", false);
        if(SoundEffects == 1 && !LandSound.isPlaying)
        LandSound.Play();
        



        }
    /// <summary>
    /// Rounds the combo to the nearest whole point (123.4 becomes 123), sends it to MapToMenuObj
    /// and starts a new combo at 0.
    /// </summary>
    void AddCurrentPointsToTotalPoints()
        {
        int Diff = Mathf.RoundToInt(CurrentPoints);
        MapToMenuObj.AddTotalPoints(Diff);
        CurrentPoints = 0f;
        }
    /// <summary>
    /// Crash handling. The panels are hidden on every call; only the first call, until respawn,
    /// notifies MapToMenuObj, spawns the ragdoll, starts the two-second respawn, drops the combo
    /// and resets Animator, physics and model pose.
    /// </summary>
    void Fall()
        {
        CanvasTricks1.Disable();
        CanvasTricks2.Disable();

        if(Falling)
            return;
        Falling = true;
        MapToMenuObj.Fallen();
        // DoRagDoll must run before ResetAfterFall, because that coroutine zeroes CurrentSpeed
        // before its first yield and the ragdoll's push scales with CurrentSpeed. It also runs
        // before Model's rotation is zeroed, so the ragdoll copies the crash pose.
        DoRagDoll();
        StartCoroutine(ResetAfterFall());

        PressingTrick = 0;
        CurrentPoints = 0f;
        if (SlideObj)
            {
            SlideObj.GetComponent<BoxCollider>().enabled = false;
            StartCoroutine(ReEnableSlideColliderIn(SlideObj));
            }
        SlideObj = null;



        Anim.SetInteger("Trick", 0);
        Anim.SetBool("Fly",false);
        Anim.SetBool("Switch",false);
        Anim.SetInteger("Manual", 0);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        LandAngleObj.localEulerAngles = Vector3.zero;
        Model.localEulerAngles = Vector3.zero;
        DriveSound.Stop();
        // Plays RideForward on the hidden model, so it is already in the riding pose when shown
        // again.
        Anim.Play("RideForward");

        }
    /// <summary>
    /// Stops the rider at once and waits two seconds. It then centres x, or moves the rider to
    /// SpecialRespawn's first child, faces down the track, destroys the first object tagged
    /// RagDoll, shows the models again and clears Falling. Speed stays 0 until the next frame's
    /// GainOrLooseSpeed raises it to MinimumSpeed.
    /// </summary>
    IEnumerator ResetAfterFall()
        {
        CurrentSpeed = 0f;
        yield return new WaitForSeconds(2f);
        Vector3 Pos = transform.position;
        Pos.x = 0f;//reset sideways
        transform.position = Pos;
        if (SpecialRespawn)
        {
        transform.position = SpecialRespawn.transform.GetChild(0).position; //Only one child!!
        SpecialRespawn = null;
        }

        transform.eulerAngles = new Vector3(0f, 180f, 0f);

        GameObject Rag = GameObject.FindWithTag("RagDoll");
        Destroy(Rag);
        Characters[CurrentSelectedChar].GetComponent<Renderer>().enabled = true;
        Bikes[CurrentBikeModel].GetComponent<Renderer>().enabled = true;

        Falling = false;
        }
    /// <summary>
    /// Banks the combo, then sets GameOver so Update stops reading input and coasts to a stop, and
    /// reports the end to MapToMenuObj.
    /// </summary>
    public void ReachedTheEnd()
        {
        GameOver = true;

        AddCurrentPointsToTotalPoints();

        CanvasTricks1.Disable();
        CanvasTricks2.Disable();

        PressingTrick = 0;
        SlideObj = null;
        Anim.SetInteger("Trick", 0);
        Anim.SetBool("Fly",false);
        Anim.SetBool("Switch",false);
        Anim.SetInteger("Manual", 0);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        MapToMenuObj.ReachedTheEnd();
        }
    /// <summary>
    /// Casts 0.8 forward from 0.25 above the pivot against GroundLayer, ignoring triggers. A
    /// surface whose normal y lies within ±0.1 is a wall and causes Fall; floors and slopes, with
    /// larger normal y, are passed.
    /// </summary>
    void CheckForObstacle()
        {

        //Raycast from mid front
        Vector3 Origin = transform.position;
        Origin.y += 0.25f;

        RaycastHit Hit;
        if(Physics.Raycast(Origin, transform.forward, out Hit, 0.8f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
        {
            if (Hit.normal.y > -0.1f && Hit.normal.y < 0.1f)
            {
            Fall();
            }
        }
        }
    /// <summary>
    /// Moves forward by CurrentSpeed × deltaTime every frame, even under the tutorial lock, then
    /// changes speed by −0.3 per second plus 0.12 per second per degree of pitch. Pitch from
    /// eulerAngles.x is wrapped to −180..180, and a positive x tips the nose down, so a 10°
    /// downhill adds 1.2 per second and a 10° climb takes 1.2 away. Speed is then held between
    /// MinimumSpeed and MaxSpeed.
    /// </summary>
    void GainOrLooseSpeed()
    {

     

            transform.Translate(Vector3.forward * CurrentSpeed * Time.deltaTime);
        

        //Apply
        if (LockForTutorial)
            return;
        CurrentSpeed -= Time.deltaTime * LooseSpeedRate;//BasicLoose

            float tig = transform.eulerAngles.x;
            if (tig > 180f)
                tig -= 360f;
            
            
            float TakeAway = tig * 0.12f * Time.deltaTime;
            CurrentSpeed += TakeAway;
            if (CurrentSpeed < MinimumSpeed)
                {
                CurrentSpeed = MinimumSpeed;
                }
            if (CurrentSpeed > MaxSpeed)
            CurrentSpeed = MaxSpeed;

            // Wheel animation speed is CurrentSpeed/7, so 7 units per second plays it at rate 1.
            float WheelSpeed = CurrentSpeed / 7f; 
            Anim.SetFloat("WheelSpeed", WheelSpeed);



        }
    IEnumerator ResetSpeedAnim()
        {
        yield return new WaitForSeconds(0.3f);
        Anim.SetFloat("Speed", 0f);
        }
    /// <summary>
    /// Turns the rider toward a level pose with the same heading, at most RetOpILuftenFart (60)
    /// degrees per second, and clears any angular velocity left by physics.
    /// </summary>
    void RetOpILuften()
        {
        //Align rotation
        Vector3 ToPoint = transform.forward;
        ToPoint.y = 0;


        ToPoint = ToPoint.normalized;
        
        Quaternion rot = Quaternion.FromToRotation(transform.forward, ToPoint) * transform.rotation;
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Time.deltaTime * RetOpILuftenFart);       

        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        }
    /// <summary>
    /// Works only on the ground: x moves by MoveDir over 0.5 s through TransitionToSide, and a
    /// request made in the air is dropped.
    /// </summary>
    public void RequestMoveToSide(float MoveDir)
        {
        if(Grounded)
            {
            Vector3 ToPoint = transform.position;
            ToPoint.x += MoveDir;
            StartCoroutine(TransitionToSide(ToPoint, .5f));
            }
        }
    /// <summary>
    /// Puts the rider on x = 0 with yaw 180 and no roll, keeping height, distance along the track
    /// and pitch.
    /// </summary>
    void ForcePositionAndRotation()
        {

        transform.position = new Vector3(0f, transform.position.y, transform.position.z);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, 180, 0f);
        }
        /// <summary>
        /// Turns Model by one half-turn per call, lerped over the airtime predicted when it starts,
        /// so the turn ends about at touchdown; each half-turn adds 80 × the multiplier, rounded.
        /// An extra half-turn is accepted only if (halves already added + 1) × 180 ≤ TimeLeftToLand
        /// × MaxRotationSpeed: with 0.5 s left at 450 degrees per second, 180 ≤ 225 allows one.
        /// Once accepted, the lerp restarts from the current angle toward the extended target over
        /// the remaining airtime.
        /// </summary>
        IEnumerator Rotate(int dir)
        {
            Rotating = true;

        float TimeLeft = TimeLeftToLand;
        float newy = 0f; 
            float t = 0f;
            float WasRot = Model.localEulerAngles.y;
            float StartRot = Model.localEulerAngles.y;
            float RotatedAmount = 0f;
            float WantedRot = WasRot + 180 * dir;

            int RotationsAdded = 0;
        CurrentPoints += Mathf.RoundToInt(80 * PointMultiplierFromStyle());//one rot
        while (t < 1f)
                {
                if (AddRotationState == 2 ) //Add a rotation!
                {
                    float LeftRot = RotationsAdded * 180 + 180;
                   float CanRot = TimeLeftToLand * MaxRotationSpeed;
                    AddRotationState = 1;
                    if (LeftRot <= CanRot)
                {
                    WantedRot += 180 * dir;
                    WasRot = StartRot +RotatedAmount;
                    Model.localEulerAngles = new Vector3(0f, WasRot, 0f);
                    CurrentPoints += Mathf.RoundToInt(80 * PointMultiplierFromStyle()); //While rotating add to points
                    t = 0f;
                    TimeLeft = TimeLeftToLand;
                    RotationsAdded++;

                }
                }
                    // Lerp clamps t to 1, and the final assignment sets the exact target. For
                    // example, dir −1 from 0 ends at −180, which reads back as 180, so Land's snap
                    // makes the rider land switch.
                    t += Time.deltaTime / TimeLeft;
                    newy = Mathf.Lerp(WasRot, WantedRot, t);
                    RotatedAmount = newy - StartRot;
                Model.localEulerAngles = new Vector3(0f, newy, 0f);
                    // WaitForEndOfFrame resumes the turn once per frame, after rendering.
                    yield return new WaitForEndOfFrame();
                }
        AddRotationState = 0;
        Model.localEulerAngles = new Vector3(0f, WantedRot, 0f);
            
        Rotating = false;
        }
    /// <summary>
    /// Simulates the jump in 0.1 s steps, up to 50 steps (5 s): speed decays as in GainOrLooseSpeed
    /// without the pitch term, vertical speed gains gravity each step, and a Linecast between
    /// consecutive points looks for the touchdown. The rider's rotation is eased toward level
    /// during the loop and restored at the end. Any hit sets TimeLeftToLand to 0.1 × the step; an
    /// upward-facing hit on normal ground, or on a slide collider while descending, also schedules
    /// the touchdown and ends the loop. With no hit, TimeLeftToLand is left unchanged.
    /// </summary>
    void CalculateLanding() //Send raycast to the ground!
        {
        Quaternion StartRot = transform.rotation;

        //Simulate position
        Vector3 StartPos = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
        StartPos += transform.forward * CurrentSpeed * 0.05f;

        Vector3 RealStartPos = StartPos;

        //Check if hit ground after creating a new one. If yes, check what it hit.
        float SimuSpeed = CurrentSpeed;
        // Example: a vertical speed of 4 with gravity −11.5 moves y by 0.285, 0.17, 0.055, −0.06,
        // −0.175, −0.29 and −0.405 per step, so flat ground at takeoff height is first crossed at
        // step 6, giving 0.6 s.
        float SimuVerSpeed = GetComponent<Rigidbody>().velocity.y;

        NextLandIsGrind = false;
        GrindWantSpecial = 0;
        float Interval = 0.1f;
        for (int i = 0; i < 50; i++)
            {
            if(SimuSpeed > 0f)
                {
                SimuSpeed -= Interval*LooseSpeedRate;
                if(SimuSpeed < MinimumSpeed)
                    {
                    SimuSpeed = MinimumSpeed;
                    }
                }
            //Rotate to Slope
            if(transform.up !=  Vector3.up)
                {


                Vector3 ToPoint = transform.forward;
                ToPoint.y = 0;
                ToPoint = ToPoint.normalized;
        
                Quaternion rot = Quaternion.FromToRotation(transform.forward, ToPoint) * transform.rotation;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Interval * RetOpILuftenFart);       


                }
            
            StartPos += transform.forward * SimuSpeed * Interval;
            SimuVerSpeed += Interval * Physics.gravity.y;
            StartPos.y += Interval * SimuVerSpeed;

            RaycastHit Hit;
            // The Linecast uses the default layer mask and trigger setting, so with default
            // physics settings it also reports trigger colliders, which the ground raycasts
            // ignore.
            if (i > 0 && Physics.Linecast(RealStartPos, StartPos, out Hit)) //Is close to ground
                {
                //Calculate what part
                TimeLeftToLand = Interval * i;


                if(Hit.normal.y >= 0f) //Normal
                    {
                    if(Hit.transform.gameObject.layer == 8) //Slide
                        {
                        // Descending onto a slide: the collider turns solid 0.1 s before contact,
                        // x glides to the collider's x, and the rider aligns to it at contact.
                        if((StartPos - RealStartPos).y < 0)
                            {
                            NextLandIsGrind = true;
                            StartCoroutine(MakeTriggerNonTriggerIn(Hit.transform.gameObject, Interval * i));
                            StartCoroutine(TransitionToSide(Hit.transform.position, Interval * i));
                            StartCoroutine(WaitAlignWithGround(Interval * i));
                            break;
                            }
                        }
                    else
                        {
                        // On normal ground, x glides back to 0 over the airtime, and the rider
                        // aligns to the ground at contact.
                        Vector3 RotToAim = new Vector3(Hit.normal.x, 180f, Hit.normal.z);
                        transform.eulerAngles = RotToAim;
                        StartCoroutine(TransitionToSide(Vector3.zero , Interval * i));
                        StartCoroutine(WaitAlignWithGround(Interval * i));
                        break;
                        }
                    }


                }
            // Each step's end point becomes the start of the next Linecast.
            RealStartPos = StartPos;
            }
        //Reset 
        transform.rotation = StartRot;
        }
    /// <summary>
    /// Waits until 0.1 s before the predicted contact, then makes the collider solid so the ground
    /// raycasts, which ignore triggers, can land on it; NonTriggerAll is also called on its
    /// SlideColliderScript when one is present.
    /// </summary>
    IEnumerator MakeTriggerNonTriggerIn(GameObject Obj, float WaitFor)
        {
        yield return new WaitForSeconds(WaitFor - 0.1f);
        Obj.GetComponent<BoxCollider>().isTrigger = false; //Ignore collider
        SlideColliderScript scs = Obj.GetComponent<SlideColliderScript>();
        if(scs)
            {
            scs.NonTriggerAll();
            }

        }
    /// <summary>
    /// Moves only x, from its value when the coroutine starts to the target's x, over
    /// TransitionTime seconds; Lerp clamps t, so the last frame lands exactly on the target.
    /// </summary>
    IEnumerator TransitionToSide(Vector3 Position, float TransitionTime)
        {
        Vector3 CurrentPos = transform.position;
        float newx = 0f;
        float t = 0f;
        while (t < 1f)
            {
            // x moves over TransitionTime seconds; y and z are left to the rest of the movement code.
            t += Time.deltaTime / TransitionTime;
            newx = Mathf.Lerp(CurrentPos.x, Position.x, t);
            transform.position = new Vector3(newx, transform.position.y, transform.position.z);
            yield return new WaitForEndOfFrame();
            }
        
        }
    /// <summary>
    /// Uses two probes along −up. The front probe starts 0.5 up and 0.5 ahead and reaches 0.1 below
    /// the pivot; if it misses, the back probe starts 0.3 behind and reaches pivot level. A hit
    /// with normal y under 0.2 means not grounded and resets rotation to (0, 180, 0). A non-slide
    /// hit while sliding ends the slide through Land. A hit closer than 0.4 lifts the rider so the
    /// surface is 0.5 below the probe origin, at the pivot: a hit at 0.3 lifts by 0.2.
    /// </summary>
    void IsGrounded()
        {
        Vector3 Origin = transform.position + transform.up * 0.5f;
        Origin += transform.forward * 0.5f;
        RaycastHit Hit;
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.6f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            if (Hit.normal.y < 0.2f)
                {
                Grounded = false;
                transform.eulerAngles = new Vector3(0f, 180f, 0f);
                return;
                }
            if (Sliding != 0)
                if (Hit.transform.gameObject.layer != 8) //Not slide
                    {
                    Sliding = 0;
                    Anim.SetInteger("Slide", 0);
                    Land();
                    }
            if (Hit.distance < 0.4f)
                {
                //Move up Little bit
                float MoveUp = 0.5f - Hit.distance;
                transform.position = new Vector3(transform.position.x, transform.position.y + MoveUp, transform.position.z);
                }
            Grounded = true;
            
            return;
            }
        Origin += transform.forward *-0.8f ; //Back
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.5f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            if (Hit.normal.y < 0.2f)
                {
                Grounded = false;
                transform.eulerAngles = new Vector3(0f, 180f, 0f);
                return;
                }
            if (Sliding != 0)
                if (Hit.transform.gameObject.layer != 8) //Not slide
                    {
                    Sliding = 0;
                    Anim.SetInteger("Slide", 0);
                    Land();
                    }
            if (Sliding != 0)
                {
                // Only the back probe turns a sliding rider to face along the slide collider's
                // −forward, with up set to the hit normal.
                transform.rotation = Quaternion.LookRotation(Hit.transform.forward * -1f, Hit.normal);
                }
            if (Hit.distance < 0.4f)
                {
                //Move up Little bit
                float MoveUp = 0.5f - Hit.distance;
                transform.position = new Vector3(transform.position.x, transform.position.y + MoveUp, transform.position.z);
                }
            Grounded = true;
            return;
            }





        Grounded = false;
        }
    /// <summary>
    /// Returns the object under the rider from a front probe, 0.4 up and 0.4 ahead with a 0.5
    /// reach, 0.1 below the pivot, or else from a back probe 0.4 behind; returns null when neither
    /// hits GroundLayer. Callers test for layer 8 to find slides.
    /// </summary>
    GameObject RidingOn()
        {
        Vector3 Origin = transform.position + transform.up * 0.4f;
        Origin += transform.forward * 0.4f;
        RaycastHit Hit;
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.5f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            return Hit.transform.gameObject;
            }
        Origin += transform.forward *-0.8f ; //Back
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.5f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            return Hit.transform.gameObject;
            }
        return null;
        }

    /// <summary>
    /// Delays InstantAlignWithGround until the predicted touchdown.
    /// </summary>
    IEnumerator WaitAlignWithGround(float wait)
        {
        yield return new WaitForSeconds(wait);
        InstantAlignWithGround();
        }


    /// <summary>
    /// Turns up onto the surface normal and puts the pivot on the surface. The front probe hits
    /// about 0.4 ahead of the pivot, so the rider is moved back 0.4 from the hit point; the back
    /// probe hits 0.4 behind, so the rider is moved forward 0.4. Each probe reaches 0.2 below the
    /// pivot, and with no hit nothing changes.
    /// </summary>
    void InstantAlignWithGround()
        {
        Vector3 Origin = transform.position + transform.up * 0.4f;
        Origin += transform.forward * 0.4f;
        RaycastHit Hit;
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.6f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            transform.rotation = Quaternion.FromToRotation(transform.up, Hit.normal) * transform.rotation;
            transform.position = Hit.point;
            transform.position -= transform.forward * 0.4f;
            return;
            }
        Origin += transform.forward *-0.8f ; //Back
        if (Physics.Raycast(Origin, -transform.up, out Hit, 0.6f, GroundLayer,QueryTriggerInteraction.Ignore)) //Hit a cube
            {
            transform.rotation = Quaternion.FromToRotation(transform.up, Hit.normal) * transform.rotation;
            transform.position = Hit.point;
            transform.position += transform.forward * 0.4f;
           return;
            }
        }
    /// <summary>
    /// Spawns the ragdoll prefab at Model's pose and activates its children named like Model's
    /// active children, except rig, so it shows the same character and bike parts. It then hides
    /// the real renderers and copies each rig bone's pose by index, so both rig/root hierarchies
    /// must list bones in the same order, with at least as many in the ragdoll. Bones whose names
    /// start with Collider are skipped.
    /// </summary>
    void DoRagDoll()
        {
        Transform RagDoll = GameObject.Instantiate(RagDollPfb, Model.position, Model.rotation).transform;
        for(int i = 0; i < Model.childCount; i++)
            {
            if(Model.GetChild(i).gameObject.activeInHierarchy && !Model.GetChild(i).name.Equals("rig"))
                {
                RagDoll.Find(Model.GetChild(i).name).gameObject.SetActive(true);
                }
            }
        Characters[CurrentSelectedChar].GetComponent<Renderer>().enabled = false;
        Bikes[CurrentBikeModel].GetComponent<Renderer>().enabled = false;

        Transform RigOld = Model.Find("rig/root");
        Transform[] TRGsOld = RigOld.GetComponentsInChildren<Transform>(); //Old transform
        Transform[] TRGs = RagDoll.Find("rig/root").GetComponentsInChildren<Transform>(); //New

        for(int i = 0; i < TRGsOld.Length; i++)
            {
            if (!TRGsOld[i].name.StartsWith("Collider"))
                {
                TRGs[i].position = TRGsOld[i].position;
                TRGs[i].rotation = TRGsOld[i].rotation;
                if (TRGs[i].GetComponent<Rigidbody>())
                    {
                    // Each ragdoll rigidbody is pushed forward with 80 × CurrentSpeed, and the
                    // scooter part with 140 × CurrentSpeed, so at speed 5 the pushes are 400 and
                    // 700.
                    TRGs[i].GetComponent<Rigidbody>().AddForce(transform.forward * 80 * CurrentSpeed);

                    }
                if (TRGs[i].GetComponent<CharacterJoint>())
                    {
                    TRGs[i].GetComponent<CharacterJoint>().enablePreprocessing = false;
                    TRGs[i].GetComponent<CharacterJoint>().enableProjection = true;
                    }
                }
            }
        GameObject OldBoard = RagDoll.Find("rig/root/scooter").gameObject;
        OldBoard.GetComponent<Rigidbody>().AddForce(transform.forward * 140 * CurrentSpeed);

        }
    

    /// <summary>
    /// Public entry for a crash triggered from outside; it behaves exactly like Fall.
    /// </summary>
    public void StairFall()
        {
        Fall();
        }
    }
