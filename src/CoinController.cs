/*
 * Animates a dropped coin along an arc to a target and shows its value, then adds that value to
 * the stored coin total when the coin is collected.
 */
using UnityEngine;
using DG.Tweening;
public class CoinController : MonoBehaviour
{
    public GameObject TailParticle;
    public GameObject ClickParticle;
    public BoxCollider coinCollider;
    public GameObject coinObj;
    public TextMesh coinText;
    private int coinValue = 1;


    public void SetCoinPostion(Vector3 targetPos,int _coinValue)
    {
        coinValue = _coinValue;
        coinText.text = coinValue.ToString();
        Vector3[] m_Path = new Vector3[3];
        m_Path[0] = transform.position+ Vector3.up*0.2f;
        m_Path[2] = targetPos;
        // The middle point is the midpoint of start and target lifted one unit. For example, start
        // (0,0,0) and target (4,0,2) give (2,1,1).
        m_Path[1] = new Vector3(transform.position.x/2+ targetPos.x/2, 1+transform.position.y / 2+ targetPos.y/ 2, transform.position.z / 2+targetPos.z / 2);
        transform.DOPath(m_Path, 1, PathType.Linear, PathMode.Full3D,10).SetEase(Ease.OutQuad).OnComplete(MoveEnd);
    }

    private void MoveEnd()
    {
        TailParticle.SetActive(false);
    }

    public int GetCoinValue()
    {
        return coinValue;
    }

    public void CoinCollect()
    {
        PlayerPrefsKey.AddGameCoins(coinValue);
        coinObj.SetActive(false);
        ClickParticle.SetActive(true);
        // Disabling the collider keeps later clicks from collecting the same coin twice.
        // Destruction waits one second so the click particle can play.
        coinCollider.enabled = false;
        Invoke("DestroyThis", 1);
    }

    private void DestroyThis()
    {
        Destroy(gameObject);
    }
}
