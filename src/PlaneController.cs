/*
 * Runs one networked plane, either player- or AI-controlled, over Photon. The owning client steers
 * it (mouse raycast for a human, AIController for an AI), sets its rigidbody velocity, and streams
 * pose, health, kills, AI id and shooting state in OnPhotonSerializeView. Other clients freeze its
 * rigidbody and ease toward the received pose. Damage arrives through the GetDamage RPC; on the
 * owner, a fatal hit, a fall below y -100 or a crash makes the last damager's view send GetKill to
 * all clients, buffered. OnDestroy then spawns pooled debris, unregisters the plane from
 * Game.instance.Actors and, for an owned AI, starts its respawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public class PlaneController : Photon.PunBehaviour
{
    public bool isAI;
    public string playerName;
    public int health;
    public int kills;
    /// <summary>
    /// For a human this is the photon view owner; for an AI it is Game.instance.fakePlayers[aiId].
    /// Kill and damage lookups in Actors match against it.
    /// </summary>
    public PhotonPlayer player;
    /// <summary>
    /// Indexes fakePlayers and selects the leaderboard slot whose owner ID is -100 - aiId, so aiId
    /// 2 matches slot owner ID -102.
    /// </summary>
    public int aiId;



    private Rigidbody rb;

    /// <summary>
    /// Grows every physics step in FixedUpdate; the velocity vector built from it is then capped at
    /// maxForwardsVelocity.
    /// </summary>
    public float forwardsVelocity;
    public Vector3 velocity;
    public float acceleration;
    public float maxForwardsVelocity;

    /// <summary>
    /// Destroyed in Start for remote and AI planes, so only the local human's plane keeps it.
    /// </summary>
    public GameObject MousePlane; 

    public Transform MouseRef;

    public LayerMask MouseMask;

    /// <summary>
    /// Set from the arrow keys to -200, 200 or 0 and applied as a rotation about the local z axis
    /// of the mouse steering target.
    /// </summary>
    public float yawAngle;

    public Vector3 currentForward;

    /// <summary>
    /// Distances between the unit forward vector and world up or down, ranging 0 to 2; flying
    /// straight down gives distanceToWorldDown 0 and distanceToWorldUp 2.
    /// </summary>
    public float distanceToWorldUp = 0f;
    public float distanceToWorldDown = 0f;

    public Transform SkySphere;

    public ParticleSystem NearWaterParticles;
    
    public Transform model;



    /// <summary>
    /// Filled only by OnPhotonSerializeView on non-owning clients and used as lerp targets in
    /// FixedUpdate.
    /// </summary>
    private Vector3 remotePos; //remote pos, what we recieve
    private Quaternion remoteRot; //remote ^     ^ rotation


    public CombatSystem combatSystem;

    public WaypointController wp;
    public AIController ai;


    /// <summary>
    /// Resolved only for AI planes, in Start or IdentifyDelayed, to write the AI's name into its
    /// leaderboard row.
    /// </summary>
    private LeaderboardSlot lbSlot;
    private LeaderboardSlotBehaviour lbSlotB;


    private float timeWithoutDamage = 0f;


    void Awake()
    {
        // Seeding the remote targets with the spawn pose makes a remote copy hold still until the
        // first network update, instead of easing toward the origin.
        rb = GetComponent<Rigidbody>();

        remotePos = transform.position;
        remoteRot = transform.rotation;
    }

    public Transform pointerRef;

    public Transform target;

    public AudioSource engineSound;
    public AudioSource whiteNoise;
    public AudioSource windNoise;

    /// <summary>
    /// Target volumes that whiteNoise and windNoise ease toward each physics step; only the local
    /// human plane sets them.
    /// </summary>
    float whiteNoiseTVolume = 0f;
    float windNoiseTVolume = 0f;

    public LayerMask waterMask;

    void Start()
    {
        // Material slots 0 and 2 get the same random colour, slot 2 scaled by 1.2; each client
        // rolls its own colour.
        Color planeColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);

        model.GetComponent<Renderer>().materials[0].color = planeColor;
        model.GetComponent<Renderer>().materials[2].color = planeColor * 1.2f;

        if (!photonView.isMine)
        {
            //we dont want to control this object! (its someone elses)
            Game.instance.ui.AddEnemyIndicator(transform);

            // Remote copies are moved by the lerp in FixedUpdate, not by physics.
            rb.constraints = RigidbodyConstraints.FreezeAll; //freeze all position and rotation so collider works properly when rotating and moving for others

            Destroy(MousePlane);
        }
        else
        {
            if (!isAI)
            {
                Game.instance.gameCamera.GetComponent<AudioListener>().enabled = false; //Disable other people's audio listening!
                gameObject.AddComponent<AudioListener>(); //Add listening for current player!

                //hide awareness trigger for our player
                Destroy(transform.Find("AwarenessTrigger").gameObject);
            }
            else
            {
                Game.instance.ui.AddEnemyIndicator(transform); //add red arrow indicator
                Destroy(MousePlane);
            }
        }

        //player ui
        if (!isAI)
        {
            // A human takes name and kills from the view owner; if that owner is already recorded
            // as Winner, this plane becomes WinnerActor and the match-end routine starts on
            // Game.instance.
            playerName = photonView.owner.NickName;
            kills = Game.GetKills(photonView.owner);

            if (Game.instance.Winner == photonView.owner)
            {
                Game.instance.WinnerActor = gameObject;
                Game.instance.StartCoroutine(Game.instance.MatchEndRoutine());
            }

            player = photonView.owner;
        }
        else
        {
            //ai
            player = Game.instance.fakePlayers[aiId];

            playerName = player.NickName;

            // An empty nickname gets a random guest name; integer Random.Range excludes the upper
            // bound, so the number is 1 to 998.
            if (playerName.Length == 0)
            {
                playerName = "Guest" + Random.Range(1, 999);
            }

            // The unbox requires the "kills" custom property to hold an int.
            kills = (int)player.CustomProperties["kills"];

            Debug.Log("identified ai actor with photon player id: " + player.ID);
            

            //leaderboard
            lbSlot = Game.instance.ui.LbSlots.Find(s => s.owner.ID == -100 - aiId);

            if (lbSlot != null)
            {
                lbSlotB = lbSlot.slotActor.GetComponent<LeaderboardSlotBehaviour>();
                lbSlotB.text.text = playerName;
            }
        }

        // Registering here makes the plane findable by every player-based lookup; OnDestroy
        // removes it.
        Game.instance.Actors.Add(this);
    }

    /// <summary>
    /// Repeats the AI identification from Start: player, name, kills and leaderboard row. It does
    /// not add the plane to Actors.
    /// </summary>
    public void IdentifyDelayed()
    {
        player = Game.instance.fakePlayers[aiId];

        Debug.Log("identified ai (delayed) actor with photon player id: " + player.ID);

        playerName = player.NickName;
        if (playerName.Length == 0)
        {
            playerName = "Guest " + Random.Range(1, 999);
        }

        kills = (int)player.CustomProperties["kills"];

       
        //leaderboard
        lbSlot = Game.instance.ui.LbSlots.Find(s => s.owner.ID == -100 - aiId);

        if (lbSlot != null)
        {
            lbSlotB = lbSlot.slotActor.GetComponent<LeaderboardSlotBehaviour>();
            lbSlotB.text.text = playerName;
        }
    }

    /// <summary>
    /// Writer and reader must serialize the same fields in the same order, so any field added to
    /// one branch must be added to the other. Pose goes to the remote targets, while health, isAI,
    /// kills, aiId and IsShooting overwrite the live fields directly.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //sending
        if (stream.isWriting)
        {
            // Copied to locals because transform properties cannot be passed by ref.
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;

            stream.Serialize(ref pos);
            stream.Serialize(ref rot);

            stream.Serialize(ref health);
            stream.Serialize(ref isAI);
            stream.Serialize(ref kills);
            stream.Serialize(ref aiId);

            stream.Serialize(ref combatSystem.IsShooting);
        }
        else
        {
            //recieving
            stream.Serialize(ref remotePos);
            stream.Serialize(ref remoteRot);

            stream.Serialize(ref health);
            stream.Serialize(ref isAI);
            stream.Serialize(ref kills);
            stream.Serialize(ref aiId);

            stream.Serialize(ref combatSystem.IsShooting);
        }
    }


    void FixedUpdate()
    {

        if(Game.instance.SoundOn) {
            engineSound.volume = 1f;
        }
        else
        {
            engineSound.volume = 0f;
        }

        if (photonView.isMine)
        {
            // An owned plane falling below y -100 credits its last damager, if one is found, and
            // is then destroyed whether or not credit was given.
            if (transform.position.y < -100f && !alreadyDied)
            {
                if(!isAI) Game.instance.ui.ShowKilled(null);

                // lastDamagerId is -1 until GetDamage sets it, so a plane never hit finds no one
                // and only logs.
                PlaneController hitter = Game.instance.Actors.Find(a => a.player.ID == lastDamagerId);

                if (hitter != null)
                {
                    this.hitter = hitter;

                    if (!alreadyDied)
                    {
                        ai.damager = hitter;

                        // Runs GetKill on the killer's component on every client, buffered so
                        // later joiners replay it, with the victim and killer players.
                        hitter.photonView.RPC("GetKill", PhotonTargets.AllBuffered, player, hitter.player);

                        alreadyDied = true;
                    }
                }
                else
                {
                    Debug.Log("can't give points: last damager not found");
                }

                PhotonNetwork.Destroy(gameObject);
            }

            if (!isAI)
            {
                //Get point of mouse based on viewport so it's view independent x)
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                RaycastHit rayHit;

                // The nose aims 2 units below the mouse hit along the plane's up. With
                // Time.deltaTime equal to the fixed step of 0.02, the Lerp factor is 1.25 × 0.02 =
                // 0.025 per step.
                if (Physics.Raycast(ray.origin, ray.direction.normalized, out rayHit, Mathf.Infinity, MouseMask))
                {
                    MouseRef.position = rayHit.point - transform.up * 2f;

                    Quaternion dirRotation = Quaternion.LookRotation((rayHit.point - transform.up * 2f) - transform.position, transform.up);
                    transform.rotation = Quaternion.Lerp(transform.rotation, dirRotation * Quaternion.Euler(0, 0, yawAngle), 1.25f * Time.deltaTime);

                    Debug.DrawLine(transform.position, rayHit.point, Color.green);
                }

                //Yaw

                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    // Left takes priority when both arrows are held.
                    yawAngle = -200f;
                }
                else
                {
                    if (Input.GetKey(KeyCode.RightArrow))
                        yawAngle = 200f;
                    else
                        yawAngle = 0f;
                }
            }
            else
            {
                // After ai.Process, the AI turns toward the recorded hitter first, otherwise the
                // closest actor, otherwise the current waypoint, at 0.5 × deltaTime per step.
                ai.Process();

                //if we dont take damage, search for enemy
                if (hitter == null)
                {
                    if (ai.closestActor != null)
                    {
                        Quaternion dir = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(ai.closestActor.transform.position - transform.position), 0.5f * Time.deltaTime);
                        transform.rotation = dir;
                    }
                    else
                    {
                        Quaternion dir = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(wp.CurWaypoint.transform.position - transform.position), 0.5f * Time.deltaTime);
                        transform.rotation = dir;
                    }
                }
                else //turn towards the attacker
                {
                    Quaternion dir = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(hitter.transform.position - transform.position), 0.5f * Time.deltaTime);
                    transform.rotation = dir;
                }
            }

            //Velocity

            forwardsVelocity += maxForwardsVelocity * Time.deltaTime;

            velocity = transform.forward * forwardsVelocity;

            if (velocity.magnitude > maxForwardsVelocity)
                velocity = velocity.normalized * maxForwardsVelocity;

            // Assigned directly each step, so any velocity the rigidbody gained from forces or
            // collisions is replaced.
            rb.velocity = velocity; //linear velocity

            //keep the skybox centered on the player without parenting it

            if(!isAI)
                Game.instance.skybox.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
        else
        {
            //lerp received pos and rot
            this.transform.position = Vector3.Lerp(transform.position, this.remotePos, 5f * Time.deltaTime);
            // A factor of 5 × deltaTime moves a remote copy about 10% of the remaining gap per
            // 0.02 step.
            this.transform.rotation = Quaternion.Lerp(transform.rotation, this.remoteRot, 5f * Time.deltaTime);
        }

        //hypotenuse of the world

        currentForward = this.transform.forward.normalized;

        // Chord distance between unit vectors; distanceToWorldDown below 0.5 means the nose is
        // within about 29 degrees of straight down.
        distanceToWorldUp = Vector3.Distance(currentForward, Vector3.up.normalized);
        distanceToWorldDown = Vector3.Distance(currentForward, Vector3.down.normalized);

        if (photonView.isMine && !isAI)
        {
            // A steep dive turns the wind on; otherwise wind drops unless a mountain trigger
            // currently holds isCloseToAMountain true.
            if (distanceToWorldDown < 0.5f)
            {
                windNoiseTVolume = 1f;
            }
            else
            {
                if(!isCloseToAMountain)
                    windNoiseTVolume = 0f;
            }
        }

        //---
        //do raycast and clip down
        
        RaycastHit rayHit2;
        
        // Runs for every copy, remote ones included: water within 5 units below places the spray
        // at the hit point, facing the surface normal.
        if(Physics.Raycast(this.transform.position, Vector3.down, out rayHit2, 5f, waterMask)) {
            NearWaterParticles.transform.position = rayHit2.point;
            NearWaterParticles.transform.rotation = Quaternion.LookRotation(rayHit2.normal);
            NearWaterParticles.Play();

            if (photonView.isMine && !isAI)
            {
                whiteNoiseTVolume = 1f;
            }
        }
        else
        {
            NearWaterParticles.Stop();

            if (photonView.isMine && !isAI)
            {
                whiteNoiseTVolume = 0f;
            }
        }

        if (photonView.isMine && !isAI)
        {
            if (Game.instance.SoundOn)
            {
                // White noise eases five times faster than wind toward its target volume.
                whiteNoise.volume = Mathf.Lerp(whiteNoise.volume, whiteNoiseTVolume, 5f * Time.deltaTime);
                windNoise.volume = Mathf.Lerp(windNoise.volume, windNoiseTVolume, Time.deltaTime);
            }
            else
            {
                whiteNoise.volume = 0f;
                windNoise.volume = 0f;
            }
        }
    }

    /// <summary>
    /// The last attacker resolved from lastDamagerId; once set, AI steering chases it ahead of
    /// other targets.
    /// </summary>
    public PlaneController hitter;
    public int lastDamagerId = -1;

    /// <summary>
    /// Sent to all clients, but only the owner applies it. Damage from a damager not found in
    /// Actors is ignored entirely, health included. A fatal hit starts GetKill, and the victim's
    /// owner destroys the plane when GetKill runs there.
    /// </summary>
    [PunRPC]
    public void GetDamage(int dmg, int damagerId)
    {
        if(photonView.isMine)
        {
            lastDamagerId = damagerId;

            PlaneController hitter = Game.instance.Actors.Find(a => a.player.ID == damagerId);

            if (hitter != null)
            {
                if (!isAI)
                {
                    Game.instance.ui.damageScreen.Hit();
                    Game.instance.audio.PlayRandomSound3D(new string[1] { "ownhit" }, 1f, transform.position + transform.forward*1f, 1f);
                }

                this.hitter = hitter;

                health -= dmg;
                
                if (health <= 0)
                {
                    if(!alreadyDied)
                    {
                        ai.damager = hitter;

                        hitter.photonView.RPC("GetKill", PhotonTargets.AllBuffered, player, hitter.player);

                        alreadyDied = true;
                    }
                    else
                    {
                        Debug.Log("Can't kill actor: already died.");
                    }
                }
            }
            else
            {
                Debug.Log("can't deal damage: damager not found");
            }
        }
    }

    /// <summary>
    /// Shared by GetDamage, falling and crashes so one death sends GetKill only once.
    /// </summary>
    bool alreadyDied = false;

    /// <summary>
    /// Runs on the killer's component on every client. The victim's owner destroys the victim,
    /// showing the kill screen first when the victim is human.
    /// </summary>
    [PunRPC]
    public void GetKill(PhotonPlayer victim, PhotonPlayer killer)
    {
        PlaneController victimActor = Game.instance.Actors.Find(a => a.player == victim);

        if (victimActor != null)
        {
            if (!victimActor.isAI)
            {
                if(victimActor.photonView.isMine)
                {
                    PlaneController killerActor = Game.instance.Actors.Find(a => a.player == killer);

                    if (killerActor != null)
                    {
                        Game.instance.ui.ShowKilled(killerActor);
                        Debug.Log(victimActor.playerName + " was killed by " + killerActor.playerName);
                    }

                    PhotonNetwork.Destroy(victimActor.gameObject);
                }
            }
            else
            {
                if(victimActor.photonView.isMine)
                {
                    PhotonNetwork.Destroy(victimActor.gameObject);
                }
            }
        }

        // The killer heals 15 to 24 and is clamped to 0–100. Each client rolls its own amount, and
        // the owner's value then reaches the others through serialization.
        health += Random.Range(15, 25);

        health = Mathf.Clamp(health, 0, 100);

        // Kills count only while matchTime is above zero.
        if (Game.instance.net.matchTime > 0)
        {
            kills++;

            if (!isAI)
            {
                if(photonView.isMine)
                {
                    ExitGames.Client.Photon.Hashtable hashUpdate = new ExitGames.Client.Photon.Hashtable();
                    hashUpdate.Add("kills", kills);
                    player.SetCustomProperties(hashUpdate);
                }
            }
            else
            {
                // For an AI killer, every client that runs this RPC writes the "kills" property.
                ExitGames.Client.Photon.Hashtable hashUpdate = new ExitGames.Client.Photon.Hashtable();
                hashUpdate.Add("kills", kills);
                player.SetCustomProperties(hashUpdate);
            }
        }
    }

    //debris
    void OnDestroy()
    {
        // Each of the three debris parts gets the plane's last velocity as an impulse and a torque
        // of -60 to 59 on all axes alike; this runs on every client's copy.
        GameObject body = Game.GetObjectFromPool("debrisbody");
        body.transform.position = transform.position;
        body.GetComponent<Rigidbody>().AddForce(velocity, ForceMode.Impulse);
        body.GetComponent<Rigidbody>().AddTorque(Vector3.one * Random.Range(-60, 60), ForceMode.Impulse);

        GameObject wing1 = Game.GetObjectFromPool("debriswing");
        wing1.transform.position = transform.position;
        wing1.GetComponent<Rigidbody>().AddForce(velocity, ForceMode.Impulse);
        wing1.GetComponent<Rigidbody>().AddTorque(Vector3.one * Random.Range(-60, 60), ForceMode.Impulse);

        GameObject wing2 = Game.GetObjectFromPool("debriswing");
        wing2.transform.position = transform.position;
        wing2.GetComponent<Rigidbody>().AddForce(velocity, ForceMode.Impulse);
        wing2.GetComponent<Rigidbody>().AddTorque(Vector3.one * Random.Range(-60, 60), ForceMode.Impulse);



        Game.instance.audio.PlayRandomSound3D(new string[1] { "explosion" }, 1f, transform.position, 0.9f);



        Game.instance.Actors.Remove(this);

        if (photonView.isMine)
        {
            if (!isAI)
            {
                Game.instance.gameCamera.GetComponent<AudioListener>().enabled = true; //Enable audio listening againg!
            }
            else {
                // The respawn coroutine runs on Game.instance because coroutines on this object
                // stop once it is destroyed.
                Game.instance.StartCoroutine(Game.instance.net.RespawnAI(player, aiId, playerName));
            }
        }
    }

    /// <summary>
    /// An owned plane that hits a mountain or another plane credits the last damager if found and
    /// is destroyed; only a mountain crash shows the human's kill screen.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.collider.name.Contains("mountain"))
        {
            if (!isAI && photonView.isMine)
            {
                Game.instance.ui.ShowKilled(null);
            }

            if (photonView.isMine)
            {
                PlaneController hitter = Game.instance.Actors.Find(a => a.player.ID == lastDamagerId);

                if (hitter != null)
                {
                    this.hitter = hitter;

                    if (!alreadyDied)
                    {
                        ai.damager = hitter;

                        hitter.photonView.RPC("GetKill", PhotonTargets.AllBuffered, player, hitter.player);

                        alreadyDied = true;
                    }
                }
                else
                {
                    Debug.Log("can't give points: last damager not found");
                }

                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            if (other.collider.name.Contains("PlaneController") && photonView.isMine)
            {
                PlaneController hitter = Game.instance.Actors.Find(a => a.player.ID == lastDamagerId);

                if (hitter != null)
                {
                    this.hitter = hitter;

                    if (!alreadyDied)
                    {
                        ai.damager = hitter;

                        hitter.photonView.RPC("GetKill", PhotonTargets.AllBuffered, player, hitter.player);

                        alreadyDied = true;
                    }
                }
                else
                {
                    Debug.Log("can't give points: last damager not found");
                }

                PhotonNetwork.Destroy(gameObject);
            }
        }
    }

    //flag for mountains check

    bool isCloseToAMountain = false;

    /// <summary>
    /// isCloseToAMountain keeps wind on in FixedUpdate while the plane is not diving; exiting turns
    /// it off immediately.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other.name.Contains("mountain"))
        {
            isCloseToAMountain = true;

            if (photonView.isMine && !isAI)
            {
                windNoiseTVolume = 1f;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name.Contains("mountain"))
        {
            isCloseToAMountain = false;

            if (photonView.isMine && !isAI)
            {
                windNoiseTVolume = 0f;
            }
        }
    }

}
