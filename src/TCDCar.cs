/*
 * A car obstacle that moves along world x by speed units per second on each unpaused frame, honks
 * a random clip every 5 to 20 seconds, and hits any Enemy it touches for 999 damage. It destroys
 * itself once its x leaves the range -5 to 15. Explode waits 0.1 seconds, then spawns the
 * explosion and four tire gibs pushed along the direction of travel, and removes the car. Burn and
 * IsBurning defer to an optional Burner component; without one, Burn does nothing and IsBurning
 * reports false.
 */
using UnityEngine;
using System.Collections;

public class TCDCar : Obstacle, ICar
{
    public AudioClip[] honkSounds;
    const float minHonkPeriod = 5;
    const float maxHonkPeriod = 20;
    float nextHonkTime;

    public Object explosionObject;
    public Object tireGib;

    protected float speed;

    public float Speed()
    {
        return speed;
    }

    public void Explode()
    {
        // The coroutine is looked up by its name, so renaming DelayAndExplode without changing
        // this string means the explosion never runs.
        StartCoroutine("DelayAndExplode", 0.1f);
    }

    private IEnumerator DelayAndExplode(float time)
    {
        yield return new WaitForSeconds(time);
        explode();
    }

    private void explode()
    {
        if (explosionObject != null)
        {
            Object.Instantiate(explosionObject, transform.position, transform.rotation);
        }

        if (tireGib != null)
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject tire = Instantiate(tireGib, transform.position, transform.rotation) as GameObject;
                Gibs gibs = tire.GetComponent<Gibs>();
                // This is the same push that Force() returns. With speed -3, each tire gets -150
                // along x, so the gibs fly the way the car was driving.
                gibs.AddForce(Vector3.right * speed * 50, ForceMode.Force);
            }
        }

        Destroy(gameObject);
    }

    public void Burn()
    {
        Burner b = gameObject.GetComponent<Burner>();
        if (b != null)
        {
            b.Ignite();
        }
    }
    
    public bool IsBurning()
    {
        Burner b = gameObject.GetComponent<Burner>();
        if (b != null)
        {
            return b.IsBurning();
        }
        
        return false;
    }

    public Vector3 Force()
    {
        return Vector3.right * speed * 50;
    }

    protected virtual void Start()
    {
        nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
    }
    
    protected virtual void Update()
    {
        if (GameData.gameState == GameState.PAUSED)
        {
            return;
        }

        if (GetComponent<AudioSource>() != null && honkSounds.Length > 0)
        {
            //start honking on random frequency
            if (Time.time > nextHonkTime)
            {
                GetComponent<AudioSource>().PlayOneShot(honkSounds[Random.Range(0, honkSounds.Length)]);
                nextHonkTime = Time.time + Random.Range(minHonkPeriod, maxHonkPeriod);
            }
        }

        transform.position += Vector3.right * speed * Time.deltaTime;

        // These limits are world x positions, so a car is removed once it passes x 15 or x -5,
        // whichever way it drives.
        if (transform.position.x > 15 || transform.position.x < -5)
        {
            Destroy(gameObject);
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null)
        {
            // Normalising keeps the knockback at 200 whatever the speed; only its sign follows the
            // car's direction.
            enemy.Damage(999, transform.position, (Vector3.right * speed).normalized * 200, DestructionEffect.None);
        }
    }
}
