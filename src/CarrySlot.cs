/*
 * Shows an item slot in a shop panel's carry toggle group, reading the item bought for this slot.
 * The slot shows that item at full opacity, or a faint preview when the slot is empty. Selecting
 * the slot writes its index back to the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.UIs;

public class CarrySlot : BaseUI
{
    public Image showImage;

    ItemShopPanel target;
    int id = -1;

    static Color PreviewColor = new Color(1, 1, 1, 0.4f);
    static Color UseColor = new Color(1, 1, 1, 1);

    private void Start()
    {
        isMain = false;
    }

    public void Setting(int setID,ItemShopPanel setTarget)
    {
        id = setID;
        target = setTarget;

        GetComponent<Toggle>().group = setTarget.CarryGroup;

        // "-" and "+" are non-numeric markers; any other value is parsed as an item ID, and
        // int.Parse throws on other text.
        string stringID = Core.Items.Shop.GetBoughtItem(id);

        if (stringID == "-" | stringID == "+")
            return;

        setTo(int.Parse(stringID));
    }

    public void selectThis()
    {
        target.selectCarry = id;

    }

    /// <summary>
    /// Set Current image to ID
    /// </summary>
    public void setTo(int ItemID)
    {
        // ID -1 clears and hides the slot image.
        if (ItemID == -1)
        {
            showImage.gameObject.SetActive(false);
            showImage.sprite = null;
            return;
        }

        // Field 3 of the item's shop config row names the sprite file under the UseItems folder.
        Sprite getSprite = Resources.Load<Sprite>(
            "Images/UIs/Shop/UseItems/" + Core.ConfigReader.GetItemShopData(ItemID)[3]);

        showImage.gameObject.SetActive(true);
        showImage.sprite = getSprite;
        showImage.color = UseColor;

        target.itemReady.gameObject.SetActive(true);
    }

    public void previewItem(int ItemID)
    {

        string stringID =
            Core.Items.Shop.GetBoughtItem(id);

        // A preview shows only in a slot marked "-", so it never covers a bought item.
        if (stringID != "-")
            return;

        showImage.gameObject.SetActive(true);

        Sprite getSprite = Resources.Load<Sprite>(
           "Images/UIs/Shop/UseItems/" + Core.ConfigReader.GetItemShopData(ItemID)[3]);

        showImage.sprite = getSprite;
        // Alpha 0.4 sets a preview apart from a real item, which uses alpha 1.
        showImage.color = PreviewColor;
    }
}
