using UnityEngine;

public class IncreaseScoreWithTime : MonoBehaviour {

    // Reference to the player
    private GameObject m_PlayerRef;

    protected float score = 0;

	void Start () {
        // Assign player ref
        m_PlayerRef = GameObject.FindGameObjectWithTag("Player");
    }
	
	void Update () {
        if (m_PlayerRef != null)
        {
            // Whenever player is alive, add score every second
            this.score += Time.deltaTime;
            // Only whole seconds are sent to Score. With a total of 1.3, 1 point is added and 0.3
            // carries over. The test is strict, so exactly 1.0 waits a frame.
            if (this.score > 1)
            {
                int increase = (int)score;

                // Hack to keep the decimals
                score = this.score - increase;

                // Actually increase the score
                Score.Instance.IncreaseScore(increase);
            }
        }
	}
}
