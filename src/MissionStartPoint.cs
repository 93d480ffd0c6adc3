using UnityEngine;

/// <summary>
/// Trigger on each mission start point: the player flying in is held still and the mission's
/// briefing opens; StartMission and DeActiveMissionDailog free the player again.
/// </summary>
public class MissionStartPoint : MonoBehaviour
{
    public int missionNumb;
    public string missionDesc;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<Rigidbody>().isKinematic = true;
            GameManager.instance.ActiveMissionDailog(missionNumb, missionDesc);
        }
    }
}
