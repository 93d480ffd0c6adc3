using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextMove : MonoBehaviour
{
    public Text storyTextBox;
    public string textContent;
    public AudioSource source;
    public AudioClip tick;

    //Time.timeScale goes from 1 to 0 0 being paused and 1 being normal speed
    // Start is called before the first frame update
    void Start()
    {
        // WaitForSeconds uses scaled time, so a timeScale left at 0 by a pause would stall the
        // typing; resetting to 1 keeps letters appearing.
        Time.timeScale = 1;
        StartCoroutine(Typer(textContent));
    }

    // Update is called once per frame
    void Update()
    {

    }
    private IEnumerator Typer(string instruction)
    {
        yield return new WaitForSeconds(0.02f);

        foreach (char character in instruction)
        {
            // Appends to the existing text, so anything already in the box stays in front.
            storyTextBox.text += character;
            source.PlayOneShot(tick);
            // Each letter is followed by a 0.02 s wait, so 100 characters take about 2 seconds.
            yield return new WaitForSeconds(0.02f);
        }
    }
}
