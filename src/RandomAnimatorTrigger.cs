/*
 * Fires the "Trigger" parameter on one randomly chosen animator, then waits a random delay between
 * minTimeInSeconds and maxTimeInSeconds.
 */
using UnityEngine;

public class RandomAnimatorTrigger : MonoBehaviour
{
    public Animator[] animators;
    private double updateTime;

    public float minTimeInSeconds = 1;
    public float maxTimeInSeconds = 2;


    // Use this for initialization
    void Start()
    {
        updateTime = GetNewTime();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > updateTime)
        {
            updateTime = GetNewTime();
            // The integer Range excludes its upper bound, so the index stays inside the array.
            int randomIndex = Random.Range(0, animators.Length);
            animators[randomIndex].SetTrigger("Trigger");
        }
    }

    private double GetNewTime()
    {
        return Time.time + Random.Range(minTimeInSeconds, maxTimeInSeconds);
    }
}
