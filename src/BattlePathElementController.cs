/*
 * Animates two sword objects over a 0.15-second Timer. Start converts the inspector Euler angles
 * to quaternions once. While the timer is active, Update scales both swords up and turns each from
 * its start to its end rotation by the timer's progress. OnTimerFinish sets the final pose: full
 * scale and both end rotations.
 */
using UnityEngine;

public class BattlePathElementController : MonoBehaviour {
    public GameObject sword1;
    public GameObject sword2;
    public Vector3 startRotation1;
    public Vector3 endRotation1;
    private Quaternion start1;
    private Quaternion end1;
    public Vector3 startRotation2;
    public Vector3 endRotation2;
    private Quaternion start2;
    private Quaternion end2;
    public Timer timer;
    
	// Use this for initialization
	void Start ()
	{
        timer = new Timer();
        timer.StartTimer(null, 0.15f);
        start1 = Quaternion.Euler(startRotation1);
        end1 = Quaternion.Euler(endRotation1);
        start2 = Quaternion.Euler(startRotation2);
        end2 = Quaternion.Euler(endRotation2);
	}

    void OnTimerFinish()
    {
        Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
        sword1.transform.localScale = scale;
        sword2.transform.localScale = scale;
        sword1.transform.localRotation = end1;
        sword2.transform.localRotation = end2;
    }

    // Update is called once per frame
    void Update()
    {
        timer.Update();
        if (timer.IsActive()) {
            float progress = timer.GetProgress();
            // Scale runs 1.5 times faster than rotation and is capped at 1, so it is full by
            // progress 2/3: progress 0.4 gives scale 0.6, and 0.8 gives 1.2, which is clamped to
            // 1.
            float scaleProgress = Mathf.Min(progress * 1.5f, 1.0f);
            Vector3 scale = new Vector3(scaleProgress, scaleProgress, scaleProgress);
            sword1.transform.localScale = scale;
            sword2.transform.localScale = scale;
            sword1.transform.localRotation = Quaternion.Lerp(start1, end1, progress);
            sword2.transform.localRotation = Quaternion.Lerp(start2, end2, progress);
        }
    }
}
