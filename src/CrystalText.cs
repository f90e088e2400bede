/*
 * Shows the stored coin total and refreshes it whenever PlayerPrefsKey raises CoinChange.
 */
using UnityEngine;
using UnityEngine.UI;
public class CrystalText : MonoBehaviour
{
    public Text crystalTxt;

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefsKey.CoinChange += CoinChange;
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so this fills in the text before the subscription exists.
        // The argument is ignored.
        CoinChange(0);
    }

    private void OnDestroy()
    {
        PlayerPrefsKey.CoinChange -= CoinChange;
    }

    void CoinChange(int _num)
    {
        crystalTxt.text = PlayerPrefsKey.GetGameCoins().ToString();
    }
}
