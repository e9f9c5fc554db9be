/*
 * A pooled bullet that flies along its forward axis at 450 units per second and deactivates after
 * one second or on its first trigger or collision. Deactivating rather than destroying lets the
 * pool reuse it. Entering another plane's hitbox sends GetDamage to all clients with the owner's
 * player ID.
 */
using UnityEngine;

public class ProjectileBehaviour : MonoBehaviour
{

    public PlaneController owner;

    [HideInInspector]
    public float lifeTime;

    private Rigidbody rb;

    [HideInInspector]
    public bool alreadyTriggered = false;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        //Velocity

        Vector3 velocity = transform.forward * 450f;

        rb.velocity = velocity;

        //Lifetime
        lifeTime += Time.deltaTime;

        if(lifeTime >= 1f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        string name = other.name;

        if (name.Contains("Hitbox"))
        {
            //this prevents players to take damage and be killed by their bullets.
            PlaneController planeRef = other.GetComponentInParent<PlaneController>();
            // The owner's own hitbox is ignored and the bullet keeps flying.
            if(planeRef == owner)
            {
                return;
            }

            if(!alreadyTriggered)
            {
                // Damage is 5 to 24 because integer Random.Range excludes 25; the hit marker shows
                // only when the owner is the local human.
                other.GetComponentInParent<PlaneController>().photonView.RPC("GetDamage", PhotonTargets.All, Random.Range(5, 25), owner.player.ID);
                if (owner.photonView.owner == PhotonNetwork.player && !owner.isAI)
                {
                    Game.instance.ui.hitMarkScript.Hit();
                }

                //we need to prevent bullets from counting collision trigger twice.
                alreadyTriggered = true;

                gameObject.SetActive(false);
            }

        }
        else
        {
            if (name.Contains("WaterPlane"))
            {
                GameObject splash = Game.GetObjectFromPool("WaterSplash");
                // The splash is placed at y -99 under the bullet's x and z.
                splash.transform.position = new Vector3(transform.position.x, -99f, transform.position.z);
                splash.GetComponent<ParticleSystem>().Play();
                Game.instance.audio.PlayRandomSound3D(new string[1] { "watersplash" }, 1f, transform.position, 0.9f);
            }

            gameObject.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.name.Contains("mountain"))
        {
            //dirt splash
            GameObject splash = Game.GetObjectFromPool("DirtSplash");
            splash.transform.position = transform.position;
            splash.GetComponent<ParticleSystem>().Play();
            Game.instance.audio.PlayRandomSound3D(new string[1] { "gunhit" }, 1f, transform.position, 0.9f);

            // Mountain hits play a hit sound plus one of three ricochets; any collision
            // deactivates the bullet.
            Game.instance.audio.PlayRandomSound3D(new string[3] { "ricochet1", "ricochet2", "ricochet3" }, 0.7f, transform.position, 0.8f);
        }

        gameObject.SetActive(false);
    }

}
