/*
 * Shows one food in the item list and, when clicked, passes that food to the IItemUser setter that
 * matches its type.
 */
using UnityEngine;
using UnityEngine.UI;
using Sky.Audio;
namespace MrAsghar2.UI
{
    public class ItemButton : MonoBehaviour
    {
        public Button myBtn;
        [Space(7f)]
        public Text energyText;
        public Text nameText;
        public Image itemImage;
        FoodItem myItem;
        IItemUser iUser;
        public void Init(FoodItem item,IItemUser iUser)
        {
            this.myItem = item;
            energyText.text = "+"+item.energy.ToString();
            nameText.text = item.name;
            itemImage.sprite = item.spr;
            // The same button objects are reused each time ItemListMenu refills, so the old
            // listeners are cleared first. Without that, one click would run Click once for every
            // earlier Init.
            myBtn.onClick.RemoveAllListeners();
            myBtn.onClick.AddListener(Click);
            this.iUser = iUser;
        }
        public void Click()
        {
            AudioContext2D.Instance.PlaySFX("RareUI", 6);
            switch (myItem.type)
            {
                case FoodType.Drink:
                    iUser.SetSelectedDrink(myItem);
                    break;
                case FoodType.Fruit:
                    iUser.SetSelectedFruit(myItem);
                    break;
                case FoodType.Sweety:
                    iUser.SetSelectedSweety(myItem);
                    break;
                // Any other food type still plays the click sound but selects nothing.
                default:
                    break;
            }
        }
    }
}
