/*
 * Drives a physics-based player character that runs, jumps, flies, grabs ledges and swing hooks,
 * serves and hits in tennis, throws dodgeballs, and falls as a ragdoll. Gravity points toward a
 * GravityCentre rather than down the world Y axis. Each FixedUpdate calls UpdateAll, which reads
 * input from controls, the mouse system or an AI, then runs the physics method for the current
 * _mode. onGround is cleared after UpdateAll and set again by SolidFloorTest and by the collision
 * callbacks before the next step reads it. Update then corrects position drift on moving parents.
 * Death runs through Kill, ActivateRagdoll and a timed UnRagdoll blend that returns the character
 * to Run.
 */
using UnityEngine;

public class CharacterController2D : GameCharacter
{
    /// <summary>
    /// A Shield is used up at once: it becomes 5 seconds of InvincibleTime and clears
    /// _ActivePickup. Any other type stays active until Kill resets it to None.
    /// </summary>
    public void AddPickup(DodgeBallPickup.DodgeBallPickupType type)
    {
        _ActivePickup = type;
        if (_ActivePickup == DodgeBallPickup.DodgeBallPickupType.Shield)
        {
            InvincibleTime = 5.0f;
            _ActivePickup = DodgeBallPickup.DodgeBallPickupType.None;
        }
    }

    /// <summary>
    /// Teleports the character and sets _prevPosition to match, so the drift correction in Update
    /// does not pull it back. The new rotation points the up axis along GravDir and the forward
    /// axis along that vector turned 90 degrees in the XY plane. For example, a GravDir of (0,1,0)
    /// gives a forward of (-1,0,0).
    /// </summary>
    public override void ForcePosition(Vector3 position)
    {
        transform.position = position;
        _prevPosition = position;

        Vector3 gravityDirrection = GravDir(position);
        Vector3 tangentToSurface = new Vector3(-gravityDirrection.y, gravityDirrection.x, 0);
        tangentToSurface.Normalize();
        Quaternion desiredRot = Quaternion.LookRotation(tangentToSurface.normalized, gravityDirrection);
        transform.rotation = desiredRot;
    }

    public bool GetOnGround()
    {
        return onGround;
    }

    /// <summary>
    /// Start copies PlayerID into the controls only once, so call this again whenever PlayerID
    /// changes later.
    /// </summary>
    public void RefreshPlayerID()
    {
        _controls.PlayerID = PlayerID;
    }

    /// <summary>
    /// Timers reset only when the character is not already serving, so repeated calls do not
    /// restart a serve in progress.
    /// </summary>
    public void SetServing()
    {
        if (!Serving)
        {
            Serving = true;
            ServeTime = 0f;
            ServeDoHit = false;
        }
    }

    public bool IsServing()
    {
        return EnableTennis && Serving;
    }

    /// <summary>
    /// The ball sits 2.75 units up and 3 units forward, then bobs along up by sin(ServeTime·π). At
    /// ServeTime 0 the offset is 2.75, at 0.5 it is 3.75, and at 1.0 it is back to 2.75.
    /// </summary>
    public Vector3 GetServeBallPos()
    {
        return transform.position + 2.75f * transform.up + 3f * transform.forward + transform.up * Mathf.Sin(ServeTime * Mathf.PI);
    }

    public bool IsFlying()
    {
        return _mode == CharacterMode.Fly;
    }

    public controls GetControls()
    {
        return _controls;
    }

    // Start is called before the first frame update
    void Start()
    {
        _AIController = GetComponent<BaseManAI>();
        _controls.PlayerID = PlayerID;
        _camera = FindObjectOfType<FollowCam2D>();
        gravCentre = FindObjectOfType< GravityCentre>();
        startPos = transform.position;
        _levelHasWater = FindObjectOfType<Water>() != null;
        _Animation = animController.AnimSystem.GetComponent<Animation>();
        _MainCapCollider = GetComponent<CapsuleCollider>();
        _MainBody = GetComponent<Rigidbody>();
        _logic = FindObjectOfType<LevelLogic>();

        // The ragdoll bodies start kinematic, with built-in gravity and their colliders off, and
        // stay that way until ActivateRagdoll. Their gravity comes from UpdateRagdoll instead,
        // because it must point toward the gravity centre.
        _RagdollBodys = ragdollRoot.GetComponentsInChildren<Rigidbody>();

        for (int I = 0; I < _RagdollBodys.Length; I++)
        {
            _RagdollBodys[I].useGravity = false;
            _RagdollBodys[I].isKinematic = true;
            _RagdollBodys[I].velocity = Vector3.zero;


            if (_RagdollBodys[I].GetComponent<Collider>())
                _RagdollBodys[I].GetComponent<Collider>().enabled = false;

        }

        ragdollActive = false;
        alive = true;

        _MainCapCollider.material.dynamicFriction = 0;

        // UpdateAll applies this same override on every step, so forceSpecial keeps the character
        // in SpecialFly for as long as it is set.
        if (forceSpecial)
        {
          _mode = CharacterMode.SpecialFly;
        }
        _SoundEffects = FindObjectOfType<SoundEffects>();

        GetComponent<Rigidbody>().velocity = 0.5f  * transform.forward;
        mouseSystem = FindObjectOfType<MouseInputSystem>();

        _CurrentPosition = transform.position;
        _prevPosition = _CurrentPosition;

        // Floor probes use this mask to see every layer except Ignore Raycast, GolfBall and
        // Pickup, so those objects never count as floor.
        _noRayMask = 

            ~( ((1 << LayerMask.NameToLayer("Ignore Raycast")) |
            (1 << LayerMask.NameToLayer("GolfBall")) | (1 << LayerMask.NameToLayer("Pickup")))
            ) ;
    }


    /// <summary>
    /// Holds the camera offset from the last step. It stops updating during a tennis serve once
    /// ServeDoHit is set.
    /// </summary>
    public Vector3 GetThrowDir()
    {
        return ThrowDir;
    }

    /// <summary>
    /// Returns the character to the position recorded in Start and puts it back in Run mode,
    /// whatever the death countdown was doing.
    /// </summary>
    public override void Respawn()
    {
        transform.position = startPos;
        DeActivateRagdoll();
        alive = true;
        _mode = CharacterMode.Run;
    }

