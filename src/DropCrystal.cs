/*
 * Spawns reward coins around the player and collects a coin when a click lands on it.
 */
using UnityEngine;

public class DropCrystal : MonoBehaviour
{
    public static DropCrystal main;
    public GameObject coinObj;
    private Transform Player;
    public AudioClip coinChip;
    public float m_Radius = 5f;
    Vector3 TargetPos = Vector3.zero;
    void Awake()
    {
        main = this;
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0) && !PlayerPrefsKey.IsMouseOverUGUI)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            // Only colliders on the Coins layer within 800 units are tested, and a hit must also
            // carry the Coin tag.
            if (Physics.Raycast(ray, out hit, 800, 1 << LayerMask.NameToLayer("Coins")))
            {
                if(hit.collider.tag.CompareTo("Coin") == 0)
                {
                    AudioManager.Instance.PlaySound(coinChip);
                    hit.collider.gameObject.GetComponent<CoinController>().CoinCollect();
                }
            }
        }
    }
    public void RewardDropCrystal(int coinNum,int objNum){
        // Player is cached here because GetTargetPos reads it, so this must run before any target
        // is picked.
        Player = PlayerManager.Instance.Player.transform;
        // Integer division spreads the total and the last coin takes the rest, so 10 over 3 gives
        // 3, 3 and 4. objNum must be positive, since zero throws DivideByZeroException.
        int perCoin = coinNum / objNum;
        for(int i=0;i<objNum;i++)
        {
            GameObject item = Instantiate(coinObj);
            item.transform.parent = gameObject.transform;
            item.transform.position = Player.position;
            if(i< objNum-1)
            {
                item.GetComponent<CoinController>().SetCoinPostion(GetTargetPos(),perCoin);
            }
            else
            {
                item.GetComponent<CoinController>().SetCoinPostion(GetTargetPos(),coinNum-perCoin*(objNum-1));
            }
           
        }
    }
    private Vector3 GetTargetPos()
    {
        // Places the target at a random angle on a circle of radius m_Radius around the player, at
        // the player's height.
        float m_Angle = Random.Range(0f, 2f * Mathf.PI);
        float m_PosX = m_Radius * Mathf.Cos(m_Angle);
        float m_PosZ = m_Radius * Mathf.Sin(m_Angle);
        TargetPos.Set(m_PosX+ Player.position.x,Player.position.y, m_PosZ + Player.position.z);
        return TargetPos;
    }
}
