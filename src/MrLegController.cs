/*
 * Drives a two-legged character from stick and bumper input on every fixed step. A Verlet body of
 * three particles (0 the body centre, 1 and 2 the feet, joined by two length constraints) carries
 * the motion, and a second Verlet system poses hips, knees, feet and eyes for display.
 * UpdatePlatformControls turns input into offsets from the body for each foot. With no grip the
 * feet are placed at those offsets; a gripping foot is pinned to its surface and the body is moved
 * instead, so the stick pushes the body off that foot. FixedUpdate fixes the order in which grips,
 * friction, knee collision, both Verlet steps and the graphics copy run.
 */
using UnityEngine;

/// <summary>
/// Physics particle 1, called the right foot here, hangs from the hip point on the
/// -UniversalRightDir side (IK particles 0 hip, 1 knee, 2 foot). Physics particle 2, the left foot,
/// hangs from the +UniversalRightDir side (IK particles 3, 4, 5). IK particles 6 and 8 sit beside
/// the body, 7 and 9 hang from them as the eyes, and 10 is the smoothed body node.
/// </summary>
public class MrLegController : GameCharacter
{
    private const int      maxSections = 6;
    private const int      maxVerts = 36;    
    
    public GameObject body;
    public GameObject rEye;
    public GameObject lEye;
    public GameObject rKnee;
    public GameObject lKnee;
    public LeggyPhysical rFoot;
    public LeggyPhysical lFoot;
    public GameObject rHip;
    public GameObject lHip;
    GravityCentre  _gravCentre;
    public FollowCam2D _Camera;   /// Holds reference to camera that's in our scene
    /// <summary>
    /// Latch timers for UpdatePlatformControls; they are only ever set to 1.1 or 0 and never
    /// advanced, so a value of at least 1 means the bumper was seen while that stick was held up.
    /// </summary>
    float LHeldUpTimer;
    float RHeldUpTimer;
    /// <summary>
    /// Body simulation: constraint 0 joins particle 0 to foot particle 1 and constraint 1 joins it
    /// to foot particle 2; UpdatePlatformControls rewrites both lengths every step.
    /// </summary>
    VerletSystem phyiscsSystem = new VerletSystem();
    /// <summary>
    /// Display-only system rebuilt each step from phyiscsSystem; its knee particles are recomputed
    /// analytically after it steps.
    /// </summary>
    VerletSystem IKSystem = new VerletSystem();
    /// <summary>
    /// Offsets from the body to each foot, carried between steps; UpdatePlatformControls eases from
    /// them and stores the final offsets back here.
    /// </summary>
    Vector3 leftTarget = new Vector3(0.0F, 0.0F, 0.0F);
    Vector3 rightTarget = new Vector3(0.0F, 0.0F, 0.0F);
    /// <summary>
    /// Hip-to-knee and knee-to-foot lengths, shared by the IK chain constraints and by
    /// CalculateKneePos.
    /// </summary>
    float _UpperArmLength = 2.4F;
    float _LowerArmLength = 2.5F;
    controls _controls = new controls();
    public bool _LockFootX = false;      // Lock foot movement back/forward on X
    public LegsBalloonAI _AIController;
    /// <summary>
    /// Added only to displayed positions in FixedUpdate; simulated positions never include it.
    /// </summary>
    public float GraphicZedOffset;
    public SkinnedMeshRenderer legsRenderer;

    /// <summary>
    /// Per-foot offsets built from input, gravity and caps, before the base stance is added;
    /// rebuilt on every UpdatePlatformControls call.
    /// </summary>
    Vector2 leftDelta = new Vector3(0.0F, 0.0F, 0.0F);
    Vector2 rightDelta = new Vector3(0.0F, 0.0F, 0.0F);
    /// <summary>
    /// Shared body velocity for one step: CalculateAverageVel fills it, a single-foot grip adds the
    /// body's shift, and SetAverageVel writes it into the old positions of all three particles.
    /// </summary>
    Vector3 _averageVel = Vector3.zero;
    /// <summary>
    /// Position the body graphic is drawn at, taken from the smoothed IK node.
    /// </summary>
    Vector3 BodyPos = Vector3.zero;
    Vector3 SmoothBodyNode = Vector3.zero;
    /// <summary>
    /// Gravity frame eased toward the GravityCentre's direction at the body each step; stance, caps
    /// and hip points are measured in it.
    /// </summary>
    Vector3 UniversalUpDir = Vector3.up;
    Vector3 UniversalRightDir = Vector3.right;
    /// <summary>
    /// Grip bias per foot: UniversalUpDir while the grip point is above the body, otherwise zero;
    /// added to the foot delta at 0.45 scale.
    /// </summary>
    Vector2 _rFootGrabAxis = Vector3.zero;
    Vector2 _lFootGrabAxis = Vector3.zero;
    /// <summary>
    /// Surface normals recorded when a grip starts; the push-off rules project the foot delta onto
    /// them.
    /// </summary>
    Vector2 _rFootGrabNormal = Vector3.zero;
    Vector2 _lFootGrabNormal = Vector3.zero;
    /// <summary>
    /// Each foot's safe position from the previous step and whether it stood on ground then;
    /// friction holds a standing foot near its earlier sideways position.
    /// </summary>
    Vector3 _prevrFootPos = Vector3.zero;
    bool _prevrOnGround = false;

    Vector3 _prevlFootPos = Vector3.zero;
    bool _prevlOnGround = false;

    /// <summary>
    /// Grip point per foot, stored in the gripped object's rotation frame relative to its origin.
    /// </summary>
    Vector3 _prevrFootRelGrabPos;
    Vector3 _prevlFootRelGrabPos;
    /// <summary>
    /// Last gripped objects; only read while the matching grip flag is true.
    /// </summary>
    Transform rGrabObject;
    Transform lGrabObject;
    bool _lGrab = false;
    bool _rGrab = false;
    /// <summary>
    /// Fraction of the way, from 0 to 1, a standing foot is pulled back toward its previous
    /// sideways position each step.
    /// </summary>
    float FootStiffness = 0.6f;

    /// <summary>
    /// Accumulators for FixFootGroundFriction: summed correction from standing feet and how many
    /// feet added one; cleared at the end of each call.
    /// </summary>
    int shiftHits = 0;
    Vector3 PostShiftTotal = Vector3.zero;

    void Start()
    {

        // The controls copy PlayerID only here and in RefreshPlayerID, so a later change needs
        // RefreshPlayerID.
        _controls.PlayerID = PlayerID;
        // Falls back to the first FollowCam2D in the scene; UpdatePlatformControls reads
        // _Camera.mode every step and needs one.
        if (_Camera == null)
        {
            _Camera = FindObjectOfType<FollowCam2D>();
        }



        // Chosen so that (0, 5, 0) + zeroOff equals transform.position: the body starts at the
        // object and the feet at (-1, -5, 0) and (1, -5, 0) from it.
        Vector3 zeroOff = transform.position - new Vector3(0, 5, 0);
        _gravCentre = FindObjectOfType<GravityCentre>();
        // The code below indexes particles 0 to 2 and constraints 0 and 1 of the body system, and
        // particles 0 to 10 and constraints 0 to 5 of the IK system.
        phyiscsSystem.Init(0, 3, 2);
        IKSystem.Init(0, 11, 6);
        phyiscsSystem.m_Particles[0].m_Radius = 0.9f;
        phyiscsSystem.m_Particles[0].m_OldPos = new Vector3(0, 5, 0) + zeroOff;
        phyiscsSystem.m_Particles[0].m_CurrentPos = new Vector3(0, 5, 0) + zeroOff;
        // Current, old and safe positions start at the same point, so each particle begins at
        // rest.
        phyiscsSystem.m_Particles[0].ForceSafePos(phyiscsSystem.m_Particles[0].m_OldPos);
        phyiscsSystem.m_Particles[1].m_OldPos = new Vector3(-1, 0, 0) + zeroOff;
        phyiscsSystem.m_Particles[1].m_CurrentPos = new Vector3(-1, 0, 0) + zeroOff;
        phyiscsSystem.m_Particles[1].ForceSafePos(phyiscsSystem.m_Particles[1].m_OldPos);
        phyiscsSystem.m_Particles[2].m_OldPos = new Vector3(1, 0, 0) + zeroOff;
        phyiscsSystem.m_Particles[2].m_CurrentPos = new Vector3(1, 0, 0) + zeroOff;
        phyiscsSystem.m_Particles[2].ForceSafePos(phyiscsSystem.m_Particles[2].m_OldPos);
        // The 2.0 lengths are only a start; UpdatePlatformControls replaces them every step.
        phyiscsSystem.m_Constraints[0].m_ParticleA = phyiscsSystem.m_Particles[0];
        phyiscsSystem.m_Constraints[0].m_ParticleB = phyiscsSystem.m_Particles[1];
        phyiscsSystem.m_Constraints[0].m_Length = 2.0F;
        phyiscsSystem.m_Constraints[1].m_ParticleA = phyiscsSystem.m_Particles[0];
        phyiscsSystem.m_Constraints[1].m_ParticleB = phyiscsSystem.m_Particles[2];
        phyiscsSystem.m_Constraints[1].m_Length = 2.0F;

        // Every IK particle starts on the body; CopyToIKSystem then moves hips, feet, eye anchors
        // and eyes, leaving knees 1 and 4 and node 10 on the body until the first step.
        IKSystem.m_Particles[0].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[1].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[2].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[3].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[4].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[5].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[6].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[7].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[8].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[9].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[10].m_OldPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[0].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[1].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[2].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[3].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[4].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[5].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[6].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[7].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[8].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[9].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        IKSystem.m_Particles[10].m_CurrentPos = phyiscsSystem.m_Particles[0].m_OldPos;
        CopyToIKSystem();

        IKSystem.m_Particles[1].m_Mass = 0.01F;
        IKSystem.m_Particles[4].m_Mass = 0.01F;
        IKSystem.m_Particles[7].m_Mass = 0.01F;
        IKSystem.m_Particles[9].m_Mass = 0.01F;
        // Chains 0-1-2 and 3-4-5 are the legs, with upper length 2.4 and lower 2.5; 6-7 and 8-9
        // are the eye stalks of length 1.0.
        IKSystem.m_Constraints[0].m_ParticleA = IKSystem.m_Particles[0];
        IKSystem.m_Constraints[0].m_ParticleB = IKSystem.m_Particles[1];
        IKSystem.m_Constraints[1].m_ParticleA = IKSystem.m_Particles[1];
        IKSystem.m_Constraints[1].m_ParticleB = IKSystem.m_Particles[2];
        IKSystem.m_Constraints[2].m_ParticleA = IKSystem.m_Particles[3];
        IKSystem.m_Constraints[2].m_ParticleB = IKSystem.m_Particles[4];
        IKSystem.m_Constraints[3].m_ParticleA = IKSystem.m_Particles[4];
        IKSystem.m_Constraints[3].m_ParticleB = IKSystem.m_Particles[5];
        IKSystem.m_Constraints[4].m_ParticleA = IKSystem.m_Particles[6];
        IKSystem.m_Constraints[4].m_ParticleB = IKSystem.m_Particles[7];
        IKSystem.m_Constraints[5].m_ParticleA = IKSystem.m_Particles[8];
        IKSystem.m_Constraints[5].m_ParticleB = IKSystem.m_Particles[9];
        IKSystem.m_Particles[0].m_Damping = 0.5F;
        // IK feet 2 and 5 follow the simulated feet and are flagged NoCollision.
        IKSystem.m_Particles[2].NoCollision = true;
        IKSystem.m_Particles[3].m_Damping = 0.5F;
        IKSystem.m_Particles[5].NoCollision = true;
        IKSystem.m_Constraints[0].m_Length = _UpperArmLength;
        IKSystem.m_Constraints[1].m_Length = _LowerArmLength;
        IKSystem.m_Constraints[2].m_Length = _UpperArmLength;
        IKSystem.m_Constraints[3].m_Length = _LowerArmLength;
        IKSystem.m_Constraints[4].m_Length = 1.0F;
        IKSystem.m_Constraints[5].m_Length = 1.0F;
    }//end Start()

