using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission countdown on the GameManager's object: runs from StartTimer until stop is set or the
/// time is out, and shows the share left on the time bar.
/// </summary>
public class Timer : MonoBehaviour
{
    public Image timeBar;
    [HideInInspector] public bool stop;

    float totalTime;
    float timeLeft;
    bool running;
    bool offerOnce = true;

    public void StartTimer(float time)
    {
        totalTime = time;
        timeLeft = time;
        running = true;
    }

    void Update()
    {
        if (!running || stop)
            return;
        timeLeft -= Time.deltaTime;
        timeBar.fillAmount = timeLeft / totalTime;
        // The more-time offer appears only on phones, and only the first time under 10 seconds.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (timeLeft < 10 && offerOnce)
            {
                offerOnce = false;
                GameManager.instance.UIRef.ShowTimePopUp();
            }
        }
        if (timeLeft <= 0)
        {
            running = false;
            GameManager.instance.GameOver(false);
        }
    }
}
