/*
 * Switches the off-game panel between five states chosen by a frame label: loading, help, reward,
 * negreward and finalreward. MyExtension.gotoAndStop on a GameObject forwards its string label
 * here. Each state branch sets all fourteen child objects, turning on its own group and turning
 * off every other group. The result therefore depends only on the label, not on which state came
 * before. Every referenced field must be assigned, since each branch calls SetActive on all of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using pumpkin.display;
using pumpkin.swf;
using pumpkin.events;
using pumpkin.text;

public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// Root panel, activated on every gotoAndStop call, even for a label that matches no state.
    /// </summary>
    public GameObject mcOffgame;

    [Header("loading")]
    [SerializeField]
    public GameObject mcLoading;
    /// <summary>
    /// The loading group is these two text fields plus mcLoading, all shown only in the "loading"
    /// state.
    /// </summary>
    public Text tfLoadingLabel;
    public Text tfLoading;

    /// <summary>
    /// The help group is the three help texts, the space bar graphic and the back button, shown
    /// together only in the "help" state.
    /// </summary>
    [Header("help")]
    [SerializeField]
    public Text tfHelp1;
    public Text tfHelp2;
    public Text tfHelp4;
    public GameObject mcSpaceBar;
    public Button btBack;

    /// <summary>
    /// Each reward variant pairs an animation with its own button, e.g. mcRewNegAnim with
    /// btTryAgain. At most one pair is active after a matched label.
    /// </summary>
    [Header("reward")]
    [SerializeField]
    public GameObject mcRewAnim;
    public GameObject btRewardContinue;

    [Header("negreward")]
    [SerializeField]
    public GameObject mcRewNegAnim;
    public GameObject btTryAgain;

    [Header("finalreward")]
    [SerializeField]
    public GameObject mcRewFinalAnim;
    public GameObject btPlayAgain;

    /// <summary>
    /// Labels are compared exactly, so "Help" or "" match no branch. An unmatched label only
    /// activates mcOffgame and leaves every child as it was.
    /// </summary>
    public void gotoAndStop(string msg)
    {
        // The root is activated before the branch chosen, so the children set below can become
        // visible.
        mcOffgame.SetActive(true);
        if (msg == "loading")
        {
            mcLoading.SetActive(true);
            tfLoadingLabel.gameObject.SetActive(true);
            tfLoading.gameObject.SetActive(true);

            tfHelp1.gameObject.SetActive(false);
            tfHelp2.gameObject.SetActive(false);
            tfHelp4.gameObject.SetActive(false);
            mcSpaceBar.SetActive(false);
            btBack.gameObject.SetActive(false);

            mcRewAnim.SetActive(false);
            btRewardContinue.SetActive(false);

            mcRewNegAnim.SetActive(false);
            btTryAgain.SetActive(false);

            mcRewFinalAnim.SetActive(false);
            btPlayAgain.SetActive(false);
        }
        else if (msg == "help")
        {
            // Like every state branch, this writes all fourteen objects so no group from an
            // earlier state stays visible.
            mcLoading.SetActive(false);
            tfLoadingLabel.gameObject.SetActive(false);
            tfLoading.gameObject.SetActive(false);

            tfHelp1.gameObject.SetActive(true);
            tfHelp2.gameObject.SetActive(true);
            tfHelp4.gameObject.SetActive(true);
            mcSpaceBar.SetActive(true);
            btBack.gameObject.SetActive(true);

            mcRewAnim.SetActive(false);
            btRewardContinue.SetActive(false);

            mcRewNegAnim.SetActive(false);
            btTryAgain.SetActive(false);

            mcRewFinalAnim.SetActive(false);
            btPlayAgain.SetActive(false);
        }
        else if (msg == "reward")
        {
            mcLoading.SetActive(false);
            tfLoadingLabel.gameObject.SetActive(false);
            tfLoading.gameObject.SetActive(false);

            tfHelp1.gameObject.SetActive(false);
            tfHelp2.gameObject.SetActive(false);
            tfHelp4.gameObject.SetActive(false);
            mcSpaceBar.SetActive(false);
            btBack.gameObject.SetActive(false);

            mcRewAnim.SetActive(true);
            btRewardContinue.SetActive(true);

            mcRewNegAnim.SetActive(false);
            btTryAgain.SetActive(false);

            mcRewFinalAnim.SetActive(false);
            btPlayAgain.SetActive(false);
        }
        else if (msg == "negreward")
        {
            mcLoading.SetActive(false);
            tfLoadingLabel.gameObject.SetActive(false);
            tfLoading.gameObject.SetActive(false);

            tfHelp1.gameObject.SetActive(false);
            tfHelp2.gameObject.SetActive(false);
            tfHelp4.gameObject.SetActive(false);
            mcSpaceBar.SetActive(false);
            btBack.gameObject.SetActive(false);

            mcRewAnim.SetActive(false);
            btRewardContinue.SetActive(false);

            mcRewNegAnim.SetActive(true);
            btTryAgain.SetActive(true);

            mcRewFinalAnim.SetActive(false);
            btPlayAgain.SetActive(false);
        }
        else if (msg == "finalreward")
        {
            mcLoading.SetActive(false);
            tfLoadingLabel.gameObject.SetActive(false);
            tfLoading.gameObject.SetActive(false);

            tfHelp1.gameObject.SetActive(false);
            tfHelp2.gameObject.SetActive(false);
            tfHelp4.gameObject.SetActive(false);
            mcSpaceBar.SetActive(false);
            btBack.gameObject.SetActive(false);

            mcRewAnim.SetActive(false);
            btRewardContinue.SetActive(false);

            mcRewNegAnim.SetActive(false);
            btTryAgain.SetActive(false);

            mcRewFinalAnim.SetActive(true);
            btPlayAgain.SetActive(true);
        }
        else
        {
        }
    }


}
