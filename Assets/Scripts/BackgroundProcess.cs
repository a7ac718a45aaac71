/*
 * Drives one timed value animation. Start records the start time, and each later Update feeds
 * frameCall a value eased from initialValue to finalValue by the interpolator, which is cosine by
 * default, over duration seconds. Once past duration it sends finalValue, runs finalCall once and
 * sets finalizedFlag, after which Update does nothing. Terminate sets the flag early and runs
 * finalCall only when runFinalCallAtTermination is set.
 */
using UnityEngine;

public class BackgroundProcess {
	
    public float duration = 1f;
    public float startedTime;
    public float initialValue;
    public float finalValue = 1f;

    public BackgroundProcessFrameCall frameCall;
    public BackgroundProcessFinalCall finalCall;
    public Interpolator interpolator; 

    public bool finalizedFlag = false;
    public BackgroundProcessGroupID groupID = BackgroundProcessGroupID.NONE;
    public bool runFinalCallAtTermination = false;

    public BackgroundProcess() {
        this.interpolator = new Interpolator( MathUtils.CosineInterpolation );
    }
    
    void RunFinalCall() {
        if (finalCall != null) 
            finalCall();
    }
    
	/// <summary>
	/// Must precede the first Update, since startedTime otherwise stays 0 and timing counts from
	/// the start of play.
	/// </summary>
	public void Start () {
		this.startedTime = Time.time;
	}

	public void Update () {
        if (finalizedFlag) return;


        if (Time.time - startedTime > duration) {
            if (frameCall != null)
                frameCall(finalValue);

            RunFinalCall();
            finalizedFlag = true;
        }
        else {
            // Maps elapsed time to 0..1. For example, starting at 10 with duration 2, time 11
            // gives 0.5, which the cosine curve turns into the midpoint of the two values.
            var parameter = MathUtils.ParameterFromRange(
                startedTime, startedTime + duration, 
                Time.time);

            var newValue = interpolator(initialValue, finalValue, parameter);

            if (frameCall != null)
                frameCall(newValue);            
        }		
	}

    public void Terminate() {
        if (runFinalCallAtTermination)
            RunFinalCall();

        finalizedFlag = true;
    }


}
