/*
 * Launches a projectile with one forward impulse and handles its first collision. The hit object's
 * tag selects a damage call, and some tags trigger other effects. An optional effect is spawned at
 * the contact, rigidbodies within 4 units are pushed outward, and then the projectile destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissileMover : MonoBehaviour
{
    public int Lifetime;
    public GameObject collisionEffect;
    public float Speed = 80f;
    public float damage = 10f;
    // Start is called before the first frame update
    void Start()
    {
        // Lifetime is in whole seconds. The missile is removed after that time even if it never
        // hits anything.
        Destroy(gameObject, Lifetime);
        // This is a single impulse at launch, so physics alone decides the flight path after that.
        GetComponent<Rigidbody>().AddForce(transform.forward * Speed, ForceMode.Impulse);
    }
   
    void OnCollisionEnter(Collision other)
    {
        Debug.Log("name of other gameobject " + other.gameObject.name);
        // Only the first matching tag is handled. Each branch expects the hit object to carry the
        // named component.
        if(other.transform.CompareTag("Enemy")){
            other.gameObject.GetComponent<EnemyShooter>().ReduceEnemyHealth(damage);
        }
        else if(other.transform.CompareTag("Player"))
        {
            GameManager.instance.ReducePlayerHealth(damage);
        }
        else if(other.transform.CompareTag("car"))
        {
            other.gameObject.GetComponent<CarDamage>().ReduceCarHealth(damage);
        }
        else if(other.transform.CompareTag("AIDragon"))
        {
            other.gameObject.GetComponent<DragonHealth>().GetDamage(damage);
        }
        else if(other.transform.CompareTag("barrels"))
        {
            other.gameObject.GetComponent<Barrels>().Destroy();
        }
        else if(other.transform.CompareTag("EvilShark"))
        {
            other.gameObject.GetComponent<EnemyShark>().GetDamage();
        }
        else if(other.transform.CompareTag("TrafficCar"))
        {
            Debug.Log("came here to start coroutine ");
            other.transform.GetComponentInChildren<EnableExpolosion>().EnableBlast();
            other.transform.GetComponent<TSSimpleCar>().crashed=true;
            // The car is moved before the coroutine's first yield, so the move runs at once,
            // before the missile is destroyed below.
            StartCoroutine(DestroyTraffic(other.transform.GetComponentInParent<TSSimpleCar>().gameObject));
        }
        if(collisionEffect)
        {
            GameObject obj=Instantiate(collisionEffect,other.contacts[0].point,transform.rotation);
            Destroy(obj,2);
        }

        Vector3 explosionPosition=transform.position;

         // Explosion
        Collider[] colliders = Physics.OverlapSphere(explosionPosition, 4);
        // Each nearby body is made non-kinematic first so the force of 250 can move it, with a
        // radius of 4 and an upward modifier of 3.
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic=false;
                rb.AddExplosionForce(250, explosionPosition, 4, 3);
            } 
        }

        Destroy(gameObject);
    }

    IEnumerator DestroyTraffic(GameObject obj)
    {
        Debug.Log("came here to for coroutine in run ");
        obj.transform.position=new Vector3(5000,5000,5000);
        yield return new WaitForSeconds(0);


    }
}
