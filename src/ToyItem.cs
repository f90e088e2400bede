using UnityEngine;

/// <summary>
/// One toy button. Its click goes to the locked panel, the buy button or the game, and its Lock
/// shows while the toy cannot be played.
/// </summary>
public class ToyItem : MonoBehaviour
{
    public int ToyId;
    public int Exp;
    public int Reward;
    public int Price;
    public int UnlockLevel;
    public GameObject Lock;

    private void OnEnable()
    {
        UIGameController.ToyStateChange += SetLock;
        SetLock();
    }

    private void OnDisable()
    {
        UIGameController.ToyStateChange -= SetLock;
    }

    /// <summary>
    /// A toy with a price must be bought first; BuyToy marks it with "GameLocked{id}" set to 1.
    /// </summary>
    bool IsBought()
    {
        return Price == 0 || PlayerPrefs.GetInt("GameLocked" + ToyId) == 1;
    }

    void SetLock()
    {
        Lock.SetActive(PlayerPrefsKey.GetPlayerLevel() < UnlockLevel || !IsBought());
    }

    public void OnClick()
    {
        if (PlayerPrefsKey.GetPlayerLevel() < UnlockLevel)
        {
            UIGameController.main.ShowLockedPanel(ToyId, UnlockLevel);
        }
        else if (!IsBought())
        {
            UIGameController.main.ShowBuyButton(ToyId, Price);
        }
        else
        {
            UIGameController.main.ToyClick(ToyId, Exp, Reward);
        }
    }
}
