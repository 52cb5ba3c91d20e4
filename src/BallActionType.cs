/*
 * The kind of move the ball makes on a beat.
 */
public enum BallActionType
{
    Appear,
    Step,
    JumpForward,
    JumpUp,
    SpringNext,
    SpringNow
}
