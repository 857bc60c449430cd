/// <summary>
/// Keeps an achievement's Google record and the game's own unlock flag and step count in step.
/// SetStateSteps writes one count to both, and reaching total_steps unlocks both and sets the steps
/// to the total, so 12 of 10 steps ends at 10.
/// </summary>
public class GoogleAchieveInfo
{
    public string id;
    public int type = GoogleAchievement.TYPE_STANDARD;
    public int state;
    public int current_steps = 0;
    public int total_steps = 0;
}

public class AchieveInfoGoogleAndGame
{
    public AchievementElement achieveElement;
    public GoogleAchieveInfo googleAchive;

    public bool isUnlockedGameAchieve;
    public long currentStepsGameAchive;

    public void SetStateUnlocked()
    {
        googleAchive.state = GoogleAchievement.STATE_UNLOCKED;

        isUnlockedGameAchieve = true;
        currentStepsGameAchive = googleAchive.current_steps = googleAchive.total_steps;
    }

    public void SetStateSteps(int steps)
    {
        currentStepsGameAchive 
            = googleAchive.current_steps 
            = steps;

        // total_steps starts at 0, so until it is set any non-negative count unlocks.
        if (steps >= googleAchive.total_steps) {
            SetStateUnlocked();
        }
    }
}
