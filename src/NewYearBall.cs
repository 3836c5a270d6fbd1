/*
 * Swings a clickable ball around the z axis like a pendulum. Each FixedUpdate moves the angle,
 * shrinks the limits by 1% and lowers the speed, flipping direction at a limit. Once the speed is
 * at most 0.5 and the ball is within 10 degrees of upright, a coroutine brings it to zero in about
 * five steps and stops it. A click restarts the swing unless the ball is already settling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NewYearBall : MonoBehaviour {

	private const int LEFT = -1;
	private const int RIGHT = 1;

	private enum BallState {WOBLE, MOVE_TO_ZERO, STOPPED }

	private int _ballDirection;
	private BallState _ballState;
	/// <summary>
	/// x is the right limit and y the left, in signed degrees; each shake scales both by a random
	/// factor.
	/// </summary>
	private Vector2 _ballRotationRestrictions = new Vector2(60, -60);
	private Vector2 _ballFinalRestrictions = new Vector2(10, 350);
	private float _restrictionsDescreaseStep = 0.99f;
	private Button _ballBtn;
	private Transform _cachedTransform;

	private float _ballRotationSpeed;
	private float _ballRotationSpeedDescreaseStep;

	private Vector3 newRotation = Vector3.zero;
	private Vector2 tempRestrictions;

	void Awake()
	{
		_ballBtn = GetComponent<Button>();
		_cachedTransform = transform;
	}

	void Start () 
	{
		_ballBtn.onClick.AddListener(() => {
			OnBallClick();
		});

		InitBall();
	}

	private void InitBall()
	{
		SetRandomBallDirection();
		ShakeBall();
	}

	private void SetRandomBallDirection()
	{
		_ballDirection = Random.Range(0.0f, 1.0f) > 0.5f ? RIGHT : LEFT;
	}

	private void ShakeBall()
	{
		UpdateBallMoving();
		_ballState = BallState.WOBLE;
	}

	private void SetRandomBallRotationSpeed(float speedCoef)
	{
		_ballRotationSpeed = Random.Range(2.0f, 4.0f) * speedCoef;
		// Speed falls each step by 0.4% of its starting value, so it reaches zero after 250 fixed
		// steps. For example, a speed of 3 drops by 0.012 per step and reaches 0.5 after about 208
		// steps.
		_ballRotationSpeedDescreaseStep = _ballRotationSpeed * 0.004f; 
	}

	private void UpdateBallMoving()
	{
		float coef = Random.Range(0.4f, 1.0f);
		tempRestrictions = _ballRotationRestrictions * coef;
		SetRandomBallRotationSpeed(coef);
	}

	void FixedUpdate () {
		if (_ballState != BallState.WOBLE)
			return;

		// Euler z runs from 0 to 360, so angles of 300 or more are read as negative; 350 becomes
		// -10.
		float zRot = _cachedTransform.rotation.eulerAngles.z >= 300 ? _cachedTransform.rotation.eulerAngles.z - 360 : _cachedTransform.rotation.eulerAngles.z;
		newRotation.z = zRot + _ballDirection * _ballRotationSpeed;
		CheckBallDirection();

		// A result that is not positive is shifted by 360 before it is applied.
		if (newRotation.z > 0)
			_cachedTransform.rotation = Quaternion.Euler(newRotation);
		else
			_cachedTransform.rotation = Quaternion.Euler(Vector3.forward * 360 + newRotation);

		UpdateBallRotationSpeed();
	}

	void CheckBallDirection()
	{
		tempRestrictions *= _restrictionsDescreaseStep;
		if (IsBallGoneBeyond())
		{
			SwitchBallDirection();
		}
	}

	bool IsBallGoneBeyond()
	{
		if (_ballDirection == RIGHT && newRotation.z >= tempRestrictions.x || _ballDirection == LEFT && newRotation.z <= tempRestrictions.y)
		{ 
			// Puts the angle 1 degree inside the crossed limit before the direction flips.
			if (_ballDirection == RIGHT)
				newRotation.z = tempRestrictions.x - 1.0f;
			else
				newRotation.z = tempRestrictions.y + 1.0f;

			return true;
		}

		return false;
	}

	private void UpdateBallRotationSpeed()
	{
		_ballRotationSpeed -= _ballRotationSpeedDescreaseStep;

		if (_ballState == BallState.WOBLE && _ballRotationSpeed <= 0.5f)
		{
			// Below the speed threshold the ball keeps swinging until it passes within 10 degrees
			// of upright.
			if (_cachedTransform.rotation.eulerAngles.z <= _ballFinalRestrictions.x || _cachedTransform.rotation.eulerAngles.z >= _ballFinalRestrictions.y)
			{
				_ballState = BallState.MOVE_TO_ZERO;
				StartCoroutine(MoveBallToZero());
			}
		}
	}

	IEnumerator MoveBallToZero()
	{
		if (IsCanStopBall())
		{
			StopBall();
			yield break;
		}

		int stepToStopCount = 5;

		if (_cachedTransform.rotation.eulerAngles.z >= 300)
		{
			_ballDirection = RIGHT;
			// Speed becomes one fifth of the distance to upright; from 350 that is 10, so each
			// step is 2 degrees.
			_ballRotationSpeed = 360 - _cachedTransform.rotation.eulerAngles.z;
		}
		else
		{
			_ballDirection = LEFT;
			// For a leftward swing the angle itself is the distance, split into five steps below.
			_ballRotationSpeed = _cachedTransform.rotation.eulerAngles.z;
		}

		_ballRotationSpeed /= stepToStopCount;

		while (true)
		{
			newRotation.z = _cachedTransform.rotation.eulerAngles.z + _ballDirection * _ballRotationSpeed;

			_cachedTransform.rotation = Quaternion.Euler(newRotation);

			if (IsCanStopBall())
			{
				StopBall();
				yield break;
			}

			yield return new WaitForFixedUpdate();
		}

	}

	void StopBall()
	{
		_cachedTransform.rotation = Quaternion.identity;
		_ballState = BallState.STOPPED;
		StopAllCoroutines();
	}

	public void OnBallClick()
	{
		// A click during settling is ignored. Otherwise ShakeBall picks new limits and a new
		// speed, keeps the current direction and sets WOBLE, so it also restarts a stopped ball.
		if (_ballState != BallState.MOVE_TO_ZERO)
		{ 
			ShakeBall();
		}
	}

	void SwitchBallDirection()
	{
		if (_ballDirection == RIGHT)
			_ballDirection = LEFT;
		else
			_ballDirection = RIGHT;
	}

	bool IsCanStopBall()
	{
		// The ball stops within 1 degree of upright, or once the speed is no longer positive.
		return GetDegreesToZero() <= 1 || _ballRotationSpeed <= 0 ? true : false;
	}

	float GetDegreesToZero()
	{
		return Mathf.Abs(_cachedTransform.rotation.eulerAngles.z >= 300 ? _cachedTransform.rotation.eulerAngles.z - 360 : _cachedTransform.rotation.eulerAngles.z);
	}

	void OnDestroy()
	{
		_ballBtn.onClick.RemoveAllListeners();
	}

}
