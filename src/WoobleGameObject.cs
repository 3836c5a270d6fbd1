using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Idles by swinging the object back and forth with a slowing, narrowing rotation. When it slows
/// down near upright it eases back to 0 and waits for a tap or a rare random restart.
/// </summary>
[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(BoxCollider))]
public class WoobleGameObject : MonoBehaviour
{
    private enum BallState
    {
        WOBLE,
        MOVE_TO_ZERO,
        STOPPED
    }

    private const int LEFT = -1;
    private const int RIGHT = 1;

    private int _ballDirection;
    private BallState _ballState;
    private UIButtonColor _ballBtn;
    private Transform _cachedTransform;

    private float _ballRotationSpeed;
    private float _ballRotationSpeedDescreaseStep;

    /// <summary>
    /// x is the right limit (+60°) and y is the left limit (-60°). Each shake scales both by a
    /// random factor from 0.4 to 1.
    /// </summary>
    private Vector2 _ballRotationRestrictions = new Vector2(60, -60);
    private Vector2 tempRestrictions;
    /// <summary>
    /// The stop zone in raw Euler degrees: 0..10 or 350..360, meaning within 10° of upright.
    /// </summary>
    private Vector2 _ballFinalRestrictions = new Vector2(10, 350);
    private float _restrictionsDescreaseStep = 0.99f;

    private Vector3 newRotation = Vector3.zero;

    private void Awake()
    {
        _ballBtn = GetComponent<UIButtonColor>();
        _ballBtn.defaultColor = Color.white;
        GetComponent<UIWidget>().autoResizeBoxCollider = true;
        _cachedTransform = transform;
    }
        
	private void Start () 
    {
        UIEventListener.Get(gameObject).onClick += OnBallClick;
        InitBall();
	}

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private void InitBall()
    {
        //ball is shaking magnetically
        SetRandomBallDirection();
        ShakeBall();
    }

    private void SetRandomBallDirection()
    {
        _ballDirection = (UnityEngine.Random.Range(0f, 1f) > 0.5) ? RIGHT : LEFT;
    }

    private void ShakeBall()
    {
        UpdateBallMoving();
        _ballState = BallState.WOBLE;
    }

    private void SetRandomBallRotationSpeed(float speedCoef)
    {
        _ballRotationSpeed = UnityEngine.Random.Range(2f, 4f) * speedCoef;
        // The speed drops by 0.4% of its starting value each fixed step. That is about 250 steps
        // to reach zero, and the wobble stops near 0.5.
        _ballRotationSpeedDescreaseStep = _ballRotationSpeed * 0.004f;
    }

    //change ball restrictions and rotation speed
    private void UpdateBallMoving()
    {
        float speedCoef = UnityEngine.Random.Range(0.4f, 1f);
        tempRestrictions = _ballRotationRestrictions * speedCoef;
        SetRandomBallRotationSpeed(speedCoef);
    }

    private void FixedUpdate()
    {
        if (_ballState != BallState.WOBLE)
        {
            // A chance of 0.2% per fixed step. At the default 50 Hz that is roughly one restart
            // every 10 seconds on average.
            if (UnityEngine.Random.Range(0f, 1f) < 0.002f)
            {
                ShakeBall();
            }

            return;
        }

        //get eurler angle(need for compare with map restrictions)
        float targetEurlerAngle = 
            _cachedTransform.rotation.eulerAngles.z >= 300f
            ? _cachedTransform.rotation.eulerAngles.z - 360f
            : _cachedTransform.rotation.eulerAngles.z;

        //change rotation with transform 
        newRotation.z = targetEurlerAngle + _ballDirection * _ballRotationSpeed;

        CheckBallDirection();

        //rotate ball
        if(newRotation.z > 0)
        {
            _cachedTransform.rotation = Quaternion.Euler(newRotation);
        }
        else
        {
            // A non-positive angle is turned back into the 0..360 range before the Euler
            // conversion.
            _cachedTransform.rotation = Quaternion.Euler((Vector3.forward * 360f) + newRotation);
        }

        UpdateBallRotationSpeed();   
    }

