/*
 * A single shop entry that loads its name, description, image and price from the item-shop config
 * row for its id. When selected, it passes them to the owning ItemShopPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using static Core.InGameCollection;
using Core.UIs;
using Pritaza;

public class ItemSlot : BaseUI {

	private int id = -1;
	private string Name = string.Empty, Desc = string.Empty;
    [SerializeField] private Sprite useImage;
    private EV_int Price = new EV_int();
    public ItemShopPanel target;
    public Image showImage;

    private void Awake() {
        isMain = false;
    }

    public void Setting(int setID, ItemShopPanel setTarget)
    {
        this.target = setTarget;
        string[] temp = ConfigReader.GetItemShopData(setID);
        this.id = setID;
        this.Name = temp[0];
        // Column 0 is the name and column 3 the image file under Resources. The description column
        // is offset by the language index, and column 5 is the price. int.Parse throws if that
        // cell is not an integer.
        this.Desc = temp[ConfigReader.GetLanguageSelect + 1];
        this.useImage = Resources.Load<Sprite>("Images/UIs/Shop/UseItems/" + temp[3]);
        this.Price.SetValue(int.Parse(temp[5]));
        this.showImage.sprite = this.useImage;
        // Joins the panel's toggle group, so only one shop item is selected at a time.
        this.GetComponent<Toggle>().group = setTarget.ShopGroup;
    }

    public void SelectThis()
    {
        this.target.SetDetail(this.id, this.Name, this.Desc, this.useImage, this.Price.GetValue());
    }
}
