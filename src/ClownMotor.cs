/*
 * A clown's repeating scripted act. After a start delay it sleeps a random time, then wakes once
 * it is free and something lies just behind it to hold on to. It climbs onto that object and
 * shuffles until the object tilts, then rides the tilt and is thrown off under physics. It falls,
 * changes face, spins upright, walks off to the side and either jets or hops away, then resets.
 * The Start coroutine runs the whole cycle by setting itsSpeed and itsRotation and waiting on
 * position or angle tests, and FixedUpdate applies those two fields. InvokeSetup must run before
 * each InvokeTest poll, because it sets the sleep length that InvokeTest reuses.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ClownMotor : MonoBehaviour
{
    public BaseMotor itsBaseMotor;
    public GameObject itsChangeEffect;

    /// <summary>
    /// Range for the random sleep before each wake; InvokeSetup scales it by a multiplier that is
    /// at most 1.
    /// </summary>
    public float itsMinSleepTime;
    public float itsMaxSleepTime;

    Transform itsTransform;
    Rigidbody itsRigidbody;

    ClownFaceAction itsFaceAction;
    JetController itsJetController;

    /// <summary>
    /// Local velocity and spin in degrees per second, read by FixedUpdate; they move the clown only
    /// while its rigidbody is kinematic.
    /// </summary>
    Vector3 itsSpeed;
    Vector3 itsRotation;

    /// <summary>
    /// itsActualSleepTime is kept so a postponed wake restarts the full delay; itsWakeupTime is the
    /// Time.time after which waking is allowed, and 60 is the value Update sees before the first
    /// InvokeSetup.
    /// </summary>
    float itsActualSleepTime;
    float itsWakeupTime;

    /// <summary>
    /// itsMoveHold is the Time.time at which the current shuffle or pause ends; itsInvokeCount
    /// counts wakes and feeds both the sleep multiplier and the exit choice.
    /// </summary>
    float itsMoveHold;
    int itsInvokeCount;

    public IEnumerator Start()
    {
        // Captured once and restored at the end of every cycle; theJetCount counts jet exits and
        // raises the odds of the spinning jet variant.
        var theStartPoint = new Vector3();
        var theJetCount = 0;

        itsTransform = transform;
        itsRigidbody = rigidbody;

        itsFaceAction = itsTransform.Find("ClownFace").GetComponent(typeof(ClownFaceAction)) as ClownFaceAction;
        itsJetController = itsTransform.Find("ClownJet").GetComponent(typeof(JetController)) as JetController;

        itsSpeed = Vector3.zero;
        itsRotation = Vector3.zero;

        itsWakeupTime = 60;
        itsInvokeCount = 0;

        theStartPoint = itsTransform.position;

        yield return new WaitForSeconds(5);

        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            InvokeSetup();

            while (!InvokeTest()) yield return new WaitForSeconds(0.5f);

            // Incremented before its use as a divisor in the exit test, so that division never
            // sees zero.
            ++itsInvokeCount;

            // These moves run in the link's local space: the clown rises until y passes 0.66,
            // snaps to 0.669 to drop per-frame overshoot, then slides along -z until z is about
            // zero and snaps to 0.
            itsSpeed = Vector3.up;

            while (itsTransform.localPosition.y < 0.66f) yield return null;

            itsTransform.localPosition = new Vector3(itsTransform.localPosition.x, 0.669f, itsTransform.localPosition.z);
            itsSpeed = -Vector3.forward;

            while (0.01f < itsTransform.localPosition.z) yield return null;

            itsTransform.localPosition = new Vector3(itsTransform.localPosition.x, itsTransform.localPosition.y, 0);
            itsSpeed = Vector3.zero;
            itsMoveHold = Time.time + 0.5f;

            // Shuffling lasts while the tilt stays under 5 degrees. The integer Random.Range(-3,
            // 3) gives -3 to 2, and if that is below x the clown walks left. For example, at x =
            // 2.5 it always goes left and at x = -3.5 it always goes right, which biases it toward
            // the centre.
            while (5 > Vector3.Angle(itsTransform.up, Vector3.up))
            {
                if (itsSpeed.x == 0)
                {
                    if (itsMoveHold < Time.time)
                    {
                        if (Random.Range(-3, 3) < itsTransform.position.x)
                        {
                            itsSpeed.x = -1;
                            itsFaceAction.SetDirection(3);
                            itsMoveHold = Time.time + Random.Range(1, 5);
                        }
                        else
                        {
                            itsSpeed.x = 1;
                            itsFaceAction.SetDirection(1);
                            itsMoveHold = Time.time + Random.Range(1, 5);
                        }
                    }
                }
                else
                {
                    // A walk ends when its 1 to 4 second hold runs out or |x| passes 3.5, and then
                    // the clown pauses for 0.5 to 1 second.
                    if (itsMoveHold < Time.time || 3.5f < Mathf.Abs(itsTransform.position.x))
                    {
                        itsSpeed.x = 0;
                        itsFaceAction.SetDirection(0);
                        itsMoveHold = Time.time + Random.Range(0.5f, 1f);
                    }
                }

                yield return new WaitForSeconds(0.1f);
            }

            itsSpeed = Vector3.zero;
            itsFaceAction.SetDirection(0);

            yield return new WaitForSeconds(0.1f);

            // The first push runs against the lean and lasts until the tilt reaches 45 degrees.
            // The push is then reversed and grows by a factor of (1 + deltaTime) each frame; at 60
            // fps that is about 1.0167 per frame, so it doubles in roughly 0.7 seconds, until
            // |local x| reaches 5 or the tilt reaches 85 degrees.
            if (0 < itsTransform.up.x)
            {
                itsSpeed.x = -3;
                itsFaceAction.SetDirection(3);
            }
            else
            {
                itsSpeed.x = 3;
                itsFaceAction.SetDirection(1);
            }

            while (45 > Vector3.Angle(itsTransform.up, Vector3.up)) yield return null;

            itsSpeed.x *= -1;

            while (Mathf.Abs(itsTransform.localPosition.x) < 5 && 85 > Vector3.Angle(itsTransform.up, Vector3.up))
            {
                itsSpeed.x *= 1 + Time.deltaTime;
                yield return null;
            }

            // Detached and handed to physics; the last scripted sideways speed plus 10 percent
            // becomes the launch velocity. The link made on wake goes at the frame's end, when the
            // clown has left it.
            Destroy(itsTransform.parent.gameObject);
            itsTransform.parent = null;
            itsRigidbody.isKinematic = false;
            itsRigidbody.useGravity = true;
            itsRigidbody.AddForce(itsTransform.right * itsSpeed.x * 1.1f, ForceMode.VelocityChange);

            itsSpeed = Vector3.zero;

            // A small upward impulse, plus a torque whose sign and size follow the lean, up.x *
            // -50.
            itsRigidbody.AddForce(itsTransform.up * 0.5f, ForceMode.Impulse);
            itsRigidbody.AddRelativeTorque(Vector3.forward * itsTransform.up.x * -50, ForceMode.Impulse);

            while (-6.2f < itsTransform.position.y) yield return null;

            yield return null;

            itsFaceAction.ChangeFace();

            yield return null;

            Instantiate(itsChangeEffect, itsTransform.position - Vector3.forward * 0.5f, Quaternion.identity);

            // Returning to kinematic hands motion back to FixedUpdate, and the clown sinks at 0.5
            // units per second.
            itsRigidbody.useGravity = false;
            itsRigidbody.isKinematic = true;

            itsSpeed = Vector3.up * -0.5f;

            // The clown spins at 360 degrees per second, clockwise on the right side and
            // counter-clockwise on the left. The waits track its up vector from pointing down,
            // across, and back up. For the final approach the spin speed is 1 + 4 × the remaining
            // angle, so 20 degrees left gives 81 deg/s, easing into the snap to identity.
            if (0 < itsTransform.position.x)
            {
                itsRotation = Vector3.forward * -360;

                while (0 < itsTransform.up.y) yield return null;

                while (0 < itsTransform.up.x) yield return null;

                while (0 > itsTransform.up.y) yield return null;

                itsSpeed = new Vector3(0.1f, 0.15f, 0);

                while (0 > itsTransform.up.x)
                {
                    itsRotation = Vector3.forward * (-1 - Vector3.Angle(itsTransform.up, Vector3.up) * 4);
                    yield return null;
                }
            }
            else
            {
                itsRotation = Vector3.forward * 360;

                while (0 < itsTransform.up.y) yield return null;

                while (0 > itsTransform.up.x) yield return null;

                while (0 > itsTransform.up.y) yield return null;

                itsSpeed = new Vector3(-0.1f, 0.15f, 0);

                while (0 < itsTransform.up.x)
                {
                    itsRotation = Vector3.forward * (1 + Vector3.Angle(itsTransform.up, Vector3.up) * 4);
                    yield return null;
                }
            }

            itsSpeed = Vector3.zero;
            itsRotation = Vector3.zero;
            itsTransform.rotation = Quaternion.identity;

            // The clown walks back inward if it ended beyond 6.9; the check runs every 0.1 s, so
            // it stops somewhat inside 6.5.
            if (6.9f < Mathf.Abs(itsTransform.position.x))
            {
                itsSpeed = -Vector3.right * Mathf.Sign(itsTransform.position.x);

                while (6.5f < Mathf.Abs(itsTransform.position.x)) yield return new WaitForSeconds(0.1f);

                itsSpeed = Vector3.zero;
            }

            yield return new WaitForSeconds(0.2f);

            itsFaceAction.SetDirection(0);
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));

            // It faces outward on its own side and walks until |x| reaches 7.
            if (0 < itsTransform.position.x)
            {
                itsFaceAction.SetDirection(1);

                yield return new WaitForSeconds(0.2f);

                itsSpeed = Vector3.right;
            }
            else
            {
                itsFaceAction.SetDirection(3);

                yield return new WaitForSeconds(0.2f);

                itsSpeed = -Vector3.right;
            }

            while (Mathf.Abs(itsTransform.position.x) < 7) yield return new WaitForSeconds(0.1f);

            // The jet chance is 1 - (0.4 + 1/count). On the first wake the threshold is 1.4, so it
            // never jets; on the second wake the chance is 10%, and on the fifth it is 40%.
            // Otherwise it hops away.
            if (0.4f + 1f / itsInvokeCount < Random.value)
            {
                ++theJetCount;

                itsSpeed = Vector3.zero;

                yield return new WaitForSeconds(0.2f);

                itsFaceAction.SetDirection(0);

                yield return new WaitForSeconds(0.4f);

                // It backs along -z at 0.1 units per second to z = -1.1, then snaps there, before
                // the jet starts.
                itsSpeed = Vector3.forward * -0.1f;

                while (-1.1f < itsTransform.position.z) yield return new WaitForSeconds(0.1f);

                itsSpeed = Vector3.zero;

                itsTransform.position = new Vector3(itsTransform.position.x, itsTransform.position.y, -1.1f);

                itsJetController.StartJet();

                // Lift ramps by 0.1 per 0.1 s up to about 1, then animation stops and lift ramps
                // by 0.2 per step up to about 7.
                while (itsSpeed.y < 1)
                {
                    itsSpeed.y += 0.1f;
                    yield return new WaitForSeconds(0.1f);
                }

                itsFaceAction.SetAnimate(false);

                while (itsSpeed.y < 7)
                {
                    itsSpeed.y += 0.2f;
                    yield return new WaitForSeconds(0.1f);
                }

                while (9 > itsTransform.position.y) yield return new WaitForSeconds(0.1f);

                // The spin variant never happens with one jet; with four jets it has a (4 - 1.5) /
                // 5 = 50% chance, and from seven jets on it is certain. The spin rate 500/x at x =
                // 7.2 is about 69 deg/s, with its sign set by the side.
                if (Random.Range(1.5f, 6.5f) < theJetCount)
                {
                    itsSpeed = new Vector3(0, 8, -0.5f);
                    itsRotation = Vector3.forward * (500f / itsTransform.position.x);

                    while (8 < itsTransform.position.y) yield return new WaitForSeconds(0.1f);

                    itsSpeed = Vector3.up * 8;
                    itsRotation *= 1.1f;

                    while (10 > itsTransform.position.y) yield return new WaitForSeconds(0.1f);
                }

                itsSpeed = Vector3.up * 8;
                itsRotation = Vector3.zero;

                while (10 > itsTransform.position.y) yield return new WaitForSeconds(0.1f);

                itsSpeed = Vector3.up * 5;

                while (20 > itsTransform.position.y) yield return new WaitForSeconds(0.1f);

                yield return new WaitForSeconds(0.5f);

                itsJetController.StopJet();

                itsFaceAction.SetAnimate(true);
            }
            else
            {
                // Vertical speed tracks how far |x| is past 6.9; at |x| = 8 it is 1.1. This makes
                // a rising arc until 9, then level travel to 11, then a climb at 10 units per
                // second to y = 20.
                while (Mathf.Abs(itsTransform.position.x) < 9)
                {
                    itsSpeed.y = Mathf.Abs(itsTransform.position.x) - 6.9f;
                    yield return new WaitForSeconds(0.1f);
                }
                while (Mathf.Abs(itsTransform.position.x) < 11) yield return new WaitForSeconds(0.1f);

                itsSpeed = Vector3.up * 10;

                while (20 > itsTransform.position.y) yield return new WaitForSeconds(0.1f);

                yield return new WaitForSeconds(0.5f);
            }

            itsSpeed = Vector3.zero;
            itsRotation = Vector3.zero;

            // -1 is used only here, before the reset; the clown has no parent by now, so the
            // restored position is in world space.
            itsFaceAction.SetDirection(-1);

            yield return new WaitForSeconds(0.5f);

            itsTransform.position = theStartPoint;
            itsTransform.rotation = Quaternion.identity;
        }
    }

    public void Update()
    {
        // Holding "7" moves the wake time to 10 s from now only when more than 10.5 s remain, so
        // holding the key does not keep pushing the wake time back.
        if (Input.GetKey("7") && itsWakeupTime > Time.time + 10.5f) itsWakeupTime = Time.time + 10;
    }

    public void FixedUpdate()
    {
        // Motion is in self space; inside FixedUpdate, Time.deltaTime is the fixed step.
        if (itsRigidbody.isKinematic)
        {
            if (itsRotation != Vector3.zero) itsTransform.Rotate(itsRotation * Time.deltaTime, Space.Self);
            if (itsSpeed != Vector3.zero) itsTransform.Translate(itsSpeed * Time.deltaTime, Space.Self);
        }
    }

    void InvokeSetup()
    {
        // The multiplier starts at 1 and is lower on certain calendar days taken from the local
        // clock.
        var theTime = DateTime.Now;
        var theCode = theTime.Month * 100 + theTime.Day;
        float theInvoke;

        switch (theCode)
        {
            case 101:
            case 102:
            case 103:
                theInvoke = 0.7f;
                break;
            case 214:
                theInvoke = 0.5f;
                break;
            case 303:
            case 505:
            case 707:
            case 909:
            case 1111:
                theInvoke = 0.8f;
                break;
            case 1224:
            case 1225:
                theInvoke = 0.5f;
                break;
            default:
                theInvoke = 1;
                break;
        }

        // For example, on an ordinary day with ContClear 5, ContMax 10 and 4 wakes so far, the
        // multiplier is 1 - 0.1 - 0.1 - 0.2 = 0.6. The floor of 0.3, or 0.15 when Cert1 is set,
        // keeps it positive.
        theInvoke *= 1 - PlayerPrefs.GetInt("ContClear", 0) * 0.02f
            - PlayerPrefs.GetInt("ContMax", 0) * 0.01f
            - itsInvokeCount * 0.05f;
        theInvoke = Mathf.Max(theInvoke, 0 < PlayerPrefs.GetInt("Cert1", 0) ? 0.15f : 0.3f);

        itsActualSleepTime = Random.Range(itsMinSleepTime, itsMaxSleepTime) * theInvoke;
        itsWakeupTime = Time.time + itsActualSleepTime;
    }

    bool InvokeTest()
    {
        var isInvoke = false;
        RaycastHit theHit;
        GameObject theLink = null;

        // While the base is busy or an object tagged OverlayPlane exists, each poll restarts the
        // whole sleep, so waking needs a full unblocked sleep.
        if (itsBaseMotor.RefBusy()) itsWakeupTime = Time.time + itsActualSleepTime;
        else
        {
            if (GameObject.FindWithTag("OverlayPlane")) itsWakeupTime = Time.time + itsActualSleepTime;
            else
            {
                // A ray cast 1 unit toward -z finds something to attach to. A new link child
                // placed at the hit object's position, with no rotation, becomes the clown's
                // parent. That makes the clown follow the object's tilt, and the later local-space
                // moves are relative to it.
                if (itsWakeupTime < Time.time && Physics.Raycast(itsTransform.position, -Vector3.forward, out theHit, 1))
                {
                    theLink = new GameObject("LinkForClown");
                    theLink.transform.position = theHit.transform.position;
                    theLink.transform.rotation = Quaternion.identity;
                    theLink.transform.parent = theHit.transform;
                    itsTransform.parent = theLink.transform;

                    itsFaceAction.SetDirection(0);

                    isInvoke = true;
                }
            }
        }

        return isInvoke;
    }
}
