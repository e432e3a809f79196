/*
 * Base for scrolling layers. LeanTween value tweens write each speed change into currentSpeed, and
 * the per-frame deltaTime is what subclasses use to move blocks. Distance grows by deltaTime times
 * currentSpeed outside the tutorial, and pausing zeroes deltaTime, which stops movement and
 * distance together. BigJump and BigDive tween the layer's y relative to its Start position and
 * remove child pickups. Subclasses must call base.Start and base.Update.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ScrollingLayer : MonoBehaviour 
{
	/// <summary>
	/// Saved when a boost starts and read when the ramp ends, because Invoke cannot pass arguments.
	/// </summary>
	private class BoostEndParams
	{
		public float duration;
		public float recoveryTime;
	}
	
	public float speed;
    public float currentSpeed;
    public float bigJumpOffsetY;
    public float bigDiveOffsetY;
    public float deltaTime;

    private BoostEndParams bep;
    private List<LTDescr> _speedTweens;

    public float Distance { get; private set; }

    public float CurrentSpeedNormalized
    {
        get
        {
            // 1 at base speed; with speed 0 the float division gives infinity or NaN.
            return this.currentSpeed / this.speed;
        }
    }

    protected virtual void Start()
    {
        this._speedTweens = new List<LTDescr>();
        this.Distance = 0;

        this.startingPosition = this.transform.position;
    }

    protected virtual void Update()
    {
        if (GameManager.Instance.IsPaused)
        {
            this.deltaTime = 0;
        }
        else
        {
            this.deltaTime = Time.smoothDeltaTime;
        }

        if (!TutorialManager.Instance.isOnTutorial)
        {
            this.Distance += deltaTime * currentSpeed;
        }
    }

    private Vector3 startingPosition;
    public void BigJump(bool up, float totalTime)
    {
        // Up targets the start height plus the offset, down returns to the start height; each
        // tween starts from the current y, so an interrupted tween carries on without a jump.
        float newY = up ? this.startingPosition.y + this.bigJumpOffsetY : this.startingPosition.y;
        LeanTweenType type = up ? LeanTweenType.easeOutQuad : LeanTweenType.easeInSine;
        LeanTween.value(this.gameObject, this.UpdateOffsetY, this.transform.position.y, newY, totalTime).setEase(type);

        // Destroys every Pickup under the layer, at any depth.
        Pickup[] pickups = this.GetComponentsInChildren<Pickup>();
        foreach (Pickup pickup in pickups)
        {
            Destroy(pickup.gameObject);
        }
    }

    private void CorrectVikingPos()
    {
        // Acts only on the layer GameManager uses as its distance reference, raising the player by
        // 2 with giant power or by 1 otherwise.
        if (this == GameManager.Instance.distanceReferenceLayer)
        {
            Player player = GameManager.Instance.player;
            Vector3 pos = player.transform.position;
            if (player.isGiantPowerActive)
            {
                pos.y += 2f;
            }
            else
            {
                pos.y += 1f;
            }
            player.transform.position = pos;
        }

    }

    public void BigDive(bool down, float totalTime)
    {
        float newY = down ? this.startingPosition.y + this.bigDiveOffsetY : this.startingPosition.y;
        if (down == true)
        {
            // Only a dive down runs the player correction when it ends.
            LeanTween.value(this.gameObject, this.UpdateOffsetY, this.transform.position.y, newY, totalTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(CorrectVikingPos);
        }
        else
        {
            LeanTween.value(this.gameObject, this.UpdateOffsetY, this.transform.position.y, newY, totalTime).setEase(LeanTweenType.easeOutQuad);
        }

        Pickup[] pickups = this.GetComponentsInChildren<Pickup>();
        foreach (Pickup pickup in pickups)
        {
            Destroy(pickup.gameObject);
        }
    }

    void UpdateOffsetY(float y)
    {
        this.transform.position = new Vector3(this.transform.position.x, y, this.transform.position.z);
    }

    public void StartScrolling()
    {
    	// Ramps currentSpeed from 0 to speed over 0.2 s.
    	LeanTween.value (this.gameObject, this.UpdateScrollSpeed, 0, speed, 0.2f);
    }

    private void CancelSpeedTweens()
    {
        foreach (LTDescr s in this._speedTweens)
        {
            // Cancels only the tracked boost tweens, so height tweens keep running.
            LeanTween.cancel(this.gameObject, s.id);
        }
        this._speedTweens.Clear();
    }

    public void Boost(float speedFactor, float accelerationTime, float duration, float recoveryTime)
    {   
        this.CancelSpeedTweens();

        // Example: currentSpeed 6 and factor 2 ramp to 12 over accelerationTime.
        var tween = LeanTween.value(this.gameObject, this.UpdateScrollSpeed, currentSpeed, currentSpeed * speedFactor, accelerationTime).setEase(LeanTweenType.easeInSine);
        this._speedTweens.Add(tween);

        // Hold time is the total minus ramp-up and recovery; e.g. 5, 1 and 1 hold the boosted
        // speed for 3 s.
        this.bep = new BoostEndParams() { duration = duration - accelerationTime - recoveryTime, recoveryTime = recoveryTime };

        // A new boost replaces any pending end, so overlapping boosts end only once.
        this.CancelInvoke("OnBoostEndAux");
        this.Invoke("OnBoostEndAux", accelerationTime);
    }

    private void OnBoostEndAux()
    {
        this.OnBoostEnd(this.bep);
    }

    public void CancelTrip()
    {
        // Returns to base speed almost at once, over 0.01 s.
        LeanTween.value(this.gameObject, this.UpdateScrollSpeed, currentSpeed, speed, 0.01f);
    }

    private void OnBoostEnd(BoostEndParams boostEndParams)
    {
        // The start value is the speed when the ramp ends; recovery back to base speed begins
        // after the hold delay.
        this._speedTweens.Add(LeanTween.value(this.gameObject, this.UpdateScrollSpeed, currentSpeed, speed, boostEndParams.recoveryTime).setDelay(boostEndParams.duration).setEase(LeanTweenType.easeOutSine));
    }

    public void StopScrolling()
    {
        // Cancels every tween on this object, height tweens included, before slowing to 0.
        LeanTween.cancel(this.gameObject);
        LeanTween.value(this.gameObject, this.UpdateScrollSpeed, currentSpeed, 0, 0.2f).setEase(LeanTweenType.easeOutSine);
    }

    public void UpdateScrollSpeed(float scrollSpeed)
    {
        this.currentSpeed = scrollSpeed;
    }

    public void SetNewSpeed(float scrollSpeed)
    {
        // Adds to the base speed instead of replacing it; e.g. 14 plus 3 is clamped to 15.
        this.speed += scrollSpeed;
        this.speed = Mathf.Clamp(this.speed, 0, 15); // hardcoded max running run speed
        LeanTween.cancel(this.gameObject);
        LeanTween.value(this.gameObject, this.UpdateScrollSpeed, this.currentSpeed, this.speed, 0.2f).setEase(LeanTweenType.easeOutSine);
    }

    public virtual void ContinueRun()
    {
    }
}
