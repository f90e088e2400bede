using UnityEngine;

/// <summary>
/// One food button. A Unity button passes at most one argument, so its click comes here and is
/// handed to FeedController with the food's values.
/// </summary>
public class FoodItem : MonoBehaviour
{
    public int FoodId;
    public int Price;
    public int Exp;
    public UnlockFoodType UnlockType;
    public int UnlockNumber;

    public void OnClick()
    {
        if (PlayerPrefsKey.GetPlayerLevel() < UnlockNumber)
        {
            FeedController.main.ShowLockedPanel(FoodId, UnlockType, UnlockNumber);
        }
        else
        {
            FeedController.main.FoodClick(FoodId, Price, Exp);
        }
    }
}
