/*
 * Objects beside the play field. A Fan registers itself in Core.UserData.Stage.OutsiderX by floor,
 * spawns a left or right fan prefab, and attaches a FanComponent. While the fan is on, that
 * component pushes the player (layer 9) sideways on each physics step. Stage.windStack counts the
 * fans currently holding the player: the player turns ANGRY when a fan captures it and IDLE when
 * the count falls back to zero.
 */
using UnityEngine;

namespace Outsiders
{
    /// <summary>
    /// context: object placed outside of the play field
    /// </summary>
    public class Outsider
    {
        /* Element */
        public GameObject obj;
        /// <summary>
        /// Floor is a row index placed downward; the fan sits at y = -floor - 0.5, the middle of
        /// that row.
        /// </summary>
        public int floor;
        public SIDE side;
        public bool isOn = true;

        /* Creator */
        public Outsider() { }

        /* function */

        // turn off this outsider
        public void SetDeactivate()
        {
            // The flag is cleared before the subclass hook runs; Remove destroys only the
            // GameObject and does not remove the entry from OutsiderX.
            isOn = false;
            InDeactivate();
        }

        // override for custom deactivate
        public virtual void InDeactivate() { }

        // destroy the object
        public void Remove()
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// context: fan blow the player from the side
    /// </summary>
    public class Fan : Outsider
    {
        /* Creator */
        public Fan(int atFloor, SIDE s)
        {
            // The fan registers itself before its GameObject is created.
            Core.UserData.Stage.OutsiderX.Add(atFloor, this);
            floor = atFloor;
            side = s;

            switch (s)
            {
                case SIDE.LEFT:
                    obj = Object.Instantiate(Resources.Load("Prefabs/Outsiders/LeftFan") as GameObject);
                    obj.transform.position = new Vector3(-5f, -floor - 0.5f, 0f);
                    obj.AddComponent<FanComponent>().thisFan = this;
                    break;
                case SIDE.RIGHT:
                    obj = Object.Instantiate(Resources.Load("Prefabs/Outsiders/RightFan") as GameObject);
                    obj.transform.position = new Vector3(5f, -floor - 0.5f, 0f);
                    obj.AddComponent<FanComponent>().thisFan = this;
                    break;
            }
        }

        /// <summary>
        /// Fans do no extra work on deactivation beyond the flag.
        /// </summary>
        public override void InDeactivate()
        {
            isOn = false;
        }
    }

    /// <summary>
    /// context: fan trigger push the player
    /// </summary>
    public class FanComponent : MonoBehaviour
    {
        /* Element */
        public Fan thisFan;
        /// <summary>
        /// stack counts layer-9 collider entries while the fan is on, so a player with several
        /// colliders is held until all of them have left.
        /// </summary>
        int stack;
        Collider2D playerCollider;

        /* function */

        public void FixedUpdate()
        {
            // Nothing happens until the stage has started and a player has been captured.
            if (!Core.UserData.Stage.isStartGame || playerCollider == null)
                return;

            // fan turned off, release the player
            if (!thisFan.isOn)
            {
                if (playerCollider != null)
                {
                    // Turning the fan off releases the player: stack is cleared and windStack
                    // lowered, and IDLE is set only when no other fan still holds the player.
                    stack = 0;
                    Core.UserData.Stage.windStack--;
                    if (Core.UserData.Stage.windStack == 0)
                        playerCollider.GetComponent<PlayerMovement>().ForceByEvent(PlayerMovement.EmoState.IDLE);
                    playerCollider = null;
                }
                return;
            }

            // A constant force is applied on every physics step; a left fan pushes toward +x and a
            // right fan toward -x.
            float force = 5f;

            switch (thisFan.side)
            {
                case SIDE.LEFT:
                    Rigidbody2D leftBody = playerCollider.attachedRigidbody;
                    leftBody.AddForce(new Vector2(force, 0f));
                    break;
                case SIDE.RIGHT:
                    Rigidbody2D rightBody = playerCollider.attachedRigidbody;
                    rightBody.AddForce(new Vector2(-force, 0f));
                    break;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Entries while the fan is off are not counted.
            if (other.gameObject.layer != 9 || !thisFan.isOn)
                return;

            // Only the first overlap captures the player and raises windStack; later overlaps only
            // raise stack.
            if (playerCollider == null && stack == 0)
            {
                Core.UserData.Stage.windStack++;
                playerCollider = other;
                playerCollider.GetComponent<PlayerMovement>().ForceByEvent(PlayerMovement.EmoState.ANGRY);
            }

            stack++;
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.layer != 9)
                return;

            // Exits while playerCollider is null, such as after a fan turned off, are ignored so
            // windStack is not lowered twice.
            if (playerCollider != null)
            {
                // Example: two player colliders enter, so stack is 2; the first exit leaves 1, and
                // the second exit releases the player.
                stack--;
                if (stack == 0)
                {
                    Core.UserData.Stage.windStack--;
                    if (Core.UserData.Stage.windStack == 0)
                        playerCollider.GetComponent<PlayerMovement>().ForceByEvent(PlayerMovement.EmoState.IDLE);
                    playerCollider = null;
                }
            }
        }
    }
}
