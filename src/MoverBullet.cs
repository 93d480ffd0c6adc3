/*
 * Moves a bullet through trigger contacts. Entering any trigger destroys the bullet, but only a
 * Player hit reduces health.
 */
using UnityEngine;

public class MoverBullet : MonoBehaviour
{
    public int Lifetime;
    public GameObject collisionEffect;
    public float Speed = 80f;
    public float damage = 10f;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, Lifetime);
        GetComponent<Rigidbody>().AddForce(transform.forward * Speed, ForceMode.Impulse);
    }
   
    void OnTriggerEnter(Collider other)
    {
        if(other.transform.CompareTag("Player"))
        {
            GameManager.instance.ReducePlayerHealth(damage);
        }
        Destroy(gameObject);
    }
}
