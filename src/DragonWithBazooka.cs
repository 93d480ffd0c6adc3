using UnityEngine;

/// <summary>
/// Spawns one bazooka projectile at each muzzle transform.
/// </summary>
public class DragonWithBazooka : MonoBehaviour
{
    public Transform[] muzzle;
    public GameObject bazooka;

        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void FireMissile()
        {
            foreach(Transform muzzlePoint in muzzle)
            {
              // Each projectile inherits the muzzle's rotation, so it fires along the direction
              // the muzzle points.
              Instantiate(bazooka,muzzlePoint.position,muzzlePoint.rotation);
            }
        }
}