    /// <summary>
    /// Turns this step's input into two foot offsets, then moves either the feet or the body to
    /// match, and ends by setting both leg constraint lengths. With no grip the feet go to body
    /// plus target; with one grip the body goes to the gripping foot minus its target and the free
    /// foot follows; with two grips the body goes to the mean of the two implied positions. Runs
    /// after CalculateAverageVel and before SetAverageVel and DoFootGrabs, since it adds to
    /// _averageVel and expects gripped feet still at their grip points.
    /// </summary>
    void UpdatePlatformControls()
    {
        _controls.Update();

        // An attached AI overwrites the freshly read player input through the ref argument.
        if (_AIController)
        {
            _AIController.GetAIControls(ref _controls);
        }

        float max = 5.0F;

        bool gameLocked = false;
        // Input also counts as locked when no LevelLogic exists in the scene.
        LevelLogic logic = FindObjectOfType<LevelLogic>();
        if (!logic || logic.IsInputLocked())
        {
            gameLocked = true;
        }

        Vector2 cameraRight = Vector2.right;
        Vector2 cameraUp = Vector2.up;
        Vector2 rightDir = UniversalRightDir;
        Vector2 upDir = UniversalUpDir;
        // In Twist mode the sticks act along the camera's screen axes, otherwise along world x and
        // y; the caps below still use the gravity-based rightDir and upDir.
        if (_Camera.mode == FollowCam2D.CameraTrackMode.Twist)
        {
            cameraRight = _Camera.transform.right;
            cameraRight.Normalize();
            cameraUp = _Camera.transform.up;
            cameraUp.Normalize();
        }
        else
        {
            cameraRight = Vector2.right;
            cameraUp = Vector2.up;
        }

        bool lMod = false;
        bool rMod = false;
        // Zeros are written into _controls itself, so DoFootGrabs, which reads _controls later in
        // the step, also sees the bumpers released and drops any grip.
        if (gameLocked)
        {
            _controls.controlsRRight = 0.0F;
            _controls.controlsLRight = 0.0F;
            _controls.controlsRUp = 0.0F;
            _controls.controlsLUp = 0.0F;
            _controls.lMod = false;
            _controls.rMod = false;
        }
        lMod = _controls.lMod;
        rMod = _controls.rMod;

        Vector2 lfootControl = Vector3.zero;
        Vector2 rfootControl = Vector3.zero;
        float rRight = _controls.controlsRRight;
        float rUp = _controls.controlsRUp;
        float lRight = _controls.controlsLRight;
        float lUp = _controls.controlsLUp;

        // With _LockFootX on, the bumpers are ignored here and the horizontal axes are replaced by
        // a fixed lean of -0.2 for the right foot and 0.2 for the left.
        if (_LockFootX)
        {
            lMod = false;
            rMod = false;
            rRight = -0.2f;
            lRight = 0.2f;
        }


        // Latch: once the bumper is seen while the stick is up, the timer stays at 1.1 and rMod
        // stays true on later steps after release, until the up input drops to zero or below. Only
        // this local rMod is latched; DoFootGrabs reads _controls.rMod directly.
        if (RHeldUpTimer >= 1 || rMod)
        {
            RHeldUpTimer = 1.1f;
            rMod = true;
        }
        if (rUp <= 0)
        {
            RHeldUpTimer = 0.0f;
        }

        if (LHeldUpTimer >= 1 || lMod)
        {
            LHeldUpTimer = 1.1f;
            lMod = true;
        }
        if (lUp <= 0)
        {
            LHeldUpTimer = 0.0f;
        }
        // A full up push becomes 1.5, or 2.25 with the modifier held.
        lUp *= 1.5f;
        rUp *= 1.5f;

        if (rUp > 0)
        {
            if (rMod)
            {
                rUp *= 1.5f;
            }
        }
        if (lUp > 0)
        {
            if (lMod)
            {
                lUp *= 1.5f;
            }
        }

        // With the modifier, only positive right input on the right foot and negative right input
        // on the left foot are boosted by 1.45.
        if (rRight > 0)
        {
            if (rMod)
            {
                rRight *= 1.45f;
            }
        }

        if (lRight < 0)
        {
            if (lMod)
            {
                lRight *= 1.45f;
            }
        }

        rfootControl = cameraRight * rRight;
        rfootControl += cameraUp * rUp;

        lfootControl = cameraRight * lRight;
        lfootControl += cameraUp * lUp;

        // Example: full up stick with the bumper gives 1 x 2.25 x 2.5 = 5.625, which the clamp
        // below cuts to 5.
        rfootControl *= 2.5F;
        lfootControl *= 2.5F;
        rightDelta = rfootControl;
        leftDelta = lfootControl;

        if (leftDelta.magnitude > max)
        {
            leftDelta.Normalize();
            leftDelta *= max;
        }

        if (rightDelta.magnitude > max)
        {
            rightDelta.Normalize();
            rightDelta *= max;
        }

        //  Apply gravity.
        float gravRescale = 0.935f;
        // Constant downward pull of 0.935; with no input each delta is 0.935 along -upDir, which
        // passes every cap below unchanged.
        leftDelta -= gravRescale * upDir;
        rightDelta -= gravRescale * upDir;

        // While gripping, a grip point above the body adds 0.45 upward; see CalculateGrabAxis.
        if (_rGrab)
        {
            rightDelta += _rFootGrabAxis * 0.45f;
        }
        if (_lGrab)
        {
            leftDelta += _lFootGrabAxis * 0.45f;
        }


        // Caps on the component along upDir: at most 4 with the modifier, at most -0.1 without it,
        // so without the bumper the delta always points at least slightly downward.
        float UpResistTrig = -0.1f;
        float UpResistCap = 4.0f;
        if (lMod)
        {
            if (Vector2.Dot(leftDelta, upDir) > UpResistCap)
            {
                // Subtracting the excess along upDir sets the component exactly to the cap when
                // upDir has unit length.
                leftDelta -= (Vector2.Dot(leftDelta, upDir) - UpResistCap) * upDir;
            }
        }
        else
        {
            if (Vector2.Dot(leftDelta, upDir) > UpResistTrig)
            {
                leftDelta -= (Vector2.Dot(leftDelta, upDir) - UpResistTrig) * upDir;
            }
        }

        if (rMod)
        {
            if (Vector2.Dot(rightDelta, upDir) > UpResistCap)
            {
                rightDelta -= (Vector2.Dot(rightDelta, upDir) - UpResistCap) * upDir;
            }
        }
        else
        {
            if (Vector2.Dot(rightDelta, upDir) > UpResistTrig)
            {
                rightDelta -= (Vector2.Dot(rightDelta, upDir) - UpResistTrig) * upDir;
            }
        }

        // Lower bound: the downward component is limited to 2.25.
        float DownCap = -2.25f;
        if (Vector2.Dot(leftDelta, upDir) < DownCap)
        {
            leftDelta -= (Vector2.Dot(leftDelta, upDir) - DownCap) * upDir;
        }

        if (Vector2.Dot(rightDelta, upDir) < DownCap)
        {
            rightDelta -= (Vector2.Dot(rightDelta, upDir) - DownCap) * upDir;
        }

        // Each delta is limited to 2.5 toward its own foot's side (left foot +rightDir, right foot
        // -rightDir); movement toward the other side is not capped here.
        float SideCap = 2.5f;
        if (Vector2.Dot(leftDelta, rightDir) > SideCap)
        {
            leftDelta -= (Vector2.Dot(leftDelta, rightDir) - SideCap) * rightDir;
        }

        if (Vector2.Dot(rightDelta, rightDir) < -SideCap)
        {
            rightDelta -= (Vector2.Dot(rightDelta, rightDir) + SideCap) * rightDir;
        }

        // Push-off rules for a gripping foot, measured as how far -delta reaches along the
        // recorded surface normal; each rule raises that projection to its cap when it is smaller.
        // The body's position relative to the grip point picks the rule, and sideways rules need a
        // normal with more than 0.1 sideways component, vertical ones more than 0.1 upward
        // component.
        float DownOutTrig = 0.25f;
        float DownOutCap = 2.0f;
        float DownInCap = 3.0f;
        float UpOutCap = 0.5f;
        if (_lGrab)
        {
            // rToHip runs from the grip point to the body centre.
            Vector3 rToHip = phyiscsSystem.m_Particles[0].m_CurrentPos - GetLGrabPos();
            if (_lGrab && Vector2.Dot(-leftDelta, _lFootGrabNormal) < DownOutCap && Vector2.Dot(rToHip, rightDir) > 0.1f && Mathf.Abs(Vector3.Dot(_lFootGrabNormal, rightDir)) > 0.1f)
            {
                // With a unit normal the projection becomes exactly DownOutCap; e.g. a projection
                // of 0.5 becomes 2.0 by moving the delta 1.5 against the normal.
                leftDelta -= (DownOutCap - Vector2.Dot(-leftDelta, _lFootGrabNormal)) * _lFootGrabNormal;
            }
            if (_lGrab && Vector2.Dot(-leftDelta, _lFootGrabNormal) < DownOutTrig && Vector2.Dot(rToHip, rightDir) < -0.1f && Mathf.Abs(Vector3.Dot(_lFootGrabNormal, rightDir)) > 0.1f)
            {
                leftDelta -= (DownOutTrig - Vector2.Dot(-leftDelta, _lFootGrabNormal)) * _lFootGrabNormal;
            }
            if (_lGrab && Vector2.Dot(-leftDelta, _lFootGrabNormal) < DownInCap && Vector2.Dot(rToHip, upDir) < -0.1f && Mathf.Abs(Vector3.Dot(_lFootGrabNormal, upDir)) > 0.1f)
            {
                leftDelta -= (DownInCap - Vector2.Dot(-leftDelta, _lFootGrabNormal)) * _lFootGrabNormal;
            }
            if (_lGrab && Vector2.Dot(-leftDelta, _lFootGrabNormal) < UpOutCap && Vector2.Dot(rToHip, upDir) > 0.1f && Mathf.Abs(Vector3.Dot(_lFootGrabNormal, upDir)) > 0.1f)
            {
                leftDelta -= (UpOutCap - Vector2.Dot(-leftDelta, _lFootGrabNormal)) * _lFootGrabNormal;
            }
        }
        if (_rGrab)
        {
            Vector3 rToHip = phyiscsSystem.m_Particles[0].m_CurrentPos - GetRGrabPos();
            // Mirror of the left-foot rules, with the sideways tests flipped to the right foot's
            // side.
            if (_rGrab && Vector2.Dot(-rightDelta, _rFootGrabNormal) < DownOutCap && Vector2.Dot(rToHip, rightDir) < 0.1f && Mathf.Abs(Vector3.Dot(_rFootGrabNormal, rightDir)) > 0.1f)
            {
                rightDelta -= (DownOutCap - Vector2.Dot(-rightDelta, _rFootGrabNormal)) * _rFootGrabNormal;
            }
            if (_rGrab && Vector2.Dot(-rightDelta, _rFootGrabNormal) < DownOutTrig && Vector2.Dot(rToHip, rightDir) > -0.1f && Mathf.Abs(Vector3.Dot(_rFootGrabNormal, rightDir)) > 0.1f)
            {
                rightDelta -= (DownOutTrig - Vector2.Dot(-rightDelta, _rFootGrabNormal)) * _rFootGrabNormal;
            }
            if (_rGrab && Vector2.Dot(-rightDelta, _rFootGrabNormal) < DownInCap && Vector2.Dot(rToHip, upDir) < -0.1f && Mathf.Abs(Vector3.Dot(_rFootGrabNormal, upDir)) > 0.1f)
            {
                rightDelta -= (DownInCap - Vector2.Dot(-rightDelta, _rFootGrabNormal)) * _rFootGrabNormal;
            }
            if (_rGrab && Vector2.Dot(-rightDelta, _rFootGrabNormal) < UpOutCap && Vector2.Dot(rToHip, upDir) > 0.1f && Mathf.Abs(Vector3.Dot(_rFootGrabNormal, upDir)) > 0.1f)
            {
                rightDelta -= (UpOutCap - Vector2.Dot(-rightDelta, _rFootGrabNormal)) * _rFootGrabNormal;
            }
        }

        // Base stance: one unit toward the foot's own side plus the delta, times 1.5, then one
        // unit down. With no input the left target is 1.5 rightDir - 2.4025 upDir, about 2.83 from
        // the body.
        Vector3 leftFootTarget = rightDir * 1.0F + leftDelta;
        leftFootTarget *= 1.5f;
        Vector3 rightFootTarget = -rightDir * 1.0F + rightDelta;
        rightFootTarget *= 1.5f;

        leftFootTarget -= UniversalUpDir;
        rightFootTarget -= UniversalUpDir;

        // Targets stay at least 1 from the body centre; Unity's Normalize leaves a near-zero
        // vector at zero, so an exactly zero target stays zero.
        float minFootDist = 1.0F;
        Vector3 trimFoot = leftFootTarget;
        if (trimFoot.magnitude < minFootDist)
        {
            trimFoot.Normalize();
            leftFootTarget = trimFoot * minFootDist;
        }
        trimFoot = rightFootTarget;
        if (trimFoot.magnitude < minFootDist)
        {
            trimFoot.Normalize();
            rightFootTarget = trimFoot * minFootDist;
        }
        // Hip points in camera axes; the left target is measured from hipOffsetR and the right
        // from hipOffsetL, each on the foot's own side, and clamped to a reach of 5.
        Vector3 hipOffsetL = cameraUp * 0.275f - cameraRight * 1.0f;
        Vector3 hipOffsetR = cameraUp * 0.275f + cameraRight * 1.0f;

        Vector3 relativeVector = leftFootTarget - hipOffsetR;
        Vector3 relativeVector2 = rightFootTarget - hipOffsetL;
        float MaxFootLength = 5.0F;
        if (relativeVector.magnitude > MaxFootLength)
        {
            relativeVector.Normalize();
            relativeVector *= MaxFootLength;
            leftFootTarget = relativeVector + hipOffsetR;
        }
        if (relativeVector2.magnitude > MaxFootLength)
        {
            relativeVector2.Normalize();
            relativeVector2 *= MaxFootLength;
            rightFootTarget = relativeVector2 + hipOffsetL;
        }


        // Easing: a gripping foot's target covers 10% of the remaining gap per step, a free foot's
        // 20% plus a further 10% of what remains along UniversalUpDir.
        float normalStiff = 0.2F;
        float grabStiff = 0.1f;
        float grabUpDownStiff = 0.1f;

        Vector3 prevLeftTarget = leftTarget;
        Vector3 prevRightTarget = rightTarget;
        if (_lGrab)
        {
            Vector3 targetDistDelta = leftFootTarget - leftTarget;
            leftTarget = Vector3.Lerp(leftTarget, leftFootTarget, grabStiff);

            // The step is scaled by _timeFrac so easing keeps pace with the fixed rate, but never
            // goes past the gap. Example at a 0.02 s step: a 1-unit gap eased 0.2 becomes 0.24.
            Vector3 trueDelta = leftTarget - prevLeftTarget;
            trueDelta *= VerletParticle._timeFrac;
            if (trueDelta.sqrMagnitude > targetDistDelta.sqrMagnitude)
            {
                trueDelta = targetDistDelta;
            }
            leftTarget = prevLeftTarget + trueDelta;
        }
        else
        {
            Vector3 targetDistDelta = leftFootTarget - leftTarget;
            leftTarget = Vector3.Lerp(leftTarget, leftFootTarget, normalStiff);

            float ypos = (Vector3.Dot(leftFootTarget, UniversalUpDir) - Vector3.Dot(leftTarget, UniversalUpDir));
            leftTarget += ypos * grabUpDownStiff * UniversalUpDir;
            targetDistDelta += ypos * grabUpDownStiff * UniversalUpDir;

            Vector3 trueDelta = leftTarget - prevLeftTarget;
            trueDelta *= VerletParticle._timeFrac;
            if (trueDelta.sqrMagnitude > targetDistDelta.sqrMagnitude)
            {
                trueDelta = targetDistDelta;
            }
            leftTarget = prevLeftTarget + trueDelta;
        }

        if (_rGrab)
        {
            Vector3 targetDistDelta = rightFootTarget - rightTarget;
            rightTarget = Vector3.Lerp(rightTarget, rightFootTarget, grabStiff);

            Vector3 trueDelta = rightTarget - prevRightTarget;
            trueDelta *= VerletParticle._timeFrac;
            if (trueDelta.sqrMagnitude > targetDistDelta.sqrMagnitude)
            {
                trueDelta = targetDistDelta;
            }
            rightTarget = prevRightTarget + trueDelta;
        }
        else
        {
            Vector3 targetDistDelta = rightFootTarget - rightTarget;
            rightTarget = Vector3.Lerp(rightTarget, rightFootTarget, normalStiff);

            float ypos = (Vector3.Dot(rightFootTarget, UniversalUpDir) - Vector3.Dot(rightTarget, UniversalUpDir));
            rightTarget += ypos * grabUpDownStiff * UniversalUpDir;
            targetDistDelta += ypos * grabUpDownStiff * UniversalUpDir;

            Vector3 trueDelta = rightTarget - prevRightTarget;
            trueDelta *= VerletParticle._timeFrac;
            if (trueDelta.sqrMagnitude > targetDistDelta.sqrMagnitude)
            {
                trueDelta = targetDistDelta;
            }
            rightTarget = prevRightTarget + trueDelta;
        }

        leftFootTarget = leftTarget;
        rightFootTarget = rightTarget;



        // With stiffness 1 the Lerp calls below return their target unchanged.
        float stiffness = 1.0F;
        // No grip: feet jump to body plus target with old position equal to current, so they carry
        // no Verlet velocity into the physics step. DepenatrateKneesSpecial may pull them back, so
        // the targets are re-read from where they end.
        if (!_rGrab && !_lGrab)
        {
            Vector3 oldRFootpos = phyiscsSystem.m_Particles[1].m_CurrentPos;
            Vector3 oldLFootPos = phyiscsSystem.m_Particles[2].m_CurrentPos;

            Vector3 targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + rightFootTarget;
            phyiscsSystem.m_Particles[1].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[1].m_OldPos = phyiscsSystem.m_Particles[1].m_CurrentPos;

            targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + leftFootTarget;
            phyiscsSystem.m_Particles[2].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[2].m_OldPos = phyiscsSystem.m_Particles[2].m_CurrentPos;

            DepenatrateKneesSpecial(oldRFootpos, oldLFootPos);

            //Update constraints
            rightFootTarget = phyiscsSystem.m_Particles[1].m_CurrentPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            leftFootTarget = phyiscsSystem.m_Particles[2].m_CurrentPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
        }
        else if (_rGrab && !_lGrab)
        {
            Vector3 hipPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
            Vector3 targetPos = phyiscsSystem.m_Particles[1].m_CurrentPos - rightFootTarget;
            targetPos = phyiscsSystem.m_Particles[0].GetSafePositionPlus(targetPos, hipPos, phyiscsSystem.m_Particles[0].m_Radius);
            targetPos = Vector3.Lerp(hipPos, targetPos, stiffness);
            rightFootTarget = phyiscsSystem.m_Particles[1].m_CurrentPos - targetPos;

            _averageVel += targetPos - hipPos;


            phyiscsSystem.m_Particles[0].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[0].m_OldPos = phyiscsSystem.m_Particles[0].m_CurrentPos;

            // The free foot is placed at the new body plus its target via its own
            // GetSafePositionPlus, then placed again the same way after DepenatrateKnees may have
            // moved the body.
            targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + leftFootTarget;
            targetPos = phyiscsSystem.m_Particles[2].GetSafePositionPlus(targetPos, phyiscsSystem.m_Particles[2].m_CurrentPos, phyiscsSystem.m_Particles[2].m_Radius);
            leftFootTarget = targetPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            phyiscsSystem.m_Particles[2].m_CurrentPos = targetPos;


            DepenatrateKnees();

            //Update constraints
            rightFootTarget = phyiscsSystem.m_Particles[1].m_CurrentPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + leftFootTarget;
            targetPos = phyiscsSystem.m_Particles[2].GetSafePositionPlus(targetPos, phyiscsSystem.m_Particles[2].m_CurrentPos, phyiscsSystem.m_Particles[2].m_Radius);
            leftFootTarget = targetPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            phyiscsSystem.m_Particles[2].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[2].m_OldPos = phyiscsSystem.m_Particles[2].m_CurrentPos;
        }
        else if (!_rGrab && _lGrab)
        {
            Vector3 hipPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
            Vector3 targetPos = phyiscsSystem.m_Particles[2].m_CurrentPos - leftFootTarget;
            targetPos = Vector3.Lerp(hipPos, targetPos, stiffness);
            targetPos = phyiscsSystem.m_Particles[0].GetSafePositionPlus(targetPos, hipPos, phyiscsSystem.m_Particles[0].m_Radius);
            phyiscsSystem.m_Particles[0].logHits = true;
            leftFootTarget = phyiscsSystem.m_Particles[2].m_CurrentPos - targetPos;

            _averageVel += targetPos - hipPos;

            phyiscsSystem.m_Particles[0].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[0].m_OldPos = phyiscsSystem.m_Particles[0].m_CurrentPos;


            targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + rightFootTarget;
            targetPos = phyiscsSystem.m_Particles[1].GetSafePositionPlus(targetPos, phyiscsSystem.m_Particles[1].m_CurrentPos, phyiscsSystem.m_Particles[1].m_Radius);
            rightFootTarget = targetPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            phyiscsSystem.m_Particles[1].m_CurrentPos = targetPos;

            DepenatrateKnees();

            //Update constraints
            leftFootTarget = phyiscsSystem.m_Particles[2].m_CurrentPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            targetPos = phyiscsSystem.m_Particles[0].m_CurrentPos + rightFootTarget;
            targetPos = phyiscsSystem.m_Particles[1].GetSafePositionPlus(targetPos, phyiscsSystem.m_Particles[1].m_CurrentPos, phyiscsSystem.m_Particles[1].m_Radius);
            rightFootTarget = targetPos - phyiscsSystem.m_Particles[0].m_CurrentPos;
            phyiscsSystem.m_Particles[1].m_CurrentPos = targetPos;
            phyiscsSystem.m_Particles[1].m_OldPos = phyiscsSystem.m_Particles[1].m_CurrentPos;
        }
        else if (_rGrab && _lGrab)
        {
            Vector3 hipPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
            Vector3 targetPos = hipPos - rightFootTarget;
            targetPos = phyiscsSystem.m_Particles[0].GetSafePositionPlus(targetPos, hipPos, phyiscsSystem.m_Particles[0].m_Radius);
            rightFootTarget = phyiscsSystem.m_Particles[0].m_CurrentPos - targetPos;


            hipPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
            targetPos = hipPos - leftFootTarget;
            targetPos = phyiscsSystem.m_Particles[0].GetSafePositionPlus(targetPos, hipPos, phyiscsSystem.m_Particles[0].m_Radius);
            leftFootTarget = phyiscsSystem.m_Particles[0].m_CurrentPos - targetPos;

            hipPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
            Vector3 avaragePos = (phyiscsSystem.m_Particles[1].m_CurrentPos - rightFootTarget + (phyiscsSystem.m_Particles[2].m_CurrentPos - leftFootTarget)) / 2;
            avaragePos = Vector3.Lerp(hipPos, avaragePos, stiffness);

            rightFootTarget = -(avaragePos - phyiscsSystem.m_Particles[1].m_CurrentPos);
            leftFootTarget = -(avaragePos - phyiscsSystem.m_Particles[2].m_CurrentPos);

            phyiscsSystem.m_Particles[0].m_CurrentPos = avaragePos;
            phyiscsSystem.m_Particles[0].m_OldPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
        }
        // The final body-to-foot offsets are what the next call eases from.
        leftTarget = leftFootTarget;
        rightTarget = rightFootTarget;

        // Leg lengths become the target distances so the physics step holds the feet at this
        // reach.
        phyiscsSystem.m_Constraints[1].m_Length = leftFootTarget.magnitude;
        phyiscsSystem.m_Constraints[0].m_Length = rightFootTarget.magnitude;

    }//end UpdatePlatofmControls
    /// <summary>
    /// Mean of current minus old over the three body particles; e.g. displacements (0.3, 0), (0, 0)
    /// and (0, 0) give (0.1, 0).
    /// </summary>
    void CalculateAverageVel()
    {
        _averageVel = Vector3.zero;
        for (int i = 0; i < 3; i++)
        {
            _averageVel += phyiscsSystem.m_Particles[i].m_CurrentPos - phyiscsSystem.m_Particles[i].m_OldPos;
        }
        _averageVel /= 3;
    }
    /// <summary>
    /// Gives all three particles the same Verlet velocity by rewriting old positions, dropping
    /// relative motion between body and feet; DoFootGrabs, run afterwards, resets gripping feet to
    /// zero velocity.
    /// </summary>
    void SetAverageVel()
    {
        for (int i = 0; i < 3; i++)
        {
            phyiscsSystem.m_Particles[i].m_OldPos = phyiscsSystem.m_Particles[i].m_CurrentPos - _averageVel;
        }
    }
    /// <summary>
    /// Keeps each knee on one side of its hip-to-foot line by mirroring it across that line: the
    /// right chain (0, 1, 2) when the cross product's z is positive, the left chain (3, 4, 5) when
    /// it is negative. dist is the knee's signed offset along the left-hand perpendicular, so
    /// subtracting twice that lands on the mirror point. The branches differ only in the sign of
    /// the line's up component, so a line exactly perpendicular to UniversalUpDir is left alone.
    /// </summary>
    void FixUpJointIKPlus()
    {
        Vector3 spineDir = IKSystem.m_Particles[2].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos;
        spineDir.z = 0;
        spineDir.Normalize();
        Vector3 kneeDir = IKSystem.m_Particles[1].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos;
        kneeDir.z = 0;
        if (Vector3.Dot(spineDir, UniversalUpDir) < 0 && Vector3.Cross(spineDir, kneeDir).z > 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDir, normalPlane);
            IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * dist * 2.0F;
        }
        else if (Vector3.Dot(spineDir, UniversalUpDir) > 0 && Vector3.Cross(spineDir, kneeDir).z > 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDir, normalPlane);
            IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * dist * 2.0F;
        }

        spineDir = IKSystem.m_Particles[5].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos;
        spineDir.Normalize();
        kneeDir = IKSystem.m_Particles[4].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos;
        if (Vector3.Dot(spineDir, UniversalUpDir) < 0 && Vector3.Cross(spineDir, kneeDir).z < 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDir, normalPlane);
            IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * dist * 2.0F;
        }
        else if (Vector3.Dot(spineDir, UniversalUpDir) > 0 && Vector3.Cross(spineDir, kneeDir).z < 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDir, normalPlane);
            IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * dist * 2.0F;
        }
    }
    /// <summary>
    /// Variant that tests the line's x sign instead of its up component and moves the knee toward
    /// the line rather than mirroring it. Since kneeDirR is normalized, dist is the sine of the
    /// knee's angle off the line, and the knee moves by that sine; when the foot direction projects
    /// below 0.8 on the knee direction, it moves a further 0.5 the same way.
    /// </summary>
    void FixUpJointIK()
    {
        Vector3 spineDir = IKSystem.m_Particles[2].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos;
        spineDir.Normalize();
        Vector3 kneeDirR = IKSystem.m_Particles[1].m_CurrentPos - IKSystem.m_Particles[0].m_CurrentPos;
        Vector3 footDirR = IKSystem.m_Particles[2].m_CurrentPos - IKSystem.m_Particles[1].m_CurrentPos;
        kneeDirR.Normalize();
        if (spineDir.x < 0 && Vector3.Cross(spineDir, kneeDirR).z > 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDirR, normalPlane);
            IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * dist * 1.0F;
            if (Vector3.Dot(footDirR, kneeDirR) < 0.8f)
            {
                if (dist > 0)
                {
                    IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * 0.5f;
                }
                else
                {
                    IKSystem.m_Particles[1].m_CurrentPos += normalPlane * 0.5f;
                }
            }
        }
        else if (spineDir.x > 0 && Vector3.Cross(spineDir, kneeDirR).z > 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDirR, normalPlane);
            IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * dist * 1.0F;
            if (Vector3.Dot(footDirR, kneeDirR) < 0.8f)
            {
                if (dist > 0)
                {
                    IKSystem.m_Particles[1].m_CurrentPos -= normalPlane * 0.5f;
                }
                else
                {
                    IKSystem.m_Particles[1].m_CurrentPos += normalPlane * 0.5f;
                }
            }
        }

        spineDir = IKSystem.m_Particles[5].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos;
        spineDir.Normalize();
        kneeDirR = IKSystem.m_Particles[4].m_CurrentPos - IKSystem.m_Particles[3].m_CurrentPos;
        footDirR = IKSystem.m_Particles[5].m_CurrentPos - IKSystem.m_Particles[4].m_CurrentPos;
        kneeDirR.Normalize();
        if (spineDir.x < 0 && Vector3.Cross(spineDir, kneeDirR).z < 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDirR, normalPlane);
            IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * dist * 1.0F;
            if (Vector3.Dot(footDirR, kneeDirR) < 0.8f)
            {
                if (dist > 0)
                {
                    IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * 0.5f;
                }
                else
                {
                    IKSystem.m_Particles[4].m_CurrentPos += normalPlane * 0.5f;
                }
            }
        }
        else if (spineDir.x > 0 && Vector3.Cross(spineDir, kneeDirR).z < 0)
        {
            Vector3 normalPlane = new Vector3(-spineDir.y, spineDir.x, 0.0F);
            float dist = Vector3.Dot(kneeDirR, normalPlane);
            IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * dist * 1.0F;
            if (Vector3.Dot(footDirR, kneeDirR) < 0.8f)
            {
                if (dist > 0)
                {
                    IKSystem.m_Particles[4].m_CurrentPos -= normalPlane * 0.5f;
                }
                else
                {
                    IKSystem.m_Particles[4].m_CurrentPos += normalPlane * 0.5f;
                }
            }
        }
    }

    /// <summary>
    /// Moves toward the target by at most maxSpeed; e.g. from the origin toward (3, 4, 0) with
    /// maxSpeed 1 gives (0.6, 0.8, 0), and a closer target is reached exactly.
    /// </summary>
    Vector3 LerpMaxSpeed(Vector3 from, Vector3 to, float maxSpeed)
    {
        Vector3 delta = to - from;
        if (delta.magnitude > maxSpeed)
        {
            delta.Normalize();
            delta *= maxSpeed;
        }
        return from + delta;
    }

    /// <summary>
    /// Rebuilds the display skeleton after the physics step. Node 10 chases the body particle at
    /// most 1 unit per step, and BodyPos, hips and eye anchors hang off it; IK feet chase the
    /// simulated feet at the same limit. The eyes are only nudged 0.21 up and 0.05 apart on top of
    /// the solver's result, and the knees are set analytically, replacing the solver's knees.
    /// </summary>
    void CopyToIKSystemSmooth()
    {
        Vector3 rightDir = UniversalRightDir;
        Vector3 upDir = UniversalUpDir;

        float LerpSpeedHip = 1F;
        float LerpSpeed = 1.0F;

        IKSystem.m_Particles[10].m_CurrentPos = LerpMaxSpeed(IKSystem.m_Particles[10].m_CurrentPos, phyiscsSystem.m_Particles[0].m_CurrentPos, LerpSpeedHip);
        SmoothBodyNode = IKSystem.m_Particles[10].m_CurrentPos;
        BodyPos = SmoothBodyNode;
        IKSystem.m_Particles[0].m_CurrentPos = SmoothBodyNode + upDir * 0.275F - rightDir * 1.0F;
        IKSystem.m_Particles[3].m_CurrentPos = SmoothBodyNode + upDir * 0.275F + rightDir * 1.0F;
        IKSystem.m_Particles[2].m_CurrentPos = LerpMaxSpeed(IKSystem.m_Particles[2].m_CurrentPos, phyiscsSystem.m_Particles[1].m_CurrentPos, LerpSpeed);
        IKSystem.m_Particles[5].m_CurrentPos = LerpMaxSpeed(IKSystem.m_Particles[5].m_CurrentPos, phyiscsSystem.m_Particles[2].m_CurrentPos, LerpSpeed);
        IKSystem.m_Particles[6].m_CurrentPos = SmoothBodyNode + upDir * 0.0F - rightDir * 0.25F;
        IKSystem.m_Particles[8].m_CurrentPos = SmoothBodyNode + upDir * 0.0F + rightDir * 0.25F;
        IKSystem.m_Particles[7].m_Radius = 0.5F;
        IKSystem.m_Particles[9].m_Radius = 0.5F;
        IKSystem.m_Particles[7].m_CurrentPos += upDir * 0.21f;
        IKSystem.m_Particles[7].m_CurrentPos -= rightDir * 0.05f;
        IKSystem.m_Particles[9].m_CurrentPos += upDir * 0.21f;
        IKSystem.m_Particles[9].m_CurrentPos += rightDir * 0.05f;
        // The right chain passes false and the left true, putting the knees on opposite sides of
        // their hip-to-foot lines.
        IKSystem.m_Particles[1].m_CurrentPos = CalculateKneePos(IKSystem.m_Particles[2].m_CurrentPos, IKSystem.m_Particles[0].m_CurrentPos, false);
        IKSystem.m_Particles[4].m_CurrentPos = CalculateKneePos(IKSystem.m_Particles[5].m_CurrentPos, IKSystem.m_Particles[3].m_CurrentPos, true);
    }
    /// <summary>
    /// Unsmoothed placement used in Start: hips, IK feet and eye anchors come straight from the
    /// body particles and the eyes are nudged 0.1 up and 0.025 apart; knees and node 10 are left as
    /// they were.
    /// </summary>
    void CopyToIKSystem()
    {
        Vector3 rightDir = UniversalRightDir;
        Vector3 upDir = UniversalUpDir;

        BodyPos = phyiscsSystem.m_Particles[0].m_CurrentPos;
        IKSystem.m_Particles[0].m_CurrentPos = phyiscsSystem.m_Particles[0].m_CurrentPos + upDir * 0.275F - rightDir * 1.0F;
        IKSystem.m_Particles[2].m_CurrentPos = phyiscsSystem.m_Particles[1].m_CurrentPos;
        IKSystem.m_Particles[3].m_CurrentPos = phyiscsSystem.m_Particles[0].m_CurrentPos + upDir * 0.275F + rightDir * 1.0F;
        IKSystem.m_Particles[5].m_CurrentPos = phyiscsSystem.m_Particles[2].m_CurrentPos;
        IKSystem.m_Particles[6].m_CurrentPos = phyiscsSystem.m_Particles[0].m_CurrentPos + upDir * 0.0F - rightDir * 0.25F;
        IKSystem.m_Particles[8].m_CurrentPos = phyiscsSystem.m_Particles[0].m_CurrentPos + upDir * 0.0F + rightDir * 0.25F;
        IKSystem.m_Particles[7].m_Radius = 0.5F;
        IKSystem.m_Particles[9].m_Radius = 0.5F;
        IKSystem.m_Particles[7].m_CurrentPos += upDir * 0.1f;
        IKSystem.m_Particles[7].m_CurrentPos -= rightDir * 0.025f;
        IKSystem.m_Particles[9].m_CurrentPos += upDir * 0.1f;
        IKSystem.m_Particles[9].m_CurrentPos += rightDir * 0.025f;
    }
    void FixedUpdate()
    {
        // A dead character is frozen: no simulation, graphics or death check runs until Respawn
        // sets alive again.
        if (!alive)
        {
            return;
        }
        VerletParticle._prevTimeFrac = VerletParticle._timeFrac;
        // Ratio of the fixed step to 1/60 s, e.g. 1.2 at a 0.02 s step; the previous value goes to
        // _prevTimeFrac.
        VerletParticle._timeFrac = (Time.fixedDeltaTime / 0.016666668F);
        Quaternion AngleAdjust = Quaternion.AngleAxis(90, Vector3.up);
        Vector3 gravDir = _gravCentre.GravDir(phyiscsSystem.m_Particles[0].m_CurrentPos);
        // The up direction moves 20% of the way toward gravity at the body each step instead of
        // snapping.
        UniversalUpDir = Vector3.Slerp(UniversalUpDir, gravDir, 0.2f).normalized;
        UniversalRightDir = _gravCentre.GravRightDirFromUpDir(UniversalUpDir);
        // The body faces -z with its up on UniversalUpDir.
        Quaternion newRot = Quaternion.LookRotation(-Vector3.forward, UniversalUpDir);
        body.transform.rotation = newRot;
        // The GameObject follows the body particle as it was before this step's movement; the body
        // graphic is placed later from BodyPos.
        transform.position = phyiscsSystem.m_Particles[0].m_CurrentPos;


        // The grip axis must be fresh for the controls, _averageVel is measured before the
        // controls add to it and written back after, and grips come after SetAverageVel so pinned
        // feet end with zero velocity. Friction and previous foot positions follow, then the IK
        // solver, the body step along -UniversalUpDir, a knee push-out and the display rebuild.
        CalculateGrabAxis();
        CalculateAverageVel();          /*<--- Important for UpdatePlatormControls*/
        UpdatePlatformControls();
        SetAverageVel();
        DoFootGrabs();

        FixFootGroundFriction();
        FixUpdatePrevFootPos();

        IKSystem.Update();
                
        phyiscsSystem.UpdateSpecial(-UniversalUpDir);

        DepenatrateKnees();
        CopyToIKSystemSmooth();
        
        Vector3 zPos = Vector3.forward * GraphicZedOffset;
        body.transform.position = BodyPos + zPos;
        lEye.transform.position = IKSystem.m_Particles[7].m_CurrentPos + zPos;
        rEye.transform.position = IKSystem.m_Particles[9].m_CurrentPos + zPos;
        rFoot.SetFootPos(IKSystem.m_Particles[2].m_CurrentPos + zPos);
        lFoot.SetFootPos(IKSystem.m_Particles[5].m_CurrentPos + zPos);

        // Hip bones aim at their knees with z flattened and knee bones aim at their feet; the
        // right side uses -forward as the look-up vector and the left +forward, and each gets a
        // further 90 degree turn about its local Y axis.
        Vector3 rHipPos = rHip.transform.position;
        Vector3 lHipPos = lHip.transform.position;
        rHipPos.z = 0;
        lHipPos.z = 0;
        Quaternion rTarget = Quaternion.LookRotation(-(rHipPos - IKSystem.m_Particles[1].m_CurrentPos).normalized, -Vector3.forward);
        rHip.transform.rotation = rTarget * AngleAdjust;
        Quaternion lTarget = Quaternion.LookRotation(-(lHipPos - IKSystem.m_Particles[4].m_CurrentPos).normalized, Vector3.forward);
        lHip.transform.rotation = lTarget * AngleAdjust;

        Quaternion rKTarget = Quaternion.LookRotation(-(IKSystem.m_Particles[1].m_CurrentPos - IKSystem.m_Particles[2].m_CurrentPos).normalized, -Vector3.forward);
        rKnee.transform.rotation = rKTarget * AngleAdjust;
        Quaternion lKTarget = Quaternion.LookRotation(-(IKSystem.m_Particles[4].m_CurrentPos - IKSystem.m_Particles[5].m_CurrentPos).normalized, Vector3.forward);
        lKnee.transform.rotation = lKTarget * AngleAdjust;

        // Gripping feet are drawn 2.5 times larger.
        if (_rGrab)
        {
            rFoot.transform.localScale = Vector3.one * 2.5f;
        }
        else
        {
            rFoot.transform.localScale = Vector3.one;
        }
        if (_lGrab)
        {
            lFoot.transform.localScale = Vector3.one * 2.5f;
        }
        else
        {
            lFoot.transform.localScale = Vector3.one;
        }

        // The death check uses the graphic positions set just above.
        CheckForDeath();
    }//end FixedUpdate()
    
    /// <summary>
    /// Runs when no foot grips, right after both feet were moved to their targets. Each knee is
    /// estimated with CalculateKneePos and passed through two GetSafeCapsulePosition calls, along
    /// the lower leg near the foot and then along the upper leg from the hip shifted by the first
    /// correction, which report hits through the ref flags. Only if both knees hit and their
    /// correction directions have a normalized dot below 0.99 are both feet pulled back toward
    /// their earlier positions, given zero velocity, and the leg lengths reset.
    /// </summary>
    void DepenatrateKneesSpecial(Vector3 origRight, Vector3 origLeft)
    {
        //Resolve collisions in the knees
        Vector3 hipPosL = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F - UniversalRightDir * 1.0F;
        Vector3 hipPosR = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F + UniversalRightDir * 1.0F;

        Vector3 OffsetTargetKneeL = CalculateKneePos(phyiscsSystem.m_Particles[1].m_CurrentPos, hipPosL, false);
        Vector3 OffsetTargetKneeR = CalculateKneePos(phyiscsSystem.m_Particles[2].m_CurrentPos, hipPosR, true);


        bool hitRight = false;
        bool hitLeft = false;
        float kneeRadius = 0.4F;
        Vector3 safeKneeR = phyiscsSystem.m_Particles[1].GetSafeCapsulePosition(OffsetTargetKneeL, phyiscsSystem.m_Particles[1].m_CurrentPos + (OffsetTargetKneeL - phyiscsSystem.m_Particles[1].m_CurrentPos).normalized * kneeRadius, kneeRadius, ref hitRight);
        Vector3 safeKneeL = phyiscsSystem.m_Particles[2].GetSafeCapsulePosition(OffsetTargetKneeR, phyiscsSystem.m_Particles[2].m_CurrentPos + (OffsetTargetKneeR - phyiscsSystem.m_Particles[2].m_CurrentPos).normalized * kneeRadius, kneeRadius, ref hitLeft);
        Vector3 KneeDeltaR = safeKneeR - OffsetTargetKneeL;
        Vector3 KneeDeltaL = safeKneeL - OffsetTargetKneeR;
        safeKneeR = phyiscsSystem.m_Particles[1].GetSafeCapsulePosition(safeKneeR, hipPosL + KneeDeltaR, kneeRadius, ref hitRight);
        safeKneeL = phyiscsSystem.m_Particles[2].GetSafeCapsulePosition(safeKneeL, hipPosR + KneeDeltaL, kneeRadius, ref hitLeft);
        Vector3 averageKneeDelta = (safeKneeR + safeKneeL - (OffsetTargetKneeL + OffsetTargetKneeR)) * 1.0f;
        Vector3 targetDelta = phyiscsSystem.m_Particles[0].m_CurrentPos - phyiscsSystem.m_Particles[0].m_OldPos;

        if (hitRight && hitLeft)
        {
            Vector3 kneeFixL = safeKneeL - OffsetTargetKneeR;
            Vector3 kneeFixR = safeKneeR - OffsetTargetKneeL;

            if (Vector3.Dot(kneeFixL.normalized, kneeFixR.normalized) < 0.99f)
            {

                phyiscsSystem.m_Particles[1].m_CurrentPos = phyiscsSystem.m_Particles[1].GetSafePositionPlus(phyiscsSystem.m_Particles[1].m_CurrentPos, origRight, phyiscsSystem.m_Particles[1].m_Radius);
                phyiscsSystem.m_Particles[2].m_CurrentPos = phyiscsSystem.m_Particles[2].GetSafePositionPlus(phyiscsSystem.m_Particles[2].m_CurrentPos, origLeft, phyiscsSystem.m_Particles[2].m_Radius);
                phyiscsSystem.m_Particles[1].m_OldPos = phyiscsSystem.m_Particles[1].m_CurrentPos;
                phyiscsSystem.m_Particles[2].m_OldPos = phyiscsSystem.m_Particles[2].m_CurrentPos;

                Vector3 leftLeg = phyiscsSystem.m_Particles[0].m_CurrentPos - phyiscsSystem.m_Particles[2].m_CurrentPos;
                Vector3 rightLeg = phyiscsSystem.m_Particles[0].m_CurrentPos - phyiscsSystem.m_Particles[1].m_CurrentPos;
                phyiscsSystem.m_Constraints[1].m_Length = leftLeg.magnitude;
                phyiscsSystem.m_Constraints[0].m_Length = rightLeg.magnitude;
            }
        }
    }

    /// <summary>
    /// Same two-stage knee check as DepenatrateKneesSpecial, but the two knees' corrections are
    /// summed, not halved, and added to the body's current position; e.g. corrections of (0, 0.1)
    /// and (0, 0.2) lift the body 0.3. Only m_CurrentPos changes, so from FixedUpdate the shift
    /// appears as body motion in the next CalculateAverageVel.
    /// </summary>
    void DepenatrateKnees()
    {
        //Resolve collisions in the knees
        Vector3 hipPosL = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F - UniversalRightDir * 1.0F;
        Vector3 hipPosR = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F + UniversalRightDir * 1.0F;

        Vector3 OffsetTargetKneeL = CalculateKneePos(phyiscsSystem.m_Particles[1].m_CurrentPos, hipPosL, false);
        Vector3 OffsetTargetKneeR = CalculateKneePos(phyiscsSystem.m_Particles[2].m_CurrentPos, hipPosR, true);


        bool hitRight = false;
        bool hitLeft = false;
        float kneeRadius = 0.4F;
        Vector3 safeKneeR = phyiscsSystem.m_Particles[1].GetSafeCapsulePosition(OffsetTargetKneeL, phyiscsSystem.m_Particles[1].m_CurrentPos + (OffsetTargetKneeL - phyiscsSystem.m_Particles[1].m_CurrentPos).normalized * kneeRadius, kneeRadius, ref hitRight);
        Vector3 safeKneeL = phyiscsSystem.m_Particles[2].GetSafeCapsulePosition(OffsetTargetKneeR, phyiscsSystem.m_Particles[2].m_CurrentPos + (OffsetTargetKneeR - phyiscsSystem.m_Particles[2].m_CurrentPos).normalized * kneeRadius, kneeRadius, ref hitLeft);
        Vector3 KneeDeltaR = safeKneeR - OffsetTargetKneeL;
        Vector3 KneeDeltaL = safeKneeL - OffsetTargetKneeR;
        safeKneeR = phyiscsSystem.m_Particles[1].GetSafeCapsulePosition(safeKneeR, hipPosL + KneeDeltaR, kneeRadius, ref hitRight);
        safeKneeL = phyiscsSystem.m_Particles[2].GetSafeCapsulePosition(safeKneeL, hipPosR + KneeDeltaL, kneeRadius, ref hitLeft);
        Vector3 averageKneeDelta = (safeKneeR + safeKneeL - (OffsetTargetKneeL + OffsetTargetKneeR)) * 1.0f;
        phyiscsSystem.m_Particles[0].m_CurrentPos += averageKneeDelta;
    }
    /// <summary>
    /// Effects run once: calls while already dead do nothing. Plays the pop at the body, adds a
    /// splash sound when any Water object exists in the scene, and hides the legs mesh; FixedUpdate
    /// then stops simulating.
    /// </summary>
    public override void Kill()
    {
        if (alive)
        {
            ParticleEffect particles = FindObjectOfType<ParticleEffect>();
            particles.Trigger(body.transform.position);
            SoundEffects SoundFx = FindObjectOfType<SoundEffects>();
            SoundFx.PlaySound(SoundEffects.SoundEffect.Pop);

            if (FindObjectOfType<Water>())
            {
                SoundFx.PlaySound(SoundEffects.SoundEffect.Splosh);
            }

            alive = false;
            legsRenderer.enabled = false;
        }
    }
    void CheckForDeath()
    {
        // Death comes from any collider on the DeathSurface layer within 1.1 of the body graphic
        // or 0.4 of either foot graphic; the renderer is then matched to alive every step.
        int mask = 1 << LayerMask.NameToLayer("DeathSurface");
        if (Physics.CheckSphere(body.transform.position, 1.1f, mask) || Physics.CheckSphere(rFoot.transform.position, 0.4f, mask) || Physics.CheckSphere(lFoot.transform.position, 0.4f, mask))
        {
            Kill();
        }

        if (!alive)
        {
            legsRenderer.enabled = false;
            return;
        }
        else
        {
            legsRenderer.enabled = true;
            return;
        }
    }
    /// <summary>
    /// Each foot's position after GetSafePositionPlus from its safe old position; the friction code
    /// reads these on the next step as where a standing foot was.
    /// </summary>
    void FixUpdatePrevFootPos()
    {
        _prevrFootPos = phyiscsSystem.m_Particles[1].GetSafePositionPlus(phyiscsSystem.m_Particles[1].m_CurrentPos, phyiscsSystem.m_Particles[1].SafeOldPos, phyiscsSystem.m_Particles[1].m_Radius);
        _prevlFootPos = phyiscsSystem.m_Particles[2].GetSafePositionPlus(phyiscsSystem.m_Particles[2].m_CurrentPos, phyiscsSystem.m_Particles[2].SafeOldPos, phyiscsSystem.m_Particles[2].m_Radius);
    }

    /// <summary>
    /// Only free feet get friction, since a gripping foot is already pinned. The mean correction of
    /// the standing feet moves all three particles together, so friction shifts the whole character
    /// and leaves leg lengths alone. Example: corrections of (0.2, 0) and (0.4, 0) move everything
    /// by (0.3, 0); with no standing foot nothing moves.
    /// </summary>
    void FixFootGroundFriction()
    {
        if (!_rGrab)
        {
            FixUprFootGroundFriction();
        }
        if (!_lGrab)
        {
            FixUplFootGroundFriction();
        }

        if (shiftHits > 0)
        {
            PostShiftTotal /= shiftHits;
            phyiscsSystem.m_Particles[1].m_CurrentPos += PostShiftTotal;
            phyiscsSystem.m_Particles[2].m_CurrentPos += PostShiftTotal;
            phyiscsSystem.m_Particles[0].m_CurrentPos += PostShiftTotal;
        }
        PostShiftTotal = Vector3.zero;
        shiftHits = 0;
    }

    /// <summary>
    /// World grip point: the object's position plus the stored offset turned by the object's
    /// rotation, which TransformDirection applies without scale. Needs rGrabObject, set when a grip
    /// starts in DoFootGrabs.
    /// </summary>
    Vector3 GetRGrabPos()
    {
        return rGrabObject.transform.position + rGrabObject.TransformDirection(_prevrFootRelGrabPos);
    }


    Vector3 GetLGrabPos()
    {
        return lGrabObject.transform.position + lGrabObject.TransformDirection(_prevlFootRelGrabPos);
    }

    /// <summary>
    /// The bias is up only while the grip point lies above the body centre along UniversalUpDir;
    /// values are left as they were while a foot does not grip.
    /// </summary>
    void CalculateGrabAxis()
    {
        if (_rGrab)
        {
            if (Vector3.Dot(GetRGrabPos() - phyiscsSystem.m_Particles[0].m_CurrentPos, UniversalUpDir) > 0)
            {
                _rFootGrabAxis = UniversalUpDir;
            }
            else
            {
                _rFootGrabAxis = Vector3.zero;
            }
        }
        if (_lGrab)
        {
            if (Vector3.Dot(GetLGrabPos() - phyiscsSystem.m_Particles[0].m_CurrentPos, UniversalUpDir) > 0)
            {
                _lFootGrabAxis = UniversalUpDir;
            }
            else
            {
                _lFootGrabAxis = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Starts, holds and ends foot grips from the bumper state in _controls. A grip starts when the
    /// bumper is held, the foot overlaps a grabbable collider within 0.4, and that foot is not
    /// already gripping. It lasts until the bumper is released or the leg stretches beyond 6, and
    /// while it lasts the foot is pinned to the grip point each step.
    /// </summary>
    void DoFootGrabs()
    {
        bool lMod = _controls.lMod;
        bool rMod = _controls.rMod;
        // Grips ignore the Ignore Raycast, CantGrab and Pickup layers.
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("CantGrab") | 1<< LayerMask.NameToLayer("Pickup"));
        float footSize = 0.4f;
        Vector3 rGrabFootNormal = Vector3.zero;
        Vector3 lGrabFootNormal = Vector3.zero;
        if (rMod && Physics.CheckSphere(phyiscsSystem.m_Particles[1].m_CurrentPos, footSize, mask) && !_rGrab)
        {
            // The foot's safe position becomes the grip point, stored relative to the object's
            // position and rotation so it moves and turns with the object.
            _prevrFootRelGrabPos = phyiscsSystem.m_Particles[1].GetSafePositionPlus(phyiscsSystem.m_Particles[1].m_CurrentPos, phyiscsSystem.m_Particles[1].SafeOldPos, phyiscsSystem.m_Particles[1].m_Radius);
            Collider[] coll = Physics.OverlapSphere(phyiscsSystem.m_Particles[1].m_CurrentPos, footSize, mask);
            // The first collider OverlapSphere returns becomes the gripped object and the source
            // of the surface normal.
            rGrabObject = coll[0].transform;
            _prevrFootRelGrabPos -= rGrabObject.position;
            _prevrFootRelGrabPos = rGrabObject.InverseTransformDirection(_prevrFootRelGrabPos);
            // On the GrabOnly layer the offset is cleared, so the foot snaps to the object's own
            // position.
            if (rGrabObject.gameObject.layer == LayerMask.NameToLayer("GrabOnly"))
            {
                _prevrFootRelGrabPos = Vector3.zero;
            }
            
            float dist = 0.0f;
            CollisionUtils.SphereColDetect(coll[0], phyiscsSystem.m_Particles[1].m_CurrentPos, footSize, out rGrabFootNormal, out dist);
            _rFootGrabNormal = rGrabFootNormal;
            _rGrab = true;
        }
        // Releasing the bumper ends the grip in the same step.
        if (!rMod)
        {
            _rGrab = false;
        }

        if (lMod && Physics.CheckSphere(phyiscsSystem.m_Particles[2].m_CurrentPos, footSize, mask) && !_lGrab)
        {
            _prevlFootRelGrabPos = phyiscsSystem.m_Particles[2].GetSafePositionPlus(phyiscsSystem.m_Particles[2].m_CurrentPos, phyiscsSystem.m_Particles[2].SafeOldPos, phyiscsSystem.m_Particles[2].m_Radius);
            Collider[] coll = Physics.OverlapSphere(phyiscsSystem.m_Particles[2].m_CurrentPos, footSize, mask);
            lGrabObject = coll[0].transform;
            _prevlFootRelGrabPos -= lGrabObject.position;
            _prevlFootRelGrabPos = lGrabObject.InverseTransformDirection(_prevlFootRelGrabPos);
            if (lGrabObject.gameObject.layer == LayerMask.NameToLayer("GrabOnly"))
            {
                _prevlFootRelGrabPos = Vector3.zero;
            }

            float dist = 0.0f;
            CollisionUtils.SphereColDetect(coll[0], phyiscsSystem.m_Particles[2].m_CurrentPos, footSize, out lGrabFootNormal, out dist);
            _lFootGrabNormal = lGrabFootNormal;
            _lGrab = true;
        }
        if (!lMod)
        {
            _lGrab = false;
        }
        // Pins a gripping foot: current, old and safe positions all at the grip point with
        // PositionLock on, so it enters the physics step with no velocity.
        if (_rGrab)
        {
            phyiscsSystem.m_Particles[1].m_CurrentPos = GetRGrabPos();
            phyiscsSystem.m_Particles[1].PositionLock = true;
            phyiscsSystem.m_Particles[1].m_OldPos = GetRGrabPos();
            phyiscsSystem.m_Particles[1].ForceSafePos(GetRGrabPos());
        }
        else
        {
            phyiscsSystem.m_Particles[1].PositionLock = false;
        }
        if (_lGrab)
        {
            phyiscsSystem.m_Particles[2].m_CurrentPos = GetLGrabPos();
            phyiscsSystem.m_Particles[2].PositionLock = true;
            phyiscsSystem.m_Particles[2].m_OldPos = GetLGrabPos();
            phyiscsSystem.m_Particles[2].ForceSafePos(GetLGrabPos());
        }
        else
        {
            phyiscsSystem.m_Particles[2].PositionLock = false;
        }

        // A grip breaks when its foot is more than 6 from its own hip point; hipPosL is the
        // -UniversalRightDir hip, paired with foot particle 1. The lock set above stays on for the
        // rest of this step.
        bool DownCheck = true;
        if (DownCheck)
        {
            Vector3 hipPosL = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F - UniversalRightDir * 1.0F;
            Vector3 hipPosR = phyiscsSystem.m_Particles[0].m_CurrentPos + UniversalUpDir * 0.275F + UniversalRightDir * 1.0F;

            Vector3 kneeToFootL = phyiscsSystem.m_Particles[1].m_CurrentPos - hipPosL;
            Vector3 kneeToFootR = phyiscsSystem.m_Particles[2].m_CurrentPos - hipPosR;
            float maxKneeLength = 6f;
            if (_lGrab)
            {
                if (kneeToFootR.magnitude > maxKneeLength)
                {
                    _lGrab = false;
                }
            }
            if (_rGrab)
            {
                if (kneeToFootL.magnitude > maxKneeLength)
                {
                    _rGrab = false;
                }
            }
        }    
    }

    /// <summary>
    /// Ground friction for foot particle 1. A 0.25-radius sphere is cast 1.2 along gravity from 1
    /// unit above the foot, finding ground from above the foot to about 0.2 below its centre.
    /// Ground counts only when the normal is within about 37 degrees of UniversalUpDir (dot above
    /// 0.8). The first grounded step plays a landing effect; later grounded steps pull the foot
    /// toward its previous sideways position, carried along by any MovingBaseFixed under it.
    /// </summary>
    void FixUprFootGroundFriction()
    {
        float knockDist = 1.2f;
        Vector3 oldPos = phyiscsSystem.m_Particles[1].m_CurrentPos;
        RaycastHit hit;
        Vector3 dir = -UniversalUpDir;
        bool onGround = false;
        // Ground tests skip the Ignore Raycast, GrabOnly and Pickup layers, so GrabOnly objects
        // never count as ground here.
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("GrabOnly") | 1 << LayerMask.NameToLayer("Pickup"));
        if (Physics.SphereCast(new Ray(oldPos - (dir.normalized * 1.0F), dir.normalized), 0.25F, out hit, knockDist, mask))
        {
            if (Vector3.Dot(-hit.normal, -UniversalUpDir) > 0.8f)
            {
                if (_prevrOnGround)
                {
                    Vector3 pos = oldPos;
                    MovingBaseFixed movingBase = hit.collider.transform.GetComponent<MovingBaseFixed>();
                    Vector3 platformDelta = Vector3.zero;
                    if (movingBase != null)
                    {
                        // Only the platform's sideways motion is kept; its movement along gravity
                        // is removed.
                        platformDelta = movingBase.getDelta(_prevrFootPos);
                        float platformYPos = Vector3.Dot(platformDelta, dir);
                        platformDelta -= dir * platformYPos;
                    }
                    
                    // Keeps the foot's current depth along gravity but takes its sideways position
                    // from the previous step; with FootStiffness 0.6, a foot that slid 0.5
                    // sideways is pulled back 0.3.
                    float previousDist = Vector3.Dot(oldPos, dir) - Vector3.Dot(_prevrFootPos, dir);
                    oldPos = _prevrFootPos + dir * previousDist;

                    Vector3 rStopPos = Vector3.Lerp(pos, oldPos + platformDelta, FootStiffness);
                    Vector3 shiftDelta = rStopPos - pos;
                    // The correction is not applied here; FixFootGroundFriction averages it over
                    // all standing feet.
                    PostShiftTotal += shiftDelta;
                    shiftHits++;
                }
                else
                {
                    FootHitFloorEvent(oldPos);
                }
                onGround = true;
            }
        }
        _prevrOnGround = onGround;
    }

    /// <summary>
    /// Shifts each gripping foot's stored offset by the delta of a MovingBaseFixed on the gripped
    /// object, turned by that object's rotation, so the grip point drifts with it; the right foot
    /// also logs its offset each time.
    /// </summary>
    void FixUpConveyorBeltGrabs()
    {
        if (_lGrab && lGrabObject)
        {
            MovingBaseFixed moving = lGrabObject.GetComponent<MovingBaseFixed>();
            if (moving)
            {
                _prevlFootRelGrabPos += lGrabObject.TransformDirection(moving.delta);
            }
        }
        if (_rGrab && rGrabObject)
        {
            MovingBaseFixed moving = rGrabObject.GetComponent<MovingBaseFixed>();
            if (moving)
            {
                Debug.Log("Foot pos updating:" + _prevrFootRelGrabPos);
                _prevrFootRelGrabPos += rGrabObject.TransformDirection(moving.delta);
            }
        }
    }

    /// <summary>
    /// Same as FixUprFootGroundFriction for foot particle 2, with its own previous position and
    /// grounded flag.
    /// </summary>
    void FixUplFootGroundFriction()
    {
        float knockDist = 1.2f;
        Vector3 oldPos = phyiscsSystem.m_Particles[2].m_CurrentPos;
        RaycastHit hit;
        Vector3 dir = -UniversalUpDir;
        bool onGround = false;
        int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("GrabOnly") | 1 << LayerMask.NameToLayer("Pickup"));
        if (Physics.SphereCast(new Ray(oldPos - (dir.normalized * 1.0F), dir.normalized), 0.25F, out hit, knockDist, mask))
        {
            if (Vector3.Dot(-hit.normal, -UniversalUpDir) > 0.8f)
            {
                if (_prevlOnGround)
                {
                    Vector3 pos = oldPos;
                    MovingBaseFixed movingBase = hit.collider.transform.GetComponent<MovingBaseFixed>();
                    Vector3 platformDelta = Vector3.zero;
                    if (movingBase != null)
                    {
                        platformDelta = movingBase.getDelta(_prevlFootPos);
                        float platformYPos = Vector3.Dot(platformDelta, dir);
                        platformDelta -= dir * platformYPos;
                    }
                    
                    float previousDist = Vector3.Dot(oldPos, dir) - Vector3.Dot(_prevlFootPos, dir);
                    oldPos = _prevlFootPos + dir * previousDist;

                    Vector3 lStopPos = Vector3.Lerp(pos, oldPos + platformDelta, FootStiffness);
                    Vector3 shiftDelta = lStopPos - pos;
                    PostShiftTotal += shiftDelta;
                    shiftHits++;
                }
                else
                {
                    FootHitFloorEvent(oldPos);
                }
                onGround = true;
            }
        }
        _prevlOnGround = onGround;
    }

    /// <summary>
    /// Landing feedback: a footstep sound and five particles from this object's ParticleSystem. The
    /// launch direction is UniversalUpDir with x and y each jittered by up to 0.475, then
    /// normalized. Each particle's position adds up to 0.375 jitter per axis to the previous one,
    /// so the puffs spread as a random walk; sizes run from 0.5 to 1.0 with a 0.5 s lifetime.
    /// </summary>
    void FootHitFloorEvent(Vector3 pos)
    {
        FindObjectOfType<SoundEffects>().PlaySound(SoundEffects.SoundEffect.Footsteps);
        ParticleSystem part = GetComponent<ParticleSystem>();
        Vector3 dir = UniversalUpDir * 1.0F;
        dir.x += (Random.value - 0.5F) * 0.95F;
        dir.y += (Random.value - 0.5F) * 0.95F;
        dir.Normalize();
        dir *= 1.0F;

        for (int i = 0; i < 5; i++)
        {
            pos.x += (Random.value - 0.5F) * 0.75F;
            pos.y += (Random.value - 0.5F) * 0.75F;
            float size = 1.0F - Random.value * 0.5F;
            part.Emit(pos, dir, size, 0.5F, Color.white);
        }
    }

    /// <summary>
    /// Knee point in x and y only, always 2.4 from the hip. step1 is the law-of-cosines ratio for
    /// sides w2, d and w1, clamped to 0..1, and the knee sits at angle acos(step1) off the
    /// hip-to-foot line, counterclockwise when left is true. Example: d = 4 gives (6.25 + 16 -
    /// 5.76) / 20 = 0.8245, so the knee is 1.98 along and 1.36 aside. For d of at least 4.9 or at
    /// most 0.1 the ratio clamps to 1 and the knee lies on the line; d = 0 gives infinity, clamped
    /// to 1, and the knee sits on the hip.
    /// </summary>
    Vector2 CalculateKneePos(Vector2 foot, Vector2 hip, bool left)
    {
        float w1 = _UpperArmLength;
        float w2 = _LowerArmLength;

        Vector2 temp = foot - hip;
        float d = temp.magnitude;
        float step1 = (w2 * w2 + d * d - w1 * w1) / (2.0F * w2 * d);
        step1 = Mathf.Clamp01(step1);
        float a = Mathf.Acos(step1);
        float dist1 = step1 * w1;//from hip
        float dist2 = Mathf.Sin(a) * w1;
        if (!left)
        {
            dist2 = -dist2;
        }

        Vector2 hip1Unit = (foot - hip).normalized;

        Vector2 flipped1 = new Vector2(-hip1Unit.y, hip1Unit.x);
        Vector2 dirR = flipped1.normalized;
        Vector2 OffsetTargetHip = hip + hip1Unit * dist1 + dirR * dist2;
        return OffsetTargetHip;
    }

    /// <summary>
    /// Teleports the character at rest: body 3 above the point along transform.up, both feet 1
    /// below the body, every IK particle on the body, each with matching old and safe positions so
    /// no velocity remains.
    /// </summary>
    public override void ForcePosition(Vector3 position)
    {
        position += transform.up * 3.0F;
        phyiscsSystem.m_Particles[0].m_CurrentPos = position;
        phyiscsSystem.m_Particles[0].m_OldPos = position;
        phyiscsSystem.m_Particles[0].ForceSafePos(position);

        phyiscsSystem.m_Particles[1].m_CurrentPos = position - transform.up * 1.0F;
        phyiscsSystem.m_Particles[1].m_OldPos = position - transform.up * 1.0F;
        phyiscsSystem.m_Particles[1].ForceSafePos(position - transform.up * 1.0F);

        phyiscsSystem.m_Particles[2].m_CurrentPos = position - transform.up * 1.0F;
        phyiscsSystem.m_Particles[2].m_OldPos = position - transform.up * 1.0F;
        phyiscsSystem.m_Particles[2].ForceSafePos(position - transform.up * 1.0F);


        for (int n = 0; n < IKSystem.m_Particles.Length; n++)
        {
            IKSystem.m_Particles[n].m_CurrentPos = position;
            IKSystem.m_Particles[n].m_OldPos = position;
            IKSystem.m_Particles[n].ForceSafePos(position);
        }

        transform.position = position;

    }

    /// <summary>
    /// Pins only the body particle and body graphic with zero velocity; feet and IK particles stay
    /// where they are.
    /// </summary>
    public void LockPosition(Vector3 position)
    {
        phyiscsSystem.m_Particles[0].m_CurrentPos = position;
        phyiscsSystem.m_Particles[0].m_OldPos = position;
        phyiscsSystem.m_Particles[0].ForceSafePos(position);
        body.transform.position = position;
    }

    /// <summary>
    /// Only revives and shows the mesh; positions are not reset here.
    /// </summary>
    public override void Respawn()
    {
        alive = true;
        legsRenderer.enabled = true;
    }

    /// <summary>
    /// Needed after PlayerID changes, since the controls copy it only in Start and here.
    /// </summary>
    public void RefreshPlayerID()
    {
        _controls.PlayerID = PlayerID;
    }

    /// <summary>
    /// Reads one player's sticks and bumpers by name from the Input Manager. PlayerID picks a row
    /// of InputMappings, so only 0 to 3 work and any other value throws IndexOutOfRangeException in
    /// Update. Columns are indexed by eInputNames, so the two must keep the same order.
    /// </summary>
    public class controls
    {
        public int PlayerID = 0;
        string[,] InputMappings = new string[,]
        {
            {
                "Fire1",
                "Fire2",
                "Horizontal",
                "Horizontal2",
                "Vertical",
                "Vertical2",
                "RBumber",
                "LBumber"
            },
            {
                "P2Fire1",
                "P2Fire2",
                "P2Horizontal",
                "P2Horizontal2",
                "P2Vertical",
                "P2Vertical2",
                "P2RBumber",
                "P2LBumber"
            },
            {
                "P3Fire1",
                "P3Fire2",
                "P3Horizontal",
                "P3Horizontal2",
                "P3Vertical",
                "P3Vertical2",
                "P3RBumber",
                "P3LBumber"
            },
            {
                "P4Fire1",
                "P4Fire2",
                "P4Horizontal",
                "P4Horizontal2",
                "P4Vertical",
                "P4Vertical2",
                "P4RBumber",
                "P4LBumber"
            }
        };
        enum eInputNames
        {
            eFire1,
            eFire2,
            eHorizontal,
            eHorizontal2,
            eVertical,
            eVertical2,
            eRBumper,
            eLBumper
        }

        public float controlsRRight;
        public float controlsRUp;
        public float controlsLRight;
        public float controlsLUp;
        public bool lMod = false;
        public bool rMod = false;

        /// <summary>
        /// lMod reads the right-bumper column and rMod the left-bumper column; the first stick axes
        /// drive the right foot and the second ones the left, and the Fire columns are not read
        /// here.
        /// </summary>
        public void Update()
        {
            lMod = Input.GetButton(InputMappings[PlayerID, (int)(eInputNames.eRBumper)]);
            rMod = Input.GetButton(InputMappings[PlayerID, (int)(eInputNames.eLBumper)]);
            controlsRRight = Input.GetAxis(InputMappings[PlayerID, (int)(eInputNames.eHorizontal)]);
            controlsRUp = Input.GetAxis(InputMappings[PlayerID, (int)(eInputNames.eVertical)]);
            controlsLRight = Input.GetAxis(InputMappings[PlayerID, (int)(eInputNames.eHorizontal2)]);
            controlsLUp = Input.GetAxis(InputMappings[PlayerID, (int)(eInputNames.eVertical2)]);
        }// end Update
    }//end class
}
