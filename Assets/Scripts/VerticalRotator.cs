/*
 * Tilts the object about its local X axis in proportion to a position from 0 to 1, either at once
 * or with a cosine-eased transition; Update also watches the public field for changes made from
 * outside.
 */
using UnityEngine;

public class VerticalRotator : MonoBehaviour {
    

    public float verticalPosition = 0f;

    private float startingVerticalPosition;
    private float targetVerticalPosition;
    
    private float timeLastSet;
    
    private float _vpLastFrame = 0f;

    private bool immediateMode = true;
    private bool transitionDone = true;

	private void Start () {
	}

    /// <summary>
    /// The value is clamped to 0..1. A smooth transition starts from the object's current tilt, so
    /// a call made mid-transition continues from where it is.
    /// </summary>
    public void SetVerticalPosition(float value, bool immediate)
    {
        immediateMode = immediate;
        MathUtils.Clamp(ref value, 0f,1f);
        if(immediate) {
            SetProperRotation(value);
            transitionDone = true;
        }
        else
        {  
            startingVerticalPosition = CurrentVerticalPosition();
            targetVerticalPosition = value;
            timeLastSet = Time.time;
            transitionDone = false;
        }
    }

    private float CurrentVerticalPosition()
    {
        Quaternion startRotation = Quaternion.Euler( new Vector3(0f,0f, 0f) );
        Quaternion endRotation = transform.localRotation;
        // Quaternion.Angle is unsigned, so dividing it by the constant recovers the position for
        // the rotations SetProperRotation produces.
        return Quaternion.Angle(startRotation, endRotation)/GameConstants.CAMERA_ROTATION_GALAXY1_ANGLE;
    }

    private void SetProperRotation(float verticalPosition)
    {
        transform.localRotation = Quaternion.AngleAxis(-GameConstants.CAMERA_ROTATION_GALAXY1_ANGLE*verticalPosition, new Vector3(1f, 0f, 0f));
    }
	
	// Update is called once per frame
	private void Update () {
        // Field edits are picked up only between transitions; one made during a transition is
        // overwritten by the target when it ends.
        if(transitionDone){
            if(_vpLastFrame != verticalPosition) SetVerticalPosition(verticalPosition, false);
            _vpLastFrame = verticalPosition;
        }
        
        if(!immediateMode && !transitionDone)
        {
            float animationDuration = GameConstants.CAMERA_ROTATION_DURATION;
                
            // Past the duration, the target is applied exactly and written back to the field.
            if(Time.time - timeLastSet > animationDuration){
                verticalPosition = targetVerticalPosition;
                SetProperRotation(targetVerticalPosition);
                transitionDone = true;
                return;
            }
            
            // With a duration of 2 seconds and 1 second elapsed, normalizedTime is 0.5 and the
            // position is the cosine blend halfway between start and target.
            float normalizedTime = (Time.time - timeLastSet)/animationDuration;
            float yPos = MathUtils.CosineInterpolation(startingVerticalPosition,targetVerticalPosition, normalizedTime);
            SetProperRotation(yPos);
        }
    }
}
