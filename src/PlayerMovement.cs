/*
 * Drives the player's expression animations and the effect objects that follow the player. Update
 * reads the Rigidbody2D's squared speed to move between idle, sleep and scare, while collisions
 * with layer 8 and the public Set2, SetByEvent and ForceByEvent calls start other expressions.
 * Each of these paths stops the coroutine in curCoroutine before starting runAnim, so only one
 * timed change is pending at a time. runAnim plays the clip and writes State, which Update and
 * OnCollisionEnter2D read. Effects made with AddNewFX are kept in AllFXs and pinned to the player
 * each frame. When removed, they stop spawning and are destroyed after their longest particle
 * lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoreTools;
using Blocks;
using Core;
using UserData = Core.UserData;

public class PlayerMovement : BlockMovement {

    /// <summary>
    /// Values the player's expression can take; runAnim maps each to an Animator clip, with
    /// Suppress sharing the power clip and PUSHED sharing the hurt clip.
    /// </summary>
    public enum EmoState : byte { IDLE, SLEEP, LUCKY, HURT, OVERHURT, ANGRY, POWER, SCARE, DEAD, Suppress, PUSHED }
    private Animator anim;
    private Rigidbody2D rigid;
    public bool isMove { get; private set; }
    private Coroutine curCoroutine;
    /// <summary>
    /// Seconds spent slow while IDLE; reaching notMoveMaxTime (15) switches to SLEEP.
    /// </summary>
    private float notMoveTime;
    private float notMoveMaxTime = 15f;
    /// <summary>
    /// Current expression, written only by runAnim and read by Update's switch, by the collision
    /// filter and by getEmo.
    /// </summary>
    private EmoState State;
    /// <summary>
    /// Compared against the squared speed; since 1 squared is 1, it also matches a plain speed of 1
    /// unit per second.
    /// </summary>
    private float MinVelocity = 1f;
    /// <summary>
    /// Set by ForceByEvent and cleared by CancelForce; while true, collisions cause no hurt
    /// reaction.
    /// </summary>
    private bool forceEmo;

    private void Awake() {
        anim = gameObject.GetComponent<Animator>();
        rigid = gameObject.GetComponent<Rigidbody2D>();
    }

    public EmoState getEmo {
        get { return State; }
    }

    private void Update() {
        if (rigid == null) {
            return;
        }

        // Squared magnitude avoids a square root; every comparison below is against squared
        // values.
        float speed = rigid.velocity.sqrMagnitude;

        if (speed != 0)
        {
            isMove = false;
        }
        else
        {
            isMove = true;
        }

        #region 靜止回合動畫
        // Only IDLE, SLEEP and SCARE change here; other states are left to their own coroutine or
        // to the public calls. Each change here uses a time of -1, so runAnim sets State at once
        // and holds it.
        switch (State) {
            case EmoState.IDLE:
                if (speed <= MinVelocity) {
                    // At 60 frames per second, about 900 slow frames in a row reach the 15 second
                    // limit; any fast frame in between resets the count.
                    notMoveTime += Time.deltaTime;
                    if (notMoveTime >= notMoveMaxTime) {
                        notMoveTime = 0;
                        if (curCoroutine != null) {
                            StopCoroutine(curCoroutine);
                        }
                        curCoroutine = StartCoroutine(runAnim(EmoState.SLEEP, EmoState.IDLE, -1));
                    }
                } else {
                    notMoveTime = 0;
                    if (curCoroutine != null) {
                        StopCoroutine(curCoroutine);
                    }
                    // Fast movement while idle switches to SCARE; State becomes SCARE immediately,
                    // so this branch does not repeat on the next frame.
                    curCoroutine = StartCoroutine(runAnim(EmoState.SCARE, EmoState.IDLE, -1));
                }
                break;
            case EmoState.SLEEP:
                if (speed > MinVelocity) {
                    if (curCoroutine != null) {
                        StopCoroutine(curCoroutine);
                    }
                    curCoroutine = StartCoroutine(runAnim(EmoState.SCARE, EmoState.IDLE, -1));
                }
                break;
            case EmoState.LUCKY:

                break;
            case EmoState.HURT:
                break;
            case EmoState.SCARE:
                if (speed <= MinVelocity) {
                    if (curCoroutine != null) {
                        StopCoroutine(curCoroutine);
                    }
                    // Once slow again, SCARE returns to IDLE; notMoveTime is already 0 from the
                    // branch that entered SCARE or SLEEP.
                    curCoroutine = StartCoroutine(runAnim(EmoState.IDLE, EmoState.IDLE, -1));
                }
                break;
            case EmoState.DEAD:
                break;
        }
        #endregion

        #region 旋轉回正
        // Keeps each tracked effect on the player's position with zero rotation, so effects follow
        // movement without turning with the body; destroyed entries compare equal to null and are
        // skipped.
        foreach (GameObject xFX in AllFXs) {
            if (xFX == null) {
                continue;
            }

            Transform xTrans = xFX.transform;
            xTrans.eulerAngles = Vector3.zero;
            xTrans.position = transform.position;
        }
        #endregion
    }

    /// <summary>
    /// Holds LUCKY with no timeout; does nothing once Game.isDie is set.
    /// </summary>
    public void Set2Win() {
        if (Game.isDie) {
            return;
        }
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(EmoState.LUCKY, EmoState.IDLE, -1));
    }

    /// <summary>
    /// Shows LUCKY for one second, then returns to IDLE.
    /// </summary>
    public void Set2Blink() {
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(EmoState.LUCKY, EmoState.IDLE, 1));
    }

    /// <summary>
    /// Holds DEAD with no timeout; collisions are ignored while DEAD.
    /// </summary>
    public void Set2Dead() {
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(EmoState.DEAD, EmoState.IDLE, -1));
    }

    /// <summary>
    /// Holds emo until CancelForce. forceEmo only blocks collision reactions, so if emo is IDLE,
    /// SLEEP or SCARE, Update's transitions can still replace it.
    /// </summary>
    public void ForceByEvent(EmoState emo) {
        forceEmo = true;
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(emo, emo, -1));
    }

    /// <summary>
    /// Plays nextEmo, then after one second applies it again as the end state.
    /// </summary>
    public void CancelForce(EmoState nextEmo) {
        forceEmo = false;
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(nextEmo, nextEmo, 1));
    }

    /// <summary>
    /// Shows emo for one second, then IDLE.
    /// </summary>
    public void SetByEvent(EmoState emo) {
        SetByEvent(emo, 1);
    }

    public void SetByEvent(EmoState emo, float time) {
        if (curCoroutine != null) {
            StopCoroutine(curCoroutine);
        }
        curCoroutine = StartCoroutine(runAnim(emo, EmoState.IDLE, time));
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        // LUCKY and DEAD are held states that a hit must not interrupt, and forced states belong
        // to the event that set them.
        if ((State == EmoState.LUCKY) || (State == EmoState.DEAD) || forceEmo) {
            return;
        }

        if (coll.transform.gameObject.layer == 8) {
            // Only hits whose squared relative speed is above 40 count, which means a relative
            // speed above about 6.3.
            if (coll.relativeVelocity.sqrMagnitude > 40) {
                // A hitter whose position is more than 0.5 / InGameCollection.OnePixel above the
                // player counts as landing on top and gets the stronger reaction.
                if (coll.transform.position.y > transform.position.y + 0.5f / Core.InGameCollection.OnePixel) {
                    if (curCoroutine != null) {
                        StopCoroutine(curCoroutine);
                    }
                    Core.MusicAndSound.PlaySound(9);
                    // The animation lasts sqrMagnitude / 20 seconds before IDLE, so it always
                    // lasts just over 2 seconds or more; a squared relative speed of 80 gives 4
                    // seconds.
                    curCoroutine = StartCoroutine(runAnim(EmoState.OVERHURT, EmoState.IDLE, coll.relativeVelocity.sqrMagnitude / 20));
                    if (Game.VibrateOn == 1) {
                        Handheld.Vibrate();
                    }

                } else {
                    if (curCoroutine != null) {
                        StopCoroutine(curCoroutine);
                    }
                    curCoroutine = StartCoroutine(runAnim(EmoState.HURT, EmoState.IDLE, coll.relativeVelocity.sqrMagnitude / 20));
                }
            }
        }
    }

    /// <summary>
    /// Plays the start clip and writes State before the first yield, so StartCoroutine changes
    /// State within the calling frame. A time of -1 ends the coroutine there and the state is held
    /// until the next call; any other time waits that many seconds and then applies end.
    /// </summary>
    private IEnumerator runAnim(EmoState start, EmoState end, float time) {
        switch (start) {
            case EmoState.IDLE:
                anim.Play("stand");
                State = EmoState.IDLE;
                break;
            case EmoState.SLEEP:
                anim.Play("sleep");
                State = EmoState.SLEEP;
                break;
            case EmoState.LUCKY:
                anim.Play("lucky");
                State = EmoState.LUCKY;
                break;
            case EmoState.HURT:
                anim.Play("hurt");
                State = EmoState.HURT;
                break;
            case EmoState.OVERHURT:
                anim.Play("hurt02");
                State = EmoState.OVERHURT;
                break;
            case EmoState.ANGRY:
                anim.Play("angry");
                State = EmoState.ANGRY;
                break;
            case EmoState.POWER:
                anim.Play("power");
                State = EmoState.POWER;
                break;
            case EmoState.SCARE:
                anim.Play("scar");
                State = EmoState.SCARE;
                break;
            case EmoState.DEAD:
                anim.Play("dead");
                State = EmoState.DEAD;
                break;
            case EmoState.Suppress:
                anim.Play("power");
                State = EmoState.Suppress;
                break;
            case EmoState.PUSHED:
                anim.Play("hurt");
                State = EmoState.PUSHED;
                break;
        }

        if (time != -1) {
            yield return new WaitForSeconds(time);
            // Suppress and PUSHED have no case here, so as end values they leave the start state
            // in place.
            switch (end) {
                case EmoState.IDLE:
                    anim.Play("stand");
                    State = EmoState.IDLE;
                    break;
                case EmoState.SLEEP:
                    anim.Play("sleep");
                    State = EmoState.SLEEP;
                    break;
                case EmoState.LUCKY:
                    anim.Play("lucky");
                    State = EmoState.LUCKY;
                    break;
                case EmoState.HURT:
                    anim.Play("hurt");
                    State = EmoState.HURT;
                    break;
                case EmoState.OVERHURT:
                    anim.Play("hurt02");
                    State = EmoState.OVERHURT;
                    break;
                case EmoState.ANGRY:
                    anim.Play("angry");
                    State = EmoState.ANGRY;
                    break;
                case EmoState.POWER:
                    anim.Play("power");
                    State = EmoState.POWER;
                    break;
                case EmoState.SCARE:
                    anim.Play("scar");
                    State = EmoState.SCARE;
                    break;
                case EmoState.DEAD:
                    anim.Play("dead");
                    State = EmoState.DEAD;
                    break;
            }
        }
    }

    /// <summary>
    /// A trigger named Ground turns every Collider2D on this object back into a solid collider and
    /// notifies the ground through otherEnd.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.name == "Ground") {
            Collider2D[] xAry = GetComponents<Collider2D>();
            foreach (Collider2D xCol in xAry) {
                xCol.isTrigger = false;
            }
            other.GetComponent<GroundComponent>().otherEnd();
            return;
        }

        // With the power-down buff active, touching an obstruct block scores it. The block index
        // is the name before the first dash, so a collider named 12-3 selects ObstructBlocks[12].
        // A name with no dash or a leading dash is ignored, and int.Parse throws if the prefix is
        // not a whole number.
        if (UserData.Buff.GetCharPowerDown()) {
            int i = other.name.IndexOf("-");
            if (i <= 0) {
                return;
            }

            string xName = other.name.Substring(0, i);

            Blocks.Obstruct.Obstruct xObj = UserData.Stage.ObstructBlocks[int.Parse(xName)];
            
            if (xObj == null || xObj.obj == null) {
                return;
            }

            xObj.GainScore();
        }
    }

    /// <summary>
    /// Effect instances owned by this player; Update pins them to the player and OnDestroy destroys
    /// any still listed.
    /// </summary>
    private List<GameObject> AllFXs = new List<GameObject>();

    /// <summary>
    /// Instantiates a copy of refFX and tracks it; the caller keeps the instance to pass back to
    /// RemoveFX.
    /// </summary>
    public GameObject AddNewFX(GameObject refFX) {
        GameObject xFX = Instantiate(refFX);
        AllFXs.Add(xFX);
        return xFX;
    }

    /// <summary>
    /// Stops the effect from emitting visible particles, then destroys it after the longest start
    /// lifetime found so live particles can finish. Children with lifetimes 0.5 and 2 give a 2
    /// second delay.
    /// </summary>
    public void RemoveFX(GameObject FX) {
        AllFXs.Remove(FX);
        float xMaxTime = 0;
        UnloopFX(FX, ref xMaxTime);
        Destroy(FX, xMaxTime);
    }

    /// <summary>
    /// Walks FX and all its descendants depth-first. For each ParticleSystem it raises maxTime to
    /// the constantMax start lifetime, then sets both bounds to 0 so new particles die at once.
    /// Objects with a SpriteRenderer are destroyed immediately instead of waiting.
    /// </summary>
    private void UnloopFX(GameObject FX, ref float maxTime) {
        ParticleSystem xPs = FX.GetComponent<ParticleSystem>();

        if (xPs != null) {
            ParticleSystem.MainModule xModule = xPs.main;
            ParticleSystem.MinMaxCurve xMinMax = xModule.startLifetime;
            
            if (xMinMax.constantMax > maxTime) {
                maxTime = xMinMax.constantMax;
            }

            xMinMax.constantMin = 0;
            xMinMax.constantMax = 0;
            // MinMaxCurve is a struct copy, so the edited curve must be assigned back to take
            // effect.
            xModule.startLifetime = xMinMax;
        }

        int xNum = FX.transform.childCount;
        for (int i = 0; i < xNum; ++i) {
            UnloopFX(FX.transform.GetChild(i).gameObject, ref maxTime);
        }

        SpriteRenderer xImg = FX.GetComponent<SpriteRenderer>();
        if (xImg != null) {
            Destroy(FX);
        }
    }

    public void RemoveAllFX() {
        // Iterates over a copy because RemoveFX removes entries from AllFXs.
        foreach (GameObject xFX in new List<GameObject>(AllFXs)) {
            RemoveFX(xFX);
        }
    }

    /// <summary>
    /// Instances from AddNewFX are made without a parent, so they are destroyed here along with the
    /// player.
    /// </summary>
    private void OnDestroy() {

        foreach (GameObject xFX in AllFXs) {
            Destroy(xFX);
        }
    }
}
