/*
 * Runs each spawned block's per-frame behaviour: it freezes rotation once the block drifts past
 * the stage sides, removes obstruct blocks that leave view after having been seen, flashes a
 * bomber's signs during a countdown, tints trap blocks, and performs a short delayed removal.
 * Callers pass in the block and mesh through setting first. They may then switch it to countdown
 * or destruction, and the isStart, isCountdown and isDestroy flags pick which per-frame branch
 * runs.
 */
using UnityEngine;

public class BlockMovement : MonoBehaviour
{
    public Blocks.Unit thisBlock;
    /// <summary>
    /// canRun turns true the first time the renderer is visible, so off-screen removal only applies
    /// to blocks that have been on screen. freeze latches, so the side check stops once it trips.
    /// </summary>
    bool isStart, isCountdown, lastMod, isDestroy, canRun, freeze;
    float startTime, destroyTime = 0.25f;

    Color startColor, endColor, cur;
    Mesh mesh;
    MeshRenderer render;
    Rigidbody2D rigid;
    

    /// <summary>
    /// Must run before the first Update, because Update removes this component while mesh is null.
    /// </summary>
    public void setting(Blocks.Unit blockUnit, Mesh setMesh, System.Collections.Generic.List<int> setPoints, System.Collections.Generic.List<Color> setColors)
    {
        thisBlock = blockUnit;
        mesh = setMesh;
        render = gameObject.GetComponent<MeshRenderer>();
        rigid = GetComponent<Rigidbody2D>();
        isStart = true;
    }

    public void setCountdownTime()
    {
        isCountdown = true;
        isStart = false;
    }

    public void destroyObj()
    {
        isCountdown = false;
        // Removing the Rigidbody2D stops physics on the block. isDestroy then makes Update hide it
        // and count destroyTime down to removal.
        Object.Destroy(rigid);
        isDestroy = true;
        isStart = false;
        render.material = Core.InGameCollection.allMaterials[2];
        var tempPos = transform.position;
        tempPos.z = -2;
        transform.position = tempPos;
    }

    void Update()
    {

        if (mesh == null)
        {
            Object.Destroy(this);
            return;
        }

        if (!freeze)
        {
            float p0 = transform.position.x;
            // p1 measures x from the stage's left edge. With mSize 10, x below -9, or at 9 and
            // above, freezes rotation, i.e. more than 4 units outside either side.
            float p1 = p0 + Core.UserData.Stage.mSize / 2f;
            if ((p1 < -4) || (p1 >= Core.UserData.Stage.mSize + 4))
            {
                freeze = true;
                rigid.freezeRotation = true;
            }
        }

        if (!render.isVisible && canRun)
        {
            if (thisBlock is Blocks.Obstruct.Obstruct)
            {
                (thisBlock as Blocks.Obstruct.Obstruct).Destroy(true);
            }
        }
        else if (render.isVisible && !canRun)
        {
            canRun = true;
        }

        Color[] colors = mesh.colors;
        if (isCountdown)
        {
            // reMod is the parity of the hundredths of a second elapsed. Sign colours are
            // rewritten only when that parity differs from lastMod: white on odd-to-even, black on
            // even-to-odd.
            int reMod = (int)(Time.time * 100) % 2;
            if (lastMod && (reMod == 0))
            {
                lastMod = false;
                if (thisBlock is Bomber)
                {
                    Bomber tempBomber = thisBlock as Bomber;

                    foreach (GameObject x in tempBomber.BombSigns)
                    {
                        Mesh tempMesh = x.GetComponent<MeshFilter>().mesh;
                        Color[] tempColors = tempMesh.colors;
                        for (int i = 0; i < tempColors.Length; i++)
                        {
                            tempColors[i] = Color.white;
                        }

                        tempMesh.colors = tempColors;
                    }
                }
            }
            else if (!lastMod && (reMod == 1))
            {
                lastMod = true;
                if (thisBlock is Bomber)
                {
                    Bomber tempBomber = thisBlock as Bomber;

                    foreach (GameObject x in tempBomber.BombSigns)
                    {
                        Mesh tempMesh = x.GetComponent<MeshFilter>().mesh;
                        Color[] tempColors = tempMesh.colors;
                        for (int i = 0; i < tempColors.Length; i++)
                        {
                            tempColors[i] = Color.black;
                        }

                        tempMesh.colors = tempColors;
                    }
                }
            }
        }
        else if (isDestroy)
        {
            destroyTime -= Time.deltaTime;
            render.enabled = false;
            if (destroyTime <= 0)
            {
                Object.Destroy(this.gameObject);
            }
        }

        if (!isStart)
        {
            return;
        }

        // PingPong(Time.time, 3) runs 0..3, so t runs 0.5..3.5 and Lerp clamps it at 1. The tint
        // is the grey-white midpoint at time 0 and 0.75 of the way at 0.25 s, then white until
        // PingPong drops below 0.5 again.
        if ((thisBlock as Blocks.Obstruct.Obstruct).AddOn == Core.ObstructAddOn.TRAP)
        {
            Color[] tempColor = mesh.colors;
            Color tempColorA = Color.Lerp(Color.gray, Color.white, 0.5f + Mathf.PingPong(Time.time, 1 * 3));
            for (int i = 0; i < tempColor.Length; i++)
            {
                tempColor[i] = tempColorA;
            }

            mesh.colors = tempColor;
        }

    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (thisBlock is Blocks.Player.Player)
        {
            return;
        }
        if (coll.transform.gameObject.layer == 9)
        {
            // Each contact point both spawns an effect scaled by squared relative speed over 20
            // (speed 4 gives 0.8) and calls Touch, so one collision can touch an obstruct several
            // times.
            for (int i = 0; i < coll.contacts.Length; i++)
            {
                Core.Game.CreateTouchFXs(coll.contacts[i].point, coll.relativeVelocity.sqrMagnitude / 20f);
            
                if (thisBlock is Blocks.Obstruct.Obstruct)
                {
                    (thisBlock as Blocks.Obstruct.Obstruct).Touch();
                }
            }
        }
    }
}