    //check if ball is out of borders and switch direction
    private void CheckBallDirection()
    {
        //reduce map restrictions for make illusion of magnetism
        tempRestrictions *= _restrictionsDescreaseStep;

        if (IsBallGoneBeyond())
        {
            SwitchBallDirection();
        }
    }

    //check is rotation out of map restrictions
    private bool IsBallGoneBeyond()
    {
        if ((_ballDirection == RIGHT && newRotation.z >= tempRestrictions.x) ||
            (_ballDirection == LEFT && newRotation.z <= tempRestrictions.y))
        {
            if (_ballDirection == RIGHT)
            {
                // Clamping one degree inside the limit keeps the next step from counting as beyond
                // the limit again right after the reversal.
                newRotation.z = tempRestrictions.x - 1f;
            }
            else
            {
                newRotation.z = tempRestrictions.y + 1f;
            }

            return true;
        }

        return false;
    }

    //aply rotaions speed step ( reduction )
    private void UpdateBallRotationSpeed()
    {
        _ballRotationSpeed -= _ballRotationSpeedDescreaseStep;

        if (_ballState == BallState.WOBLE && _ballRotationSpeed <= 0.5f)
        {
            //start stoping ball only in some rotation zone
            if (_cachedTransform.rotation.eulerAngles.z <= _ballFinalRestrictions.x ||
                _cachedTransform.rotation.eulerAngles.z >= _ballFinalRestrictions.y)
            {
                _ballState = BallState.MOVE_TO_ZERO;
                StartCoroutine(MoveBallToZero());
            }     
        }
    }

    //if ball is stoping
    private IEnumerator MoveBallToZero()
    {
        //check last try to canceling corotine if ball is stop
        if (IsCanStopBall())
        {
            StopBall();
            yield break;
        }

        int stepToStopCount = 5;

        //down sides
        if (_cachedTransform.rotation.eulerAngles.z >= 300f)
        {
            _ballDirection = RIGHT;
            // Over the lower side the speed is the distance to upright, for example 350 gives 10.
            // It is divided by 5 below, and RIGHT turns it toward 0.
            _ballRotationSpeed = 360f - _cachedTransform.rotation.eulerAngles.z;
        }
        //up sides
        else
        {
            _ballDirection = LEFT;
            _ballRotationSpeed = _cachedTransform.rotation.eulerAngles.z;
        }

        //get number of steps for moving and stoping ball
        _ballRotationSpeed /= stepToStopCount;

        while (true)
        {
            //apply speed of moving and stoping 
            // and last step is added to make shure ball will stop
            newRotation.z = _cachedTransform.rotation.eulerAngles.z + _ballDirection * _ballRotationSpeed;
            _cachedTransform.rotation = Quaternion.Euler(newRotation);

            //when ball is stoping
            if (IsCanStopBall())
            {
                StopBall();
                yield break;
            }

            yield return new WaitForFixedUpdate();
        }     
    }

    //reset ball stuff
    private void StopBall()
    {
        _cachedTransform.rotation = Quaternion.identity;
        _ballState = BallState.STOPPED;
        // Ends MoveBallToZero when StopBall is called from outside that coroutine.
        StopAllCoroutines();
        
    }

    public void OnBallClick(GameObject sender)
    {
        // Taps during the return to zero are ignored so that the easing can finish.
        if (_ballState != BallState.MOVE_TO_ZERO)
        {
            ShakeBall();
        }
    }

    private void SwitchBallDirection()
    {
        if (_ballDirection == RIGHT)
        {
            _ballDirection = LEFT;
        }
        else
        {
            _ballDirection = RIGHT;
        }
    }

    //checkers
    private bool IsCanStopBall()
    {
        if ( GetDegreesToZero() <= 1 || _ballRotationSpeed <= 0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// calculate degrees to 0
    /// upper : 0 - 180
    /// lower : -180 - 0
    /// </summary>
    /// <returns></returns>
    private float GetDegreesToZero()
    {
        return Mathf.Abs(_cachedTransform.rotation.eulerAngles.z >= 300f
            ? _cachedTransform.rotation.eulerAngles.z - 360f
            : _cachedTransform.rotation.eulerAngles.z);
    }

}