    /// <summary>
    /// Does nothing while InvincibleTime is positive. Otherwise it clears the pickup and the
    /// countdown state that UpdateAll uses to time the get-up. In this class, only that countdown
    /// (which needs EnableThrow) or Respawn brings the body back.
    /// </summary>
    public override void Kill()
    {
        if (InvincibleTime > 0)
            return;

        _ActivePickup = DodgeBallPickup.DodgeBallPickupType.None;
        DeadTime = 0.0f;
        alive = false;
        UnragdollStarted = false;

        ActivateRagdoll();
    }
    /// <summary>
    /// lerp is DeadTime minus the 2-second delay. It grows by Time.fixedDeltaTime each step, and
    /// the blend finishes once it passes 1. The first call moves the character root to the
    /// ragdoll's position, facing the side of the surface tangent that is away from the ragdoll's
    /// forward.
    /// </summary>
    void UnRagdoll(float lerp)
    {

        if (ragdollActive)
        {
            if (!UnragdollStarted)
            {
                var localPosition = ragdollRoot.transform.position;
                var gravityDirrection = GravDir(localPosition);

                RaycastHit hitInfo;
                // If a surface lies within 3 units, the root moves along gravityDirrection until
                // it is exactly 3 units off, the same height SolidFloorTest holds. For example, a
                // hit at distance 1 shifts the root by 2.
                if (Physics.Raycast(localPosition, -gravityDirrection, out hitInfo, 3f, ~LayerMask.GetMask("Ragdoll")))
                {
                    localPosition = localPosition + (gravityDirrection * (3f - hitInfo.distance));
                }

                ForcePosition(localPosition);

                _prevPosition = localPosition;

                Vector3 tangentToSurface = Vector3.zero;
                tangentToSurface = new Vector3(-gravityDirrection.y, gravityDirrection.x, 0);
                tangentToSurface.Normalize();
                Quaternion startRot = ragdollRoot.transform.rotation;
                Quaternion desiredRot = Quaternion.LookRotation(tangentToSurface.normalized, gravityDirrection);

                if (Vector3.Dot(tangentToSurface, ragdollRoot.transform.forward) > 0)
                {
                        desiredRot = Quaternion.LookRotation(- tangentToSurface.normalized, gravityDirrection);
                }

                // Rotating the root also carries its child ragdoll along, so the ragdoll's world
                // rotation is put back and its local offset zeroed. That keeps the fallen pose in
                // place under the re-aligned root.
                transform.transform.rotation = desiredRot;
                ragdollRoot.transform.rotation = startRot;
                ragdollRoot.transform.localPosition = Vector3.zero;
                UnragdollStarted = true;
                // Clears any capsule centre offset that UpdatePhysicsGrabLand may have left.
                _MainCapCollider.center = Vector3.zero;
            }

            // On every call, the current bone poses are snapshotted. The GetUp clip is then
            // sampled at normalizedTime lerp, and each bone moves from the snapshot toward the
            // sampled pose by lerp. Because the snapshot is last step's result, the blend
            // compounds: at lerp 0.5, each bone closes half of the remaining gap to the clip's
            // midpoint pose.
            Quaternion[] startRotations = new Quaternion[_RagdollBodys.Length];
            Vector3[] startPositions = new Vector3[_RagdollBodys.Length];

            for (int I = 0; I < _RagdollBodys.Length; I++)
            {
                _RagdollBodys[I].velocity = Vector3.zero;
                _RagdollBodys[I].angularVelocity = Vector3.zero;
                startRotations[I] = _RagdollBodys[I].transform.localRotation;
                startPositions[I] = _RagdollBodys[I].transform.localPosition;
            }

            var localAnim = _Animation;
            localAnim.enabled = true;
            localAnim.Play("GetUp");
            localAnim["GetUp"].normalizedTime = lerp;
            localAnim.Sample();
            // Animation is switched off again right away so it does not overwrite the blended
            // pose. Only the manual Sample above moves the bones.
            localAnim.enabled = false;

            for (int I = 0; I < _RagdollBodys.Length; I++)
            {
                _RagdollBodys[I].transform.localPosition = Vector3.Lerp(startPositions[I], _RagdollBodys[I].transform.localPosition, lerp);
                _RagdollBodys[I].transform.localRotation = Quaternion.Slerp(startRotations[I], _RagdollBodys[I].transform.localRotation, lerp);
            }

            // Once DeadTime exceeds 3 seconds, control returns to animation and the capsule, and
            // the bodies go passive again. Clearing ragdollActive lets UpdateAll reset DeadTime
            // and set alive on the same step.
            if (lerp > 1f)
            {
                _mode = CharacterMode.Run;
                _Animation.enabled = true;
                _MainCapCollider.enabled = true;

                for (int I = 0; I < _RagdollBodys.Length; I++)
                {
                    _RagdollBodys[I].isKinematic = true;
                    _RagdollBodys[I].velocity = Vector3.zero;

                    if (_RagdollBodys[I].GetComponent<Collider>())
                        _RagdollBodys[I].GetComponent<Collider>().enabled = false;
                }

                ragdollActive = false;
            }

        }
    }

/// <summary>
/// Guarded by ragdollActive, so repeated calls from touching spikes have no effect after the first.
/// The collision callbacks call this directly, so that path does not check InvincibleTime or reset
/// DeadTime and UnragdollStarted the way Kill does.
/// </summary>
void ActivateRagdoll()
    {
        if (!ragdollActive)
        {
            if (_SoundEffects)
                _SoundEffects.PlaySound(SoundEffects.SoundEffect.Die);
            if (_levelHasWater && _SoundEffects)
                _SoundEffects.PlaySound(SoundEffects.SoundEffect.Splosh);

            _Animation.enabled = false;
            _MainCapCollider.enabled = false;
            ragdollActive = true;

            for (int I = 0; I < _RagdollBodys.Length; I++)
            {
                // Each bone inherits the capsule body's velocity, so the fall carries on the
                // momentum the character had.
                _RagdollBodys[I].velocity = _MainBody.velocity;
                _RagdollBodys[I].isKinematic = false;

                if (_RagdollBodys[I].GetComponent<Collider>())
                    _RagdollBodys[I].GetComponent<Collider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Reverses ActivateRagdoll immediately with no blend. Respawn is what calls it here.
    /// </summary>
    void DeActivateRagdoll()
    {
        if (ragdollActive)
        {
            _Animation.enabled = true;
            _MainCapCollider.enabled = true;
            ragdollActive = false;

            for (int I = 0; I < _RagdollBodys.Length; I++)
            {
                _RagdollBodys[I].isKinematic = true;
                _RagdollBodys[I].velocity = Vector3.zero;

                if (_RagdollBodys[I].GetComponent<Collider>())
                    _RagdollBodys[I].GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Applies a force of 32 toward the gravity centre at each bone's own position, the same
    /// strength UpdatePhysicsCommon uses on the main body. Bone velocity is also damped by 0.5% per
    /// fixed step.
    /// </summary>
    void UpdateRagdoll()
    {
        alive = false;
        for (int I = 0; I < _RagdollBodys.Length; I++)
        {
            _RagdollBodys[I].AddForce(-32 * GravDir(_RagdollBodys[I].position));
            _RagdollBodys[I].velocity *= 0.995f;
        }
    }

    /// <summary>
    /// With forceSpecialAlt set, the character stops and turns toward the identity rotation.
    /// Otherwise the X input pushes it sideways with a force of 80 and tilts it 45 degrees the
    /// other way.
    /// </summary>
    void UpdateFlySpecial()
    {
        if (forceSpecialAlt)
        {
          animController.SetSpeed(1);
          Quaternion targetSpecialRotation = Quaternion.AngleAxis(0.0f, -Vector3.forward);
          transform.rotation = Quaternion.Lerp(transform.rotation, targetSpecialRotation, 0.15f);
          _MainBody.velocity = Vector3.zero;
          return;

        }

        animController.SetState(CharacterState.Fly);
        animController.setFlyValue(0.5f);

        Quaternion targetRotation = Quaternion.AngleAxis(0.0f, Vector3.forward);

        if (!alive)
        {
            // While dead, it moves in world axes each step, 0.5 along Z and 1 down Y.
            transform.position = transform.position + Vector3.forward * 0.5f - Vector3.up * 1f;
            return;
        }

        if (_controls.X > 0.1f)
        {
            _MainBody.AddForce(new Vector3(80, 0, 0));
            targetRotation = Quaternion.AngleAxis(-45f, Vector3.forward);
        }

        if (_controls.X < -0.1f)
        {
            _MainBody.AddForce(new Vector3(-80, 0, 0));
            targetRotation = Quaternion.AngleAxis(45f, Vector3.forward);
        }

        // Crossing x = ±30 replaces the whole position with (±30,0,0), which also zeroes y and z.
        if (transform.position.x > 30.0f)
            transform.position = new Vector3(30, 0, 0);

        if (transform.position.x < -30.0f)
            transform.position = new Vector3(-30, 0, 0);

        _MainBody.velocity *= 0.95f;
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 0.15f);

        // Clearing forceSpecial hands control back to Run on the next UpdateAll.
        if (!forceSpecial)
        {
          _mode = CharacterMode.Run;
        }
    }

    /// <summary>
    /// fixedCount tells Update whether any physics steps ran since the last frame. onGround is
    /// cleared only after UpdateAll has used it, then rebuilt by SolidFloorTest and by the
    /// collision callbacks that follow the physics step.
    /// </summary>
    void FixedUpdate()
    {
        fixedCount++;
        UpdateAll();
        if (!_IsFrontEnd)
        { // Front end characters don't need this as they are fixed to the plane, unlike the 3d level characters


            Vector3 myPos = transform.position;
            myPos.z = 0;
            transform.position = myPos;
        }

        onGround = false;
        SolidFloorTest();
    }

    /// <summary>
    /// Carries the character with a moving parent once per frame. When a physics step has run, it
    /// also removes small drift while grounded. worldVariance ends up as the displacement
    /// UpdateParentRelative applied this frame.
    /// </summary>
    void Update()
    {
        if (GolfMode)
        {
            return;
        }
        Vector3 worldVariance = -transform.position;

        if (_mode == CharacterMode.Run || _mode == CharacterMode.GrabSwing || _mode == CharacterMode.GrabLand)
            UpdateParentRelative();

        worldVariance += transform.position;

        if (fixedCount != 0)
        {

            // _trueDeltaPos is the total movement since the last snapshot, and UpdatePhysicsRun
            // reads it to choose between Idle and moving animation.
            _trueDeltaPos = transform.position - _prevPosition;

            if (onGround)
            {
                Vector3 localFloorVelocity = _MainBody.velocity;

                // if our velocity is low or we've barely moved relative to the platform then put us back to the last place we were
                if (localFloorVelocity.magnitude <= 0.1f || (_trueDeltaPos - worldVariance).magnitude <= 0.01f)
                {
                    transform.position = _prevPosition + worldVariance;
                }

            }

            _prevPosition = transform.position;

        }

        fixedCount = 0;

    }




    /// <summary>
    /// Runs once per fixed step. The order matters: golf freeze, invincibility timer, death
    /// countdown, pause check, ragdoll physics, input, then mode physics, then throwing and tennis
    /// hits.
    /// </summary>
    void UpdateAll()
    {
        if (GolfMode)
        {
            _MainBody.velocity = Vector3.zero;
            return;
        }
        if(!EnableTennis)
                   _camera.TargetOffset = _controls._CameraOffset;

        // InvincibleTime is decremented only inside this block, so it counts down only while
        // _skinnedMesh is assigned.
        if (_skinnedMesh)
        { // This is only really used in the front end, allows me to if desired flash the character when they're shown as dead
            if (InvincibleTime >= 0.0f)
            {
                InvincibleTime -= Time.fixedDeltaTime;
                _skinnedMesh.material.SetFloat("_Flash", 1.0f);
            }
            else
            {
                _skinnedMesh.material.SetFloat("_Flash", 0.0f);
            }
        }

        // The get-up starts only after 2 seconds dead. Before it begins, it waits until the
        // ragdoll root is within 2 units of a surface below it, holding DeadTime at 2 and nudging
        // the root 0.5 toward that side each step. Getting up grants 2 seconds of InvincibleTime.
        if (!alive && EnableThrow)
        {
            DeadTime += Time.fixedDeltaTime;

            float delay = 2f;
            if (DeadTime > delay)
            {
                if (!UnragdollStarted )
                {

                    // make sure we can unstuck and don't start rolling from below a platform
                    var localPosition = ragdollRoot.transform.position;
                    var gravityDirrection = GravDir(localPosition);
                    int layerMask = ~LayerMask.GetMask("Ragdoll");

                    if (Physics.Raycast(localPosition, -gravityDirrection, 2, layerMask))
                    {
                        UnRagdoll(DeadTime - delay);
                        InvincibleTime = 2.0f;
                    }
                    else
                    {
                        DeadTime = delay;
                        ragdollRoot.transform.position -= gravityDirrection * 0.5f;
                    }
                }
                else
                {
                    UnRagdoll(DeadTime - delay);
                }


            }

            // Runs whenever no ragdoll is active, including the step on which UnRagdoll finished.
            // It re-arms alive and zeroes DeadTime.
            if (!ragdollActive)
            {
                DeadTime = 0.0f;
                alive = true;
            }
        } // end of death countdown



        // A near-zero time scale counts as paused. Input and movement are skipped, but the timers
        // above have already run.
        if (Time.timeScale < 0.01f)
        {
            return;
        }

        // The capsule body is held still while the bones simulate, and input is ignored.
        if (ragdollActive)
        {
            UpdateRagdoll();
            _MainBody.velocity = Vector3.zero;
            return;
        }


        if (forceSpecial)
        {
          _mode = CharacterMode.SpecialFly;
        }
        // Without a LevelLogic in the scene, input stays locked permanently.
        if (!_logic)
          _controls._locked = true;
        else
          _controls._locked = _logic.IsInputLocked();
        _controls.Update();

        // For player 0 with an active mouse, mouse aim and buttons replace the aim, Throw and Jump
        // read by _controls.Update.
        if ((EnableTennis) && mouseSystem && mouseSystem.IsMouseActive() && PlayerID == 0)
        { // tennis uses the mouse as the throw thing, so it is the primary cntrl device
            _controls._CameraOffset.x = mouseSystem.X;
            _controls._CameraOffset.y = mouseSystem.Y;
            _controls.Throw = mouseSystem.LeftMouse;
            _controls.Jump = mouseSystem.RightMouse;
        }
        if (EnableThrow && mouseSystem && mouseSystem.IsMouseActive() && PlayerID == 0)
        {
            _controls._CameraOffset.x = mouseSystem.X;
            _controls._CameraOffset.y = mouseSystem.Y;
            _controls.Throw = mouseSystem.LeftMouse;
            _controls.Jump = mouseSystem.RightMouse;
        }

        // The AI receives the controls by reference after all human input is read, so whatever it
        // writes takes precedence.
        if (_AIController)
        {
            _AIController.GetAIControls(ref _controls);
        }



        // Freezes the aim once a serve swing has begun, so the hit uses the direction that was
        // held when the swing started.
        if (!EnableTennis || !Serving || !ServeDoHit) // don't update camera when serving and we don't want to hit anymore
          ThrowDir = _controls._CameraOffset;


        {
            if (_mode == CharacterMode.SpecialFly)
            {
                UpdateFlySpecial();
                return;
            }

            // set up the collider for this state
            if (_mode == CharacterMode.Fly)
                _MainCapCollider.height = 3;
            else
                _MainCapCollider.height = 6;

            // update state based movement
            if (_mode != CharacterMode.GrabLand)
                UpdatePhysicsCommon();

            // While serving, UpdatePhysicsServe takes the place of the mode switch; it calls
            // UpdatePhysicsRun itself while movement is still allowed.
            if (Serving)
            {
                UpdatePhysicsServe();
            }
            else
                switch (_mode)
                {
                    case CharacterMode.Run:
                        UpdatePhysicsRun();
                        break;
                    case CharacterMode.Fly:
                        UpdatePhysicsFly();
                        break;
                    case CharacterMode.FlyLand:
                        UpdateLand();
                        break;
                    case CharacterMode.GrabLand:
                        UpdatePhysicsGrabLand();
                        break;
                    case CharacterMode.GrabSwing:
                        UpdateGrabSwing();
                        break;
                }

            if (EnableThrow || EnableTennis)
            {

                // HitDeltaTime is a cooldown. After a hit it is set to 0.5, and another hit needs
                // it below 0.3, so at least 0.2 seconds must pass.
                HitDeltaTime -= Time.fixedDeltaTime;

                Vector3 ThrowDir = GetThrowDir().normalized;

                // The guide rotates only when the squared aim length is above 0.1, so a centred
                // stick keeps its last direction. Its scale follows the raw aim length.
                if (GetThrowDir().sqrMagnitude > 0.1f)
                    ThrowGuide.rotation = Quaternion.LookRotation(Vector3.forward, ThrowDir);

                ThrowGuide.localScale = Vector3.one * _controls._CameraOffset.magnitude;

                // A throw is requested on every step Throw is held. The manager decides whether it
                // happens, and the animation plays only when it accepts.
                if (_controls.Throw && EnableThrow)
                {
                    DodgeBallManager DBM = FindObjectOfType<DodgeBallManager>();
                    if (DBM)
                    {
                        if (DBM.RequestThrow(this))
                            animController.Throw();
                    }
                }

                if (EnableTennis)
                {
                    if (GetThrowDir().magnitude > 0.1f)
                    {
                        // The && binds tighter, so while serving this passes once ServeTime
                        // exceeds 0.5 or when Throw is pressed. Pressing Throw starts the swing
                        // (ServeDoHit), but the ball can only be struck after 0.5 seconds of
                        // swing.
                        if (!Serving || (Serving && ServeTime > 0.5f || _controls.Throw))
                        {
                            if (Serving)
                                ServeDoHit = true;

                            if (!Serving || (ServeTime > 0.5f))
                            {
                                SpaceVolleyManager SVM = FindObjectOfType<SpaceVolleyManager>();
                                var racketPos = transform.position + transform.up * 2;

                                if (SVM.CanHit(racketPos, GetThrowDir(), this) && HitDeltaTime < 0.3f)
                                {
                                    HitDeltaTime = 0.5f;
                                    if (!Serving)
                                        animController.TennisHit();

                                    // The hit passes the unnormalized aim times 450, so a
                                    // half-length aim hits with half the strength.
                                    SVM.AttemptHit(racketPos, GetThrowDir() * 450, this);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the down vector
    /// </summary>
    /// <returns></returns>
    private Vector3 GravDir(Vector3 Position)
    {
        // Needs the GravityCentre found in Start. Every gravity, facing and probe direction in
        // this class comes from here.
        return gravCentre.GravDir(Position);
    }

    /// <summary>
    /// Runs before every mode except GrabLand. It applies gravity, advances the air, land and jump
    /// timers, and turns the character toward its movement or input, or toward the aim when
    /// throwing.
    /// </summary>
    private void UpdatePhysicsCommon()
    {
        // gravitational shenanigans
        Vector3 gravityDirrection = GravDir(transform.position);

        // Honestly I think we can remove most of this as i'm attempting to prevent the running away on a curved 'floor'
        Vector3 localFloorVelocity = _MainBody.velocity - Vector3.Dot(_MainBody.velocity, gravityDirrection) * gravityDirrection;

        _MainBody.angularVelocity = Vector3.zero;

        _MainBody.AddForce(-32 * gravityDirrection);

        if (onGround)
        {
            airTime = 0.0f;
        }
        else
        {
            airTime += Time.fixedDeltaTime;
        }

        landTime += Time.fixedDeltaTime;
        JumpTime += Time.fixedDeltaTime;

        // facing direction
        if (localFloorVelocity.sqrMagnitude > 0.1f)
            lastFloorVel = localFloorVelocity.normalized;

        // Crossing twice keeps only the part of lastFloorVel perpendicular to gravity, giving the
        // facing along the ground. lastFloorVel changes only when ground speed squared is above
        // 0.1, so a stopped character keeps its last facing.
        Vector3 facingDir = Vector3.Cross(Vector3.Cross(gravityDirrection, lastFloorVel).normalized, gravityDirrection);


        // For gravity (0,1,0) this gives (1,0,0), so positive input means moving toward screen
        // right on the local surface.
        Vector3 zAlignedFlow = Vector3.Cross(gravityDirrection, Vector3.forward);

        float facingVal = _controls.X * zAlignedFlow.x + _controls.Y * zAlignedFlow.y;
        float truefacingval = _controls.X;
        if (EnableTennis && Serving)
        {
            truefacingval = 0;
            facingVal = 0;
        }
        // With SSControls, the stick is projected onto the local surface direction. Otherwise raw
        // X is used.
        if (SSControls)
            truefacingval = facingVal;

        Vector3 inputHeading = Vector3.zero;

        if ((_mode == CharacterMode.Run) && (Mathf.Abs(truefacingval) > 0.1f))
        {
            inputHeading = zAlignedFlow * truefacingval;

            inputHeading.Normalize();
            // Input heading is weighted twice as heavily as the current motion, so the stick
            // decides which way the character faces.
            facingDir += inputHeading * 2.0f;
        }

        if (facingDir.magnitude < 0.0001f)
        {
            facingDir = new Vector3(-gravityDirrection.y, gravityDirrection.x, 0);
            facingDir.Normalize();
        }



        Quaternion desiredRot = Quaternion.LookRotation(facingDir.normalized, gravityDirrection);
        _MovingBackwards = false;
        if (EnableThrow || EnableTennis)
        {
            // When the aim points behind the facing, the facing flips and _MovingBackwards is set.
            // That lets the character face its aim while moving the other way.
            if (Vector3.Dot(facingDir, GetThrowDir()) < 0)
            {
                facingDir = -facingDir;
                lastFloorVel = facingDir;
                desiredRot = Quaternion.LookRotation(facingDir.normalized, gravityDirrection);
                _MovingBackwards = true;
            }
        }
        // Turns only 10% of the way per step, for a smooth turn.
        desiredRot = Quaternion.Slerp(transform.rotation, desiredRot, 0.1f);


        transform.rotation = desiredRot;



    }

    private bool _MovingBackwards = false;

    public bool IsMovingBackwards()
    {
        return _MovingBackwards;
    }

    private void UpdateLand()
    {
        animController.SetState(CharacterState.FlyLand);
        // The landing ends when the animation reports it is finished or 0.6 seconds after landTime
        // was zeroed, whichever comes first.
        if (animController.IsFlyLandFinished() || landTime > 0.6f)
            _mode = CharacterMode.Run;

    }

    /// <summary>
    /// In flight, _flyDir eases toward the velocity direction plus a sideways stick steer. Thrust,
    /// side-slip damping and drag are applied. The mode ends on the ground, on a ledge or swing
    /// hook, or ahead of an obstacle.
    /// </summary>
    private void UpdatePhysicsFly()
    {
        JumpHeldTime = 0f;
        Vector3 gravityDirrection = GravDir(transform.position);
        jumpPressedTimer += Time.fixedDeltaTime;
        // are we gating off this fly
        if (_controls.GatedJump ||
            _controls.GatedFly)
        {

            landTime = 0.0f;
            _mode = CharacterMode.Run;

            landTime = 0.0f;
            return;
        }


        if (Mathf.Abs(_controls.X) < 0.1f)
            jumpPressedTimer = 100.0f;// ignore joy deadzone, set to past

        animController.SetState(CharacterState.Fly);

        // Calculate joystick forward facing angle
        Vector3 zAlignedFlow = -Vector3.Cross(Vector3.forward, _flyDir);
        zAlignedFlow.Normalize();
        float plr = 1.0f;

        if (Vector3.Dot(zAlignedFlow, gravityDirrection) < 0)
            plr = -1.0f;
        zAlignedFlow = zAlignedFlow * plr;

        Vector3 facing = _flyDir;

        if (_MainBody.velocity.magnitude > 0.01f)
            facing = _MainBody.velocity.normalized;


        Vector3 targetFacing = new Vector3(_controls.X, _controls.Y, 0f);

        float targetAmmount = Vector3.Dot(targetFacing, zAlignedFlow.normalized);
        facing += zAlignedFlow * 0.25f * targetAmmount;

        facing.Normalize();
        _flyDir = Vector3.Lerp(_flyDir, facing, 0.2f);

        // animation properties

        float flyingAlign = (Vector3.Dot(gravityDirrection, _flyDir) + 1f) * 0.5f;
        SmoothFly = Mathf.Lerp(SmoothFly, flyingAlign, 0.075f);

        animController.setFlyValue(SmoothFly);


        // velocity increase

        float crossSlife = 10;

        // Cancels sideways slip with a gain of 10. For example, 2 units/s of sideways speed gives
        // a force of 20 against it.
        float factor = Vector3.Dot(_MainBody.velocity, zAlignedFlow);

        _MainBody.AddForce(-crossSlife * factor * zAlignedFlow);


        float boost = 4.0f;

        _MainBody.AddForce(boost * facing);
        _MainBody.AddForce(-_MainBody.velocity * 0.15f);


        // state transition handling
        if (onGround)
        {
            landTime = 0.0f;
            _mode = CharacterMode.FlyLand;
        }


        // we have touched something we want to grab land
        if (Mathf.Abs(transform.forward.z) < 0.8f)
        {
            var localPosition = transform.position + transform.forward * 2;
            localPosition += (gravityDirrection * 2);
            Vector3 downDirrection = -gravityDirrection;

            var uptestRay = new Ray(localPosition, downDirrection);
            RaycastHit hitInfo;

            if (Physics.Raycast(uptestRay, out hitInfo, 2))
            {
                if (Vector3.Dot(hitInfo.normal, gravityDirrection) > 0.7f)
                {
                    grabbedColider = hitInfo.collider.transform;

                    if(grabbedColider.GetComponent<CantGrab>() == null && grabbedColider.GetComponent<PickUp>() == null) 
                    { 
                        animController.SetState(CharacterState.GrabLand);

                        _mode = CharacterMode.GrabLand;
                        // The hold point is the character position moved by the probe distance
                        // along the cast direction, and UpdatePhysicsGrabLand pins the character
                        // there.
                        lockedPosition = transform.position + (downDirrection * hitInfo.distance);
                        UpdatePhysicsGrabLand();
                        return;
                    }
                }
            }

            if (availableGrabSwing)
            {
                animController.SetState(CharacterState.GrabSwing);
                _mode = CharacterMode.GrabSwing;
                allowJump = false;
                UpdateGrabSwing();
                return;
            }


        }

        // if we're going to hit the ground in a few frames then switch into the flying state
        // not close enough to force a grab action so do the standard
        RaycastHit fhitInfo;

        // Any non-pickup obstacle within 2.5 units along the flight path starts the landing early.
        if (Physics.Raycast(transform.position, _flyDir, out fhitInfo, 2.5f))
        {
            if(fhitInfo.collider.GetComponent<PickUp>() == null)
            {
                landTime = 0.0f;
                _mode = CharacterMode.FlyLand;
            }
        }
    }


    /// <summary>
    /// Eases the speed along the surface toward a target of 20, or 35 with SpeedUp. It also handles
    /// jumps and their held boost, snaps the character onto ramps, and starts ledge grabs, swings
    /// and flight. It picks the run, jump or idle animation.
    /// </summary>
    private void UpdatePhysicsRun()
    {
        Vector3 gravityDirrection = GravDir(transform.position);

        Vector3 localFloorVelocity = _MainBody.velocity - Vector3.Dot(_MainBody.velocity, gravityDirrection) * gravityDirrection;
        
        Vector3 zAlignedFlow = Vector3.Cross(gravityDirrection, Vector3.forward);

        float targetSpeed = 20.0f; // default run speed max
        float speedGain = 0.15f;   // how fast we get there


        float facingVal = _controls.X * zAlignedFlow.x + _controls.Y * zAlignedFlow.y;
        float truefacingval = _controls.X;
        if (SSControls)
            truefacingval = facingVal;

        if (_ActivePickup == DodgeBallPickup.DodgeBallPickupType.SpeedUp)
            targetSpeed *= 1.75f;


        if (truefacingval < -0.1f)
        {
          float currentSpeed = Vector3.Dot(zAlignedFlow, _MainBody.velocity);
          float delta = -targetSpeed - currentSpeed;

          // Each step closes 15% of the gap, scaled by stick strength. For example, at speed 10
          // with the stick at 1, the gain is (20-10)·0.15 = 1.5.
          _MainBody.velocity = _MainBody.velocity + zAlignedFlow * (delta * speedGain) * -truefacingval;
        }

        if (truefacingval > 0.1f)
        {
          float currentSpeed = Vector3.Dot(zAlignedFlow, _MainBody.velocity);
          float delta = targetSpeed - currentSpeed;

          _MainBody.velocity = _MainBody.velocity + zAlignedFlow * (delta * speedGain) * truefacingval;
        }

        // With no input, 10% of the surface speed is removed each step.
        if (Mathf.Abs(truefacingval) < 0.1f)
        {
            float currentSpeed = Vector3.Dot(zAlignedFlow, _MainBody.velocity);

            _MainBody.velocity = _MainBody.velocity - zAlignedFlow * (currentSpeed * 0.1f);
        }


        bool LockMotion = false;
        // Shortly after leaving the floor, unless just jumped, vertical velocity is cut and a pull
        // of 5 toward the surface is added. With the stick fully centred, LockMotion also removes
        // 90% of surface speed and later pins the position.
        if (airTime < 0.20f && JumpTime > 0.25f)
        {
            // a bit of a delayed grace period to make the controlls feel a bit more forgiving
            // Only gravity pull us back if we've been away from the floor for a while. This way we can launch ourselves a bit off ramps
            // then we'll still grav pull us down

            float factor = Vector3.Dot(GravDir(transform.position), _MainBody.velocity);
            Vector3 addedVelocity = factor * GravDir(transform.position);
            _MainBody.velocity = _MainBody.velocity - addedVelocity;
            _MainBody.velocity = _MainBody.velocity - GravDir(transform.position) * 5.0f;

            if (Mathf.Abs(truefacingval) < 0.01f)
            {
                LockMotion = true;

                float delta = Vector3.Dot(zAlignedFlow, _MainBody.velocity);

                _MainBody.velocity = _MainBody.velocity - zAlignedFlow * (delta * 0.9f);
            }

        }

        RaycastHit fhitInfo;
        // If the floor is closer than 2.95, the character is pushed out along gravityDirrection to
        // 2.95. For example, a hit at 2.5 moves it by 0.45.
        if (Physics.Raycast(transform.position, -GravDir(transform.position), out fhitInfo, 2.95f, _noRayMask))
        {
            transform.position = transform.position + (GravDir(transform.position) * (2.95f - fhitInfo.distance));
        }

        // A jump replaces the velocity along gravityDirrection with 16. allowJump stays false
        // until Jump is released, so holding the button cannot chain jumps.
        if (_controls.Jump && onGround && JumpTime > 0.1f && allowJump)
        {

            // first strip off all 'down' velocity
            // then add a z amount upwards 
            float factor = Vector3.Dot(GravDir(transform.position), _MainBody.velocity);
            Vector3 addedVelocity = factor * GravDir(transform.position);

            _MainBody.velocity = _MainBody.velocity - addedVelocity;

            _MainBody.velocity = _MainBody.velocity + gravityDirrection * 16;



            onGround = false;
            JumpTime = 0.0f;

            _JumpReleased = false;

            if (_SoundEffects)
                _SoundEffects.PlaySound(SoundEffects.SoundEffect.Jump);

            allowJump = false;
        }

        if (!_controls.Jump)
            allowJump = true;

        // _JumpReleased is cleared just before, so the held branch runs on every step Jump is
        // held. The boost shrinks linearly to zero at airTime 0.5. For example, at airTime 0.2
        // with a fixedDeltaTime of 1/120, it adds 2.25·0.3·0.5 ≈ 0.34 per step, doubled with
        // JumpUp.
        _JumpReleased = false;
        if (_controls.Jump == false)
            _JumpReleased = true;
        else
        {
            if (!_JumpReleased)
            {
                float jumpPower = 1.0f;
                if (_ActivePickup == DodgeBallPickup.DodgeBallPickupType.JumpUp)
                    jumpPower *= 2.0f;

                float closetoOne = Time.fixedDeltaTime * 60.0f; //we're changing the fixed timestep to 120hz so we can catch things on 'platform edges' better.
                _MainBody.velocity = _MainBody.velocity + gravityDirrection * jumpPower * 2.25f * Mathf.Clamp01(0.5f - airTime) * closetoOne;
            }
        }
        if (airTime > 0.1f)
        {
            animController.SetState(CharacterState.Jump);

            // we are in the air
            if (Mathf.Abs(transform.forward.z) < 0.95f)
            {
                // grabbing ladders and things
                var localDir = transform.forward;
                localDir.z = 0;
                localDir.Normalize();

                // The ledge probe starts 1.5 ahead of the character (forward flattened to the XY
                // plane) and 3.5 up, and casts 2 down. The grab happens only while Jump is held
                // and the hit normal is within about 41 degrees of up.
                var localPosition = transform.position + localDir * 1.5f;
                localPosition += (transform.up * 3.50f);

                Vector3 downDirrection = -transform.up;

                var uptestRay = new Ray(localPosition, downDirrection);
                RaycastHit hitInfo;

                if (_controls.Jump && Physics.Raycast(uptestRay, out hitInfo, 2))
                {
                    if (Vector3.Dot(hitInfo.normal, transform.up) > 0.75f) 
                    {

                        // Prevent grabbing objects that can't be grabbed, pickups etc
                        grabbedColider = hitInfo.collider.transform;

                        if(grabbedColider.GetComponent<CantGrab>() == null && grabbedColider.GetComponent<PickUp>() == null)
                        { 
                            animController.SetState(CharacterState.GrabLand);
                            _mode = CharacterMode.GrabLand;
                            lockedPosition = transform.position + (downDirrection * hitInfo.distance) + (gravityDirrection * 1.0f);
                            UpdatePhysicsGrabLand();
                            return;
                        }
                    }
                }

                if (availableGrabSwing)
                {
                    animController.SetState(CharacterState.GrabSwing);
                    if (_mode != CharacterMode.GrabSwing)
                    {
                        // The swing direction is chosen only when entering the swing, from the
                        // sign of the z part of forward × gravityDirrection, so it stays fixed for
                        // the whole swing.
                        GrabSwingDir = Vector3.Cross(transform.forward, gravityDirrection).z;

                        if (GrabSwingDir > 0)
                        { GrabSwingDir = 1; }
                        else
                        { GrabSwingDir = -1; }

                    }


                    _mode = CharacterMode.GrabSwing;
                    allowJump = false;
                    UpdateGrabSwing();
                    return;
                }
            }
        }
        else
        {
            animController.SetState(CharacterState.Run);
        }

        jumpPressedTimer += Time.fixedDeltaTime;

        // If already grounded, a gated fly press launches the character at speed 32 between
        // gravityDirrection and forward. It is also lifted off the floor so the next floor test
        // does not snap it back at once.
        if (_controls.GatedFly)
        {
            _flyDir = gravityDirrection;
            jumpPressedTimer = 100.0f;

            if (onGround)
            {

                float factor = Vector3.Dot(GravDir(transform.position), _MainBody.velocity);
                Vector3 addedVelocity = factor * GravDir(transform.position);

                _MainBody.velocity = _MainBody.velocity - addedVelocity;

                _MainBody.velocity = _MainBody.velocity + ((gravityDirrection + transform.forward).normalized * 32);
                _MainBody.position += gravityDirrection * 0.1f;
                transform.position += gravityDirrection * 0.5f;
                onGround = false;
                LockMotion = false;
            }

            _mode = CharacterMode.Fly;
        }
        if (Mathf.Abs(truefacingval) < 0.1f)
            jumpPressedTimer = 100.0f;// ignore joy deadzone, set to past

        if (_MainBody.velocity.magnitude > 0.1f && _trueDeltaPos.magnitude > 0.01f && LockMotion == false)
        {
            // Animation speed follows surface speed, 0.1 per unit. For example, 20 units/s plays
            // at 2x.
            animController.SetSpeed(localFloorVelocity.magnitude * 0.1f);
        }
        else
        {
            if (LockMotion)
                transform.position = _prevPosition;

            animController.SetState(CharacterState.Idle);
            animController.SetSpeed(1f);
        }


        if (_controls.Jump)
        {
            JumpHeldTime += Time.fixedDeltaTime;
        }
        else
        {
            JumpHeldTime = 0f;
        }
    }

    /// <summary>
    /// Before the swing or while airborne, normal run physics applies. A grounded swing freezes the
    /// character. The serve ends once ServeTime passes 0.95.
    /// </summary>
    private void UpdatePhysicsServe()
    {

        // gravitational shenanigans
        Vector3 gravityDirrection = GravDir(transform.position);
        Vector3 zAlignedFlow = Vector3.Cross(gravityDirrection, Vector3.forward);

        float facingVal = _controls.X * zAlignedFlow.x + _controls.Y * zAlignedFlow.y;

        if(!onGround || !ServeDoHit)
        {
          UpdatePhysicsRun();
          _mode = CharacterMode.Run;
        }

        if ((Mathf.Abs(facingVal) < 0.5f ) && onGround || ServeDoHit)
        {
            animController.SetState(CharacterState.TennisServe);
            if(onGround && ServeDoHit)
            {
                _MainBody.velocity = Vector3.zero;
            }

        }

        // ServeTime also advances in the ServeDoHit block below, so a swing in the air advances it
        // twice per step.
        if(!onGround && ServeDoHit)
        {
            animController.SetState(CharacterState.TennisAirServe);
            ServeTime += Time.fixedDeltaTime;
        }

        if(!ServeDoHit)
        {
          animController.HoldServeDelta(true);
        }
        animController.ServeSwing = ServeTime;
        animController.SetSpeed(1f);

        if (ServeDoHit)
        {
            ServeTime += Time.fixedDeltaTime;
            animController.HoldServeDelta(false);
        }

        if(ServeTime > 0.95f)
        {
          Serving = false;
        }

    }

    Vector3 GetGrabOffset()
    {
        // The point 4 units along the character's up axis, which UpdateGrabSwing places on the
        // hook.
        return transform.up * 4;
    }

    public Vector3 GetGrabLocation()
    {
        Vector3 pos = transform.position;
        pos += GetGrabOffset();
        return pos;
    }
    /// <summary>
    /// Keeps the character hanging 4 units from the hook along the line to it, facing along the
    /// swing tangent. The stick adds velocity along the tangent, and Jump releases the hook.
    /// </summary>
    void UpdateGrabSwing()
    {
        if (availableGrabSwing == null)
        {
            _mode = CharacterMode.Run;
            return;

        }

        JumpHeldTime = 0;
        Vector3 newPos = transform.position;

        // gHook is the unit direction in the XY plane from the character to the hook, and
        // LookRotation makes it the character's up axis.
        Vector3 gHook = availableGrabSwing.transform.position - transform.position;
        gHook.z = 0;
        gHook.Normalize();

        Vector3 tangentToSurface = Vector3.Cross(gHook, Vector3.forward);

        tangentToSurface.Normalize();

        Quaternion desiredRot = Quaternion.LookRotation(tangentToSurface * GrabSwingDir, gHook);

        transform.rotation = desiredRot;

        Vector3 midPointHook = availableGrabSwing.transform.position - GetGrabOffset();

        Vector3 targetsnap = midPointHook - newPos;

        // For example, with the hook at (0,10,0) and the character at (0,7,0), the target is
        // (0,6,0). The error of (0,-1,0) adds (0,-30,0) to velocity, while the next line sets the
        // position itself.
        _MainBody.velocity += targetsnap * 30.0f;

        midPointHook.z = 0;
        transform.position = midPointHook;
        animController.SetSpeed(0.0f);

        float MoveVal = _controls.X * tangentToSurface.x + _controls.Y * tangentToSurface.y;

        if (MoveVal > 0.1f)
        {
            animController.setSwingValue(0.0f);
            _MainBody.velocity += tangentToSurface * 0.3f;
        }
        else
        {
            if (MoveVal < -0.1f)
            {
                animController.setSwingValue(1.0f);
                _MainBody.velocity -= tangentToSurface * 0.3f;
            }
            else
            {
                animController.setSwingValue(0.5f);
            }
        }
        // allowJump was false on entry, so Jump must be released once before it can let go.
        // Clearing availableGrabSwing stops an immediate re-grab.
        if (allowJump && _controls.Jump)
        {
            _MainBody.velocity = _MainBody.velocity - gHook * 20;
            _mode = CharacterMode.Run;
            availableGrabSwing = null;
        }
        else
        {
            allowJump = !_controls.Jump;
        }
    }

    /// <summary>
    /// Pins the character at lockedPosition on the grabbed object. Making that object _parent lets
    /// UpdateParentRelative move lockedPosition with a moving base. airTime is zeroed so that carry
    /// check passes.
    /// </summary>
    void UpdatePhysicsGrabLand()
    {
        _parent = grabbedColider.transform;
        transform.position = lockedPosition;
        _MainBody.velocity = Vector3.zero;
        animController.SetSpeed(1.0f);

        Vector3 front = transform.forward;
        front.z = 0;
        front.Normalize();

        // The capsule centre follows the ragdoll root's offset in local space, so the collider
        // stays with the animated climbing body.
        Vector3 pos = ragdollRoot.transform.position; 
        pos -= transform.position;  

        pos = Quaternion.Inverse(transform.rotation) * pos;


        _MainCapCollider.center = pos;

        Vector3 gravityDirrection = GravDir(transform.position);
        Quaternion desiredRot = Quaternion.LookRotation(front, gravityDirrection);
        transform.rotation = desiredRot;


        airTime = 0.0f;
    }

    /// <summary>
    /// Finishes a ledge climb. The character is placed at lockedPosition plus half of GrabOffset in
    /// local space, (0, 5.23, 2.05), with z zeroed. Syncing _prevPosition stops Update from pulling
    /// it back, and zeroing JumpTime delays the next jump by 0.1 seconds.
    /// </summary>
    public void EndGrabLand()
    {
        _mode = CharacterMode.Run;
        Vector3 finalOffset = transform.TransformDirection(GrabOffset * 0.5f) ;
        transform.position = lockedPosition + finalOffset;
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;
        animController.SetState(CharacterState.Idle);
        animController.SetSpeed(1.0f);
        _prevPosition = transform.position;
        JumpTime = 0f;
        _MainCapCollider.center = Vector3.zero;
    }

    /// <summary>
    /// _parent is not cleared when leaving a surface, so the airTime under 0.1 check is what stops
    /// carrying once airborne. A MovingBase delta also moves lockedPosition, so a ledge hold rides
    /// with it.
    /// </summary>
    void UpdateParentRelative()
    {
        if (_parent != null)
        {
            Vector3 initialPos = transform.position;
            {
                var platform = _parent.GetComponent<MovingPlatform>();
                if ((platform != null) && (airTime < 0.1f))
                {
                    transform.position = transform.position + platform.delta;
                }                
            }

            {
                var platform = _parent.GetComponent<MovingBase>();
                if ((platform != null) && (airTime < 0.1f))
                {
                    transform.position = transform.position + platform.getDelta(transform.position);
                    lockedPosition = lockedPosition + (transform.position - initialPos);
                }
            }
        }
    }

    void LateUpdate()
    {
    }

    /// <summary>
    /// Runs only while alive. A surface below within 3.10, with a normal within about 45 degrees of
    /// gravityDirrection and not spikes or a pickup, snaps the character to exactly 3 units and
    /// marks it grounded.
    /// </summary>
    void SolidFloorTest()
    {
        if (!alive)
            return;

        var gravityDirrection = GravDir(transform.position);
        var testRay = new Ray(transform.position, -gravityDirrection);
        RaycastHit hitInfo;

        if (Physics.Raycast(testRay, out hitInfo, 3.10f, _noRayMask))
        {
            if (Vector3.Dot(hitInfo.normal, gravityDirrection) > 0.7f)
            {
                bool killFloor = false;
                bool grabPickUp = false;
                if (hitInfo.collider.transform.GetComponent<DeathSpikes>() != null)
                {
                    killFloor = true;
                }
                if (hitInfo.collider.transform.GetComponent<PickUp>() != null)
                {
                    grabPickUp = true;
                }
                if (!grabPickUp && !killFloor)
                {
                    // A hit at 3.05 moves the character 0.05 toward the surface, and a hit at 2.9
                    // moves it 0.1 away.
                    Vector3 adjustment = (hitInfo.distance - 3) * -gravityDirrection;
                    transform.position = transform.position + adjustment;

                    var platform = hitInfo.collider.transform.GetComponent<MovingBase>();
                    // Only a MovingBase becomes the parent here. Collision contacts can make any
                    // object the parent.
                    if (platform)
                    {
                        _parent = platform.transform;
                    }

                    onGround = true;
                }
            }


        }

    }


    /// <summary>
    /// Spikes trigger the ragdoll unless LevelLogic reports input locked. Any contact whose normal
    /// is within about 45 degrees of gravityDirrection makes that object the parent and marks the
    /// character grounded.
    /// </summary>
    void OnCollisionEnter(Collision collisionInfo)
    { // so we don't have to mess round with iterating through everything
        bool killFloor = false;
        if (collisionInfo.collider.gameObject.GetComponent<DeathSpikes>() != null)
        {
            killFloor = true;
        }
        if (killFloor)
        {
            if (!_logic || !_logic.IsInputLocked())        // we shouldn't die if level is complete
                ActivateRagdoll();
        }

        for (int I = 0; I < collisionInfo.contacts.Length; I++)
        {
            if (Vector3.Dot(collisionInfo.contacts[I].normal, GravDir(transform.position)) > 0.7f)
            {
                _parent = collisionInfo.gameObject.transform;
                onGround = true;
            }
        }

    }

    private enum CharacterMode
    { 
        Run = 0 ,
        Fly = 1,
        FlyLand = 2,
        GrabLand = 3,
        GrabSwing = 4,
        SpecialFly = 5

    }


    /// <summary>
    /// Same spikes and floor checks as OnCollisionEnter. With SpecialTrainKill and a MovingBase
    /// parent, a grounded non-floor contact with anything that is not a MovingBase calls Kill,
    /// which still respects InvincibleTime.
    /// </summary>
    void OnCollisionStay(Collision collisionInfo)
    {
        bool killFloor = false;
        if (collisionInfo.collider.gameObject.GetComponent<DeathSpikes>() != null)
        {
            killFloor = true;
        }
        if (killFloor)
        {
            if (!_logic || !_logic.IsInputLocked())        // we shouldn't die if level is complete
                ActivateRagdoll();
        }

        bool killOnMove = false;
        MovingBase platform = null;

        if (SpecialTrainKill && (_parent != null))
        {
            platform = _parent.GetComponent<MovingBase>();
            if (platform != null)
            {
                killOnMove = true;
            }
        }


        for (int I = 0; I < collisionInfo.contacts.Length; I++)
        {
            if (Vector3.Dot(collisionInfo.contacts[I].normal, GravDir(transform.position)) > 0.7f)
            {
                _parent = collisionInfo.gameObject.transform;
                onGround = true;
            }
            else
            {
                if (killOnMove && (collisionInfo.collider.transform.GetComponent<MovingBase>() == null))
                {
                    if (onGround)
                    {
                        Kill();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Shared input state, filled by _controls.Update, the mouse override and the AI each step.
    /// </summary>
    controls _controls = new controls();
    public int TeamID = 0;

    Vector3 ThrowDir = Vector3.zero;


    /// <summary>
    /// Movement since the last snapshot, measured in Update and read by UpdatePhysicsRun.
    /// </summary>
    Vector3 _trueDeltaPos = Vector3.zero;

    BaseManAI _AIController;
    /// <summary>
    /// Seconds since last grounded, reset by UpdatePhysicsCommon and UpdatePhysicsGrabLand. It
    /// limits jump boost, ramp snapping and platform carry.
    /// </summary>
    private float airTime;
    private float JumpTime;
    private float landTime;
    private float JumpHeldTime;

    private bool onGround = false;


    /// <summary>
    /// Last ground-movement direction, kept while stopped so the facing does not snap.
    /// </summary>
    private Vector3 lastFloorVel = Vector3.left;
    

    /// <summary>
    /// Chooses which physics method UpdateAll runs. Serving overrides it.
    /// </summary>
    CharacterMode _mode = CharacterMode.Run;

    /// <summary>
    /// Current flight heading, set to gravityDirrection on take-off and eased each flight step.
    /// </summary>
    Vector3 _flyDir = Vector3.up;
    float SmoothFly = 0.5f;



    float jumpPressedTimer = 1.0f;

    /// <summary>
    /// Position snapshot for Update's drift correction and for LockMotion pinning. Every teleport
    /// must update it.
    /// </summary>
    Vector3 _prevPosition = Vector3.zero;

    Vector3 _CurrentPosition = Vector3.zero;
    GravityCentre gravCentre;

    SoundEffects _SoundEffects;

    public CharacterAnimationController animController;

    /// <summary>
    /// +1 or -1, set on entering a swing and multiplied into the swing tangent.
    /// </summary>
    private float GrabSwingDir = 1.0f;


    /// <summary>
    /// When true, run input is projected onto the local surface direction instead of using raw X.
    /// </summary>
    public bool SSControls = true;

    private DodgeBallPickup.DodgeBallPickupType _ActivePickup = DodgeBallPickup.DodgeBallPickupType.None;

    public bool forceSpecial = false;
    public bool forceSpecialAlt = false;

    public GameObject ragdollRoot;
    private bool ragdollActive = false;

    Vector3 startPos; // we need to start at the same spot.

    FollowCam2D _camera;

    LevelLogic _logic;

    bool _JumpReleased = true;

    Rigidbody[] _RagdollBodys;

    Animation _Animation;
    CapsuleCollider _MainCapCollider;

    bool _levelHasWater = false;

    Rigidbody _MainBody;

    public bool EnableThrow = false; // throw to activate
    public bool EnableTennis = false;

    public bool _IsFrontEnd = false;


    Vector3 GrabOffset = new Vector3(0, 10.469279f, 4.09814f);


    public bool GolfMode = false;
    private bool Serving = false;
    private bool ServeDoHit = false;
    private float ServeTime = 0f;
    private float HitDeltaTime = 0f;

    public SkinnedMeshRenderer _skinnedMesh = null;

    public Transform ThrowGuide;
    int _noRayMask;
    /// <summary>
    /// A hook the character may grab while airborne or flying. UpdateGrabSwing falls back to Run
    /// when it is null.
    /// </summary>
    public GrabSwing availableGrabSwing = null;

    public bool allowJump = false;

    /// <summary>
    /// Hold point for a ledge grab, shifted by moving bases and used by EndGrabLand.
    /// </summary>
    public Vector3 lockedPosition = Vector3.zero;


    private MouseInputSystem mouseSystem;


    private float DeadTime;
    /// <summary>
    /// Positive values block Kill.
    /// </summary>
    private float InvincibleTime;

    private bool UnragdollStarted = false;
    private Transform grabbedColider;

    public bool SpecialTrainKill = false;
    /// <summary>
    /// Object the character stands on or hangs from, whose motion UpdateParentRelative adds to the
    /// character's position.
    /// </summary>
    private Transform _parent = null;

    /// <summary>
    /// Fixed steps since the last Update, and Update resets it to zero.
    /// </summary>
    int fixedCount = 0;
}
