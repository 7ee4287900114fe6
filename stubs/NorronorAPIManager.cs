// Stand-in for the publisher's highscore service: no server is reached; the best score is kept
// in memory and logged.
using UnityEngine;

public class NorronorAPIManager : MonoBehaviour
{
    public class HighscoreData
    {
        public HighscoreData(int score, string user)
        {
        }
    }

    private int bestScore;

    void ShowHighscores(HighscoreData data)
    {
        Debug.Log("NorronorAPIManager: best score " + bestScore);
    }

    void SaveHighscore(int score)
    {
        if (score > bestScore)
        {
            bestScore = score;
        }
        Debug.Log("NorronorAPIManager: score " + score + " saved, best " + bestScore);
    }
}
