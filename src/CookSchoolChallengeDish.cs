/*
 * Dish challenge score with a fixed time of 50. A timeLimit above 50 gives (8 - minimumStars) /
 * (10 - minimumStars), so 4 stars gives 4/6 ≈ 0.67; otherwise the score is 0.
 */
using UnityEngine;

public class CookSchoolChallengeDish : CookSchoolChallengeBase
{
    public int dishId;
    public int minimumStars;
    public float timeLimit;
    
    public override float Score
    {
        get
        {
            var maxStars = 8;
            var time = 50f;
            var timeToTestFor = time;
            if (timeToTestFor < timeLimit)
            {
                return (float)(maxStars - minimumStars) / (10 - minimumStars);
            }
            return 0;
        }
    }
}
