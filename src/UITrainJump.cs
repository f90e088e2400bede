/*
 * Runs a trampoline jump game. On enable it sets the pet state, turns the pet 90 degrees into the
 * training pose, restores all hearts and starts the trampoline animation while a DOTweenPath
 * swings the handle. Jump scores by how close the handle is to the center; a miss sends the pet to
 * the failure point and costs a heart two seconds later. Each jump runs a tween chain, JumpEnd
 * then RotateLeft then ReMove, that brings the pet back and resumes the handle, and isJump blocks
 * input meanwhile. Losing the last heart opens a countdown that offers a rewarded ad to continue;
 * otherwise GameEnd shows the score and the stored best.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UITrainJump : MonoBehaviour
{
    public GameObject videoPanel;
    public GameObject EndPanel;
    public int MaxHeart;
    /// <summary>
    /// Hearts left. ReduceLife hides hearts[currentHeartNum] after each decrement, so the hearts
    /// disappear from the highest index down.
    /// </summary>
    int currentHeartNum;
    public int currentScore;
    /// <summary>
    /// True while a jump's tween chain runs and once the countdown opens; Jump ignores input while
    /// it is set.
    /// </summary>
    bool isJump;
    public Transform TargetParent;

    [Header("PlayPanel")]
    public GameObject[] hearts;
    public Transform handle;
    public DOTweenPath handleTween;
    public float handleOffsetNormal;
    public float handleOffsetBest;

    [Header("VideoPanel")]
    public Text countDownText;
    /// <summary>
    /// Seconds shown on the continue countdown; it is reset to 5 each time the panel opens.
    /// </summary>
    int time = 5;

    [Header("EndPanel")]
    public Text scoreTxt;
    public Text bestScoreTxt;

    [Header("Player")]
    public Transform playerTrainTrans;
    public Transform playerTrans;
    /// <summary>
    /// The pet's pose is recorded on enable; the return tween and ExitTrain both go back to it.
    /// </summary>
    Vector3 startRotate;
    Vector3 startPos;
    public Transform successEndTrans;
    public Transform failedEndTrans;
    public Animator playerAnim;
    public Animator tranpolineAnim;

    [Header("Audio")]
    public AudioClip jumpAudio;

    /// <summary>
    /// The most recent tween on the pet, so that ExitTrain can kill it.
    /// </summary>
    Tween currentTween;

    private void OnEnable()
    {
        PlayerManager.Instance.PetCurrentState = PlayerManager.PetState.TrainJump;
        if (playerAnim == null)
        {
            playerAnim = PlayerManager.Instance.Player.GetComponentInChildren<Animator>();
        }
        if (playerTrans == null)
        {
            playerTrans = playerAnim.transform;
        }
        // The pose is recorded before the turn tween below changes it.
        startRotate = playerTrans.eulerAngles;
        startPos = playerTrans.position;

        currentHeartNum = MaxHeart;
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].SetActive(true);
        }
        playerAnim.SetInteger("TrainJump", 1);
        playerTrainTrans.eulerAngles = startRotate - Vector3.up * 90;
        currentTween = playerTrans.DORotate(playerTrainTrans.eulerAngles, 1);

        currentScore = 0;
        videoPanel.SetActive(false);
        EndPanel.SetActive(false);
        playerTrainTrans.gameObject.SetActive(true);
        tranpolineAnim.SetBool("Jump", true);
    }

    void HandleMoveCenter()
    {
        handle.DOLocalMoveX(0, 1);
    }

    /// <summary>
    /// Invoked two seconds after a failed jump. With MaxHeart 3 the losses hide hearts[2] and then
    /// hearts[1]; the third reaches zero, hides hearts[0], opens the video panel and starts the
    /// per-second countdown.
    /// </summary>
    public void ReduceLife()
    {
        currentHeartNum--;
        if (currentHeartNum <= 0)
        {
            currentHeartNum = 0;
            hearts[currentHeartNum].SetActive(false);
            Debug.Log("VideoContinue");
            time = 5;
            countDownText.text = time.ToString();
            videoPanel.SetActive(true);
            EndPanel.SetActive(false);
            InvokeRepeating("VideoCountDown", 1, 1);
            isJump = true;
        }
        else
        {
            hearts[currentHeartNum].SetActive(false);
        }
    }

    /// <summary>
    /// Shows 5 when the panel opens and 4 down to 0 on the next ticks. The game ends on the sixth
    /// tick, when time drops below zero, about six seconds in.
    /// </summary>
    void VideoCountDown()
    { 
        time--;
        countDownText.text = time.ToString();
        if (time < 0)
        {
            Debug.Log("GameEnd");
            CancelInvoke("VideoCountDown");
            GameEnd();
        }
    }

    /// <summary>
    /// Opens the end panel with the round's score and the best.
    /// </summary>
    void GameEnd()
    {
        videoPanel.SetActive(false);
        EndPanel.SetActive(true);

        scoreTxt.text = currentScore.ToString();
        // The best score is kept in PlayerPrefs under "PetTrainJump"; only a strictly higher score
        // replaces it.
        if (currentScore > PlayerPrefs.GetInt("PetTrainJump", 0))
        {
            PlayerPrefs.SetInt("PetTrainJump", currentScore);
            bestScoreTxt.text = currentScore.ToString();
        }
        else
        {
            bestScoreTxt.text = PlayerPrefs.GetInt("PetTrainJump", 0).ToString();
        }
    }

    /// <summary>
    /// Does nothing if no ad is ready, and then the countdown keeps running. Otherwise the
    /// countdown is stopped first so it cannot end the game during the ad. A finished ad restores
    /// one heart, hearts[0]; any other result ends the game.
    /// </summary>
    public void VideoContinue()
    {
        if (Advertisement.IsReady(PlayerPrefsKey.UnityRewardID))
        {
            CancelInvoke("VideoCountDown");

            Advertisement.Show(PlayerPrefsKey.UnityRewardID, new ShowOptions
            {
                resultCallback = result => {
                    if (result == ShowResult.Finished)
                    {
                        Debug.Log("继续游戏");
                        videoPanel.SetActive(false);
                        EndPanel.SetActive(false);
                        currentHeartNum = 1;
                        hearts[0].SetActive(true);
                    }
                    else
                    {
                        Debug.Log("游戏结束");
                        GameEnd();
                    }
                }
            });
        }
        
    }

    public void Jump()
    {
        if (isJump || currentHeartNum <= 0)
        {
            return;
        }
        AudioManager.Instance.PlaySound(jumpAudio);
        isJump = true;
        // Pausing the path freezes the handle, so the position tested below is where it stood when
        // the player pressed.
        handleTween.DOPause();
        tranpolineAnim.SetBool("Jump", false);

        // Suppose handleOffsetNormal is 0.5 and handleOffsetBest is 0.2: a handle at x = 0.1
        // scores 2, x = -0.3 scores 1, and x = 0.6 fails.
        if (Mathf.Abs(handle.localPosition.x) < handleOffsetNormal)
        {
            Debug.Log("Jump Success");
            playerAnim.SetInteger("TrainJump", 2);
            currentTween = playerTrans.DOMove(successEndTrans.position, 2).OnComplete(JumpEnd);
            if (Mathf.Abs(handle.localPosition.x) < handleOffsetBest)
            {
                currentScore += 2;
            }
            else
            {
                currentScore += 1;
            }
        }
        else
        {
            Debug.Log("Jump Failed");
            playerAnim.SetInteger("TrainJump", 3);
            currentTween = playerTrans.DOMove(failedEndTrans.position, 2).OnComplete(JumpEnd);
            // The delay matches the two-second flight to the failure point.
            Invoke("ReduceLife", 2f);
        }
    }

    /// <summary>
    /// Turns the pet 180 degrees and tweens it back to startPos over two seconds. RotateLeft then
    /// turns it back, and ReMove clears isJump and resumes the handle.
    /// </summary>
    void JumpEnd()
    {
        playerTrans.localEulerAngles += Vector3.up * 180;
        currentTween = playerTrans.DOMove(startPos, 2).OnComplete(RotateLeft);
    }

    private void RotateLeft()
    {
        playerTrans.localEulerAngles -= Vector3.up * 180;
        playerAnim.SetInteger("TrainJump", 4);
        ReMove();
    }

    void ReMove()
    {
        isJump = false;
        tranpolineAnim.SetBool("Jump", true);
        handleTween.DOPlay();
    }

    public void Restart()
    {
        isJump = false;
        currentScore = 0;
        currentHeartNum = MaxHeart;
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].SetActive(true);
        }
        videoPanel.SetActive(false);
        EndPanel.SetActive(false);
    }

    public void ExitTrain()
    {
        // The tween is killed first so it cannot keep moving the pet after the pose is restored
        // below.
        currentTween.Kill();
        playerTrainTrans.gameObject.SetActive(false);
        playerAnim.SetInteger("TrainJump", 0);
        playerTrans.position = startPos;
        playerTrans.eulerAngles = startRotate;
        PlayerPrefsKey.SetTrainTime();
        PlayerPrefsKey.PreviousTime = Time.time;
        // Cancels a life loss still pending from a failed jump, so it does not fire after leaving.
        CancelInvoke("ReduceLife");
    }
}
