using UnityEngine;

/// <summary>
/// Component with empty Start and OnCollisionEnter methods.
/// </summary>
public class DestroyPlayer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnCollisionEnter(Collision other) {
    }
}
