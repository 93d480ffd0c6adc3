/*
 * Applies damage when a particle bullet hits something, with the hit object's tag choosing the
 * receiver. An optional hit effect is then moved to the first contact point and played. Player and
 * dragon hits are throttled by flags that a half-second Invoke clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BulletScript : MonoBehaviour
{
    public float damage;
    public Transform hitEffect;
    public bool isDragon;
    ParticleSystem part;
    List<ParticleCollisionEvent> collisionEvents;
    bool oncePlayer;
    bool onceDragon;
    // Start is called before the first frame update
    void Start()
    {
        part = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
        
    }

    void OnParticleCollision(GameObject other)
    {
        // Fills collisionEvents with the contacts against other, and its first entry places the
        // hit effect below.
        part.GetCollisionEvents(other, collisionEvents);
        
        if(other.CompareTag("Enemy"))
        {
            if(other.GetComponent<EnemyShooter>())
                other.GetComponent<EnemyShooter>().ReduceEnemyHealth(damage);
            else if(other.GetComponent<CarDamage>())
            other.GetComponent<CarDamage>().ReduceCarHealth(damage);
        }

        else if(other.CompareTag("car"))
        {
            other.GetComponent<CarDamage>().ReduceCarHealth(damage);
        }
        else if(other.CompareTag("Player"))
        {
            // Player damage lands at most once per 0.5 s, however many particles hit;
            // DelayPlayerDamage clears the flag.
            if(!oncePlayer)
            {
                oncePlayer = true;
                Debug.Log("coming to attack player");
                GameManager.instance.ReducePlayerHealth(damage);
                Invoke("DelayPlayerDamage",0.5f);
            }
            
        }
        else if(other.CompareTag("AIDragon"))
        {
            // Bullets from a dragon never hurt dragons. Other bullets deal a fixed 20, not damage,
            // at most once per 0.5 s.
            if(!onceDragon && !isDragon)
            {
                onceDragon = true;
                other.GetComponent<DragonHealth>().GetDamage(20);
                Invoke("DelayDragonDamage",0.5f);
            }
            
        }

        if(hitEffect)
        {
            hitEffect.position = collisionEvents[0].intersection;
            hitEffect.GetComponent<ParticleSystem>().Play();
        }
        
    }

    void DelayPlayerDamage()
    {
        oncePlayer = false;
    }

    void DelayDragonDamage()
    {
        onceDragon = false;
    }

   
}
