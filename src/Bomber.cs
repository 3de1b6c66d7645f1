/*
 * Bomb obstacle built on Obstruct: scoring gives twice the cell count, and destruction depends on
 * the add-on. FREE and TRAP bombs vanish at once when destroyed. An OBSTRUCTION bomb, or a TRAP
 * bomb once touched, starts CountdownDestroy, which after BomberTimer seconds destroys nearby
 * dynamic pieces and then the bomb itself. Sign quads made by createBomber are children of the
 * piece, and PosUpdate places them on the cells.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Blocks.Obstruct;
using System.Collections;

public class Bomber : Obstruct
{
    /// <summary>
    /// True once a countdown has started and never reset; blocks further scoring, touching and
    /// delayed destruction.
    /// </summary>
    private bool isStartBomb;
    /// <summary>
    /// Signs in creation order; sign i is placed on cell LocalLocate[i].
    /// </summary>
    public List<GameObject> BombSigns = new List<GameObject>();

    public Bomber(int blockID, Vector2 locate, ObstructAddOn addon) : base(blockID, locate,addon)
    {

    }

    /// <summary>
    /// Destroy(false) on an OBSTRUCTION bomb starts the coroutine, and StartCoroutine runs it up to
    /// its first yield at once. So isStartBomb is already set when this returns, and a second call
    /// gains nothing.
    /// </summary>
    public override void GainScore()
    {
        if (isStartBomb || touched || alreadyDestroy || !TutorSet())
            return;
        MusicAndSound.PlaySound(16);
        int gainScore = StartLocate.Count * 2;
        if (GraphicLimited.GraphicSpec < 3)
        {
            var scorePopup = Core.UIs.UI.Create(Core.UIs.UIIndex.InGameGainScore, false) as InGameGainScore;
            scorePopup.Setting(themeBlockID, obj.transform.position, gainScore, 2);
        }

        Game.Score.SetValue(Game.Score.GetValue() + gainScore);
        Game.Change4Score();
        if (Game.curUI is PlayPanel)
            ((PlayPanel)(Game.curUI)).AddBlockDestroy();
        Destroy(false);
    }

    public override void Destroy(bool instant)
    {
        // Instant removal bypasses the countdown and every state check.
        if (instant)
        {
            InDestroy(instant);
            return;
        }
        if (isStartBomb || touched || alreadyDestroy)
            return;
        // FREE is the plain variant: it is removed at once without an explosion.
        if (AddOn == ObstructAddOn.FREE || AddOn == ObstructAddOn.TRAP)
        {
            MusicAndSound.PlaySound(4);
            InDestroy(instant);
        }
        else if (AddOn == ObstructAddOn.OBSTRUCTION)
        {
            movement.setCountdownTime();
            movement.StartCoroutine(CountdownDestroy());
        }
    }

    /// <summary>
    /// Only TRAP bombs react: the touch starts the countdown and reveals the signs hidden since
    /// createBomber.
    /// </summary>
    public override void Touch()
    {
        if (isStartBomb || touched || alreadyDestroy)
            return;
        if (AddOn == ObstructAddOn.TRAP)
        {
            touched = true;
            MusicAndSound.PlaySound(5);
            movement.setCountdownTime();
            movement.StartCoroutine(CountdownDestroy());
            for (int i = 0; i < BombSigns.Count; i++)
                BombSigns[i].SetActive(true);
        }
    }

    IEnumerator CountdownDestroy()
    {
        isStartBomb = true;
        GraphicLimited.AddNewFX(InGameCollection.BombParticle, obj.transform.position, -2);
        MusicAndSound.PlaySound(2);
        yield return new WaitForSeconds(InGameCollection.BomberTimer);
        // Game.VibrateOn must be exactly 1 for the device to vibrate.
        if (Game.VibrateOn == 1)
            Handheld.Vibrate();
        Destroy();
    }

    public void PosUpdate()
    {
        int pointC = BombSigns.Count;
        for (int i = 0; i < pointC; i++)
        {
            // Signs are hidden while the mesh is empty, as after a failed theme match, and on a
            // TRAP bomb not yet touched.
            if (mesh.vertexCount == 0 || (AddOn == ObstructAddOn.TRAP && !touched))
                BombSigns[i].SetActive(false);
            else
                BombSigns[i].SetActive(true);
            if (i >= LocalLocate.Count)
                break;
            var tempLocal = (Vector3)LocalLocate[i];
            tempLocal.z = -1;
            BombSigns[i].transform.localPosition = tempLocal;
        }
    }

    /// <summary>
    /// Blast: finds pieces overlapping this bomb's cells at its current rotation, leaving out layer
    /// 9, and calls Destroy(false) on each Obstruct already dynamic (line -1). A neighbouring
    /// OBSTRUCTION bomb then starts its own countdown and so chains, while FREE or TRAP bombs and
    /// plain pieces are removed directly. Pieces still kinematic are spared. The bomb then removes
    /// itself the delayed way.
    /// </summary>
    public void Destroy()
    {
        if (alreadyDestroy)
            return;
        float mAngle = obj.transform.eulerAngles.z;
        var blockInTrigger = GetColliderInTrigger(mAngle, false);
        foreach (var block in blockInTrigger)
        {
            var bm = block.GetComponent<BlockMovement>();
            if (bm.thisBlock is Obstruct)
            {
                if (((Obstruct)(bm.thisBlock)).line != -1)
                    continue;
                ((Obstruct)(bm.thisBlock)).Destroy(false);
            }
        }
        InDestroy(false);
    }

    /// <summary>
    /// Adds one sign quad, sized from the sign texture's pixel size divided by OnePixel and centred
    /// on its origin, with gray vertex colors. It is parented to the piece on the fx sorting layer
    /// and hidden for TRAP bombs until touched; PosUpdate then repositions every sign.
    /// </summary>
    public void createBomber()
    {
        GameObject bombSign = new GameObject("BombSign");
        MeshRenderer meshRender = bombSign.AddComponent<MeshRenderer>();
        meshRender.sharedMaterial = InGameCollection.allMaterials[16];
        Mesh bombSIgnMesh = bombSign.AddComponent<MeshFilter>().mesh;
        Vector3[] mVertices = new Vector3[4];
        Vector2[] mUVs = new Vector2[4];
        Color[] colors = new Color[4];
        int[] triangles = new int[6];
        Texture2D thisSignTexture = (Texture2D)meshRender.sharedMaterial.GetTexture("_MainTex");
        Vector2 thisSignTextureSize = new Vector2(thisSignTexture.width, thisSignTexture.height) / InGameCollection.OnePixel;
        mVertices[0] = new Vector3(-thisSignTextureSize.x, thisSignTextureSize.y) / 2;
        mVertices[1] = new Vector3(thisSignTextureSize.x, thisSignTextureSize.y) / 2;
        mVertices[2] = new Vector3(thisSignTextureSize.x, -thisSignTextureSize.y) / 2;
        mVertices[3] = new Vector3(-thisSignTextureSize.x, -thisSignTextureSize.y) / 2;
        mUVs[0] = new Vector2(0, 1);
        mUVs[1] = new Vector2(1, 1);
        mUVs[2] = new Vector2(1, 0);
        mUVs[3] = new Vector2(0, 0);
        colors[0] = Color.gray;
        colors[1] = Color.gray;
        colors[2] = Color.gray;
        colors[3] = Color.gray;
        triangles = new int[6] { 0, 1, 2, 0, 2, 3 };
        bombSIgnMesh.vertices = mVertices;
        bombSIgnMesh.uv = mUVs;
        bombSIgnMesh.triangles = triangles;
        bombSIgnMesh.colors = colors;
        bombSIgnMesh.RecalculateBounds();
        bombSIgnMesh.RecalculateNormals();
        BombSigns.Add(bombSign);
        bombSign.transform.SetParent(obj.transform);
        meshRender.sortingLayerName = "fx"; meshRender.sortingOrder = 20;
        if (AddOn == ObstructAddOn.TRAP)
            bombSign.SetActive(false);
        PosUpdate();
    }
}
