using UnityEngine;

// The women running behind the viking: they slowly close in on him and catch him
// when they reach the catch position (the GameManager checks IsOnCatchPosition)
public class WomenGroup : MonoBehaviour
{
	public float farthestX = -9.5f;		// where they start and where they go back to
	public float catchX = -6.2f;		// close enough to catch the viking
	public float middleY = -2.3f;		// running on the village's bottom platforms
	public float bottomY = -2.3f;		// running on the land of the dead's bottom platforms
	public float closeInSpeed = 0.08f;	// how fast they gain on the viking (units a second)
	public float slowDownSpeed = 0.6f;	// how fast they fall back while slowed down
	public float runToSpeed = 3f;		// how fast they run up to where the viking fell

	public float caughtPosition;		// where the viking fell, set by the player

	public bool IsOnCatchPosition
	{
		get { return transform.position.x >= catchX; }
	}

	private bool isRunning;
	private bool isMarkedForStop;
	private bool isStopped;
	private bool cry;
	private float stopX;
	private float slowDownTime;

	void Awake()
	{
		// they chase the viking on every level, so they don't go off with the level they came in
		transform.parent = null;
		caughtPosition = catchX;
		SetX(farthestX);
	}

	public void StartRunning()
	{
		isRunning = true;
		isMarkedForStop = false;
		isStopped = false;
		PlayAnim("run");
	}

	public void DisableKinematic()
	{
		GetComponent<Rigidbody2D>().isKinematic = false;
	}

	// Pushes them back for some seconds
	public void SlowDown(float seconds)
	{
		slowDownTime = Mathf.Max(slowDownTime, seconds);
	}

	public void GoToFarthestPosition()
	{
		SetX(farthestX);
	}

	public void GoToMiddle()
	{
		SetY(middleY);
	}

	public void GoToBottom()
	{
		SetY(bottomY);
	}

	// The viking died: they stop where they caught him, or run up to where he fell and cry
	public void MarkForStopAndCry(bool caught)
	{
		isMarkedForStop = true;
		isStopped = false;
		cry = !caught;
		stopX = caught ? transform.position.x : caughtPosition;
		caughtPosition = catchX;
	}

	void Update()
	{
		if (!isRunning)
			return;

		if (isMarkedForStop) {
			Player player = GameManager.Instance.player;
			if (player.CurrentState != Player.State.Death && player.CurrentState != Player.State.CaughtByWomen) {
				// the viking goes on (he spent a life): the chase starts over
				isMarkedForStop = false;
				isStopped = false;
				GoToFarthestPosition();
				PlayAnim("run");
			}
			else if (!isStopped) {
				SetX(Mathf.MoveTowards(transform.position.x, stopX, runToSpeed * Time.deltaTime));
				if (transform.position.x == stopX) {
					isStopped = true;
					PlayAnim(cry ? "cry" : "idle");
				}
			}
			return;
		}

		if (slowDownTime > 0) {
			slowDownTime -= Time.deltaTime;
			SetX(Mathf.Max(farthestX, transform.position.x - slowDownSpeed * Time.deltaTime));
		}
		else {
			SetX(Mathf.Min(catchX, transform.position.x + closeInSpeed * Time.deltaTime));
		}
	}

	private void SetX(float x)
	{
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	private void SetY(float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	private void PlayAnim(string anim)
	{
		foreach (Animator animator in GetComponentsInChildren<Animator>()) {
			animator.Play(anim);
		}
	}
}
